/*
 * Declares a serializable exception type whose message, inner-exception and serialization
 * constructors all pass straight to Exception.
 */
namespace GarsaLix.Licensing
{
	using System;
	using System.Runtime.Serialization;

	[Serializable]
	public class FeatureLimitedException : Exception
	{
		public FeatureLimitedException()
		{}

		public FeatureLimitedException(string message)
			: base(message)
		{}

		public FeatureLimitedException(string message, System.Exception innerException)
			: base(message, innerException)
		{}

		/// <summary>
		/// Runtime serialization calls this to rebuild the exception.
		/// </summary>
		protected FeatureLimitedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{}
	}
}

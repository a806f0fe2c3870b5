/*
 * Serializable exception type with no added state. Its constructors pass a message, an inner
 * exception or serialization data straight to Exception.
 */
namespace GarsaLix.Licensing
{
	using System;
	using System.Runtime.Serialization;

	[Serializable]
	public class LicenseException : Exception
	{
		public LicenseException()
		{}

		public LicenseException(string message)
			: base(message)
		{}

		protected LicenseException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{}

		public LicenseException(string message, System.Exception innerException) : base(message, innerException)
		{}
	}
}

/*
 * Attribute that carries a file name for a property; AllowMultiple lets one property carry several
 * of them.
 */
using System;


namespace GarsaLix.Wpf.Configuration
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	class DefaultFileAttribute : Attribute
	{
		public DefaultFileAttribute(string filename)
		{
			Filename = filename;
		}

		public string Filename { get; private set; }
	}
}

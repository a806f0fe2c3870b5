/*
 * Hands out one PropertyChangedEventArgs per property name, creating it on the first request and
 * returning that same instance on later lookups.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Contracts;

namespace GarsaLix.Integration
{
	public class PropertyChangedCache
	{
		public PropertyChangedCache()
		{
			_mappings = new Dictionary<string, PropertyChangedEventArgs>();
		}

		public PropertyChangedEventArgs this[string propertyName]
		{
			get
			{
				Contract.Requires<System.ArgumentException >(propertyName != null);

				PropertyChangedEventArgs value;
				// On a miss the new args are stored, so repeated raises for the same name reuse
				// one object.
				if (!_mappings.TryGetValue(propertyName, out value))
				{
					value = new PropertyChangedEventArgs(propertyName);
					_mappings.Add(propertyName, value);
				}
				return value;
			}
		}

		private Dictionary<string, PropertyChangedEventArgs> _mappings;
	}

}

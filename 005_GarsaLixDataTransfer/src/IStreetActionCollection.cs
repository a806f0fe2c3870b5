/*
 * Contract for a collection of StreetAction values that can be indexed, appended to and cleared,
 * on top of ICollection.
 */
using System.Collections;

namespace GarsaLix.DataTransfer
{
	public interface IStreetActionCollection : ICollection
	{
		StreetAction this[int index] { get; set; }
		void Add( StreetAction pStreetAction );
		void Clear();
	}
}

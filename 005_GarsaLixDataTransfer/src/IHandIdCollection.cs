/*
 * Contract for a collection of HandId values that can be indexed, appended to and cleared, on top
 * of ICollection.
 */
using System.Collections;

namespace GarsaLix.DataTransfer
{
	public interface IHandIdCollection : ICollection
	{
		HandId this[int index] { get; set; }
		void Add( HandId pHandId );
		void Clear();
	}
}

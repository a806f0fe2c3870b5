/*
 * Contract for a collection of Hand values that can be indexed, appended to and cleared, on top of
 * ICollection.
 */
using System.Collections;

namespace GarsaLix.DataTransfer
{
	public interface IHandCollection : ICollection
	{
		Hand this[int index] { get; set; }
		void Add( Hand pHand );
		void Clear();
	}
}

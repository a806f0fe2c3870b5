/*
 * Contract for a collection of Player values that can be indexed, appended to and cleared, on top
 * of ICollection.
 */
using System.Collections;

namespace GarsaLix.DataTransfer
{
	public interface IPlayerCollection : ICollection
	{
		Player this[int index] { get; set; }
		void Add( Player pPlayer );
		void Clear();
	}
}

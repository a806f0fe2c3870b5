/*
 * Contract for a collection of PlayerId values that can be indexed, appended to and cleared, on
 * top of ICollection.
 */
using System.Collections;

namespace GarsaLix.DataTransfer
{
	public interface IPlayerIdCollection : ICollection
	{
		PlayerId this[int index] { get; set; }
		void Add( PlayerId pPlayerId );
		void Clear();
	}
}

/*
 * Contract for a collection of ActionId values that can be indexed, appended to and cleared, on
 * top of ICollection.
 */
using System.Collections;

namespace GarsaLix.DataTransfer
{
	public interface IActionIdCollection : ICollection
	{
		ActionId this[int index] { get; set; }
		void Add( ActionId pActionId );
		void Clear();
	}
}

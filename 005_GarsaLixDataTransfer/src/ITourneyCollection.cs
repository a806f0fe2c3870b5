/*
 * Contract for a collection of Tourney values that can be indexed, appended to and cleared, on top
 * of ICollection.
 */
using System.Collections;
using System.Collections.Generic;

namespace GarsaLix.DataTransfer
{
	public interface ITourneyCollection : ICollection
	{
		Tourney this[int index] { get; set; }
		void Add( Tourney pTourney );
		void Clear();
	}
}

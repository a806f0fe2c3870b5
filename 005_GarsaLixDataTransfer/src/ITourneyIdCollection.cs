/*
 * Contract for a collection of TourneyId values that can be indexed, appended to and cleared, on
 * top of ICollection.
 */
using System.Collections;

namespace GarsaLix.DataTransfer
{
	public interface ITourneyIdCollection : ICollection
	{
		TourneyId this[int index] { get; set; }
		void Add( TourneyId pTourneyId );
		void Clear();
	}
}

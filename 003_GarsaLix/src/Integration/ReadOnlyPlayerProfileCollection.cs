/*
 * Wraps a player profile collection in a blocking read-only observable view and adds a lookup by
 * player stats id that forwards to the wrapped collection's own indexer.
 */
using System;
using System.Diagnostics.Contracts;
using GarsaLix.Integration;
using GarsaLix.Collections;
using GarsaLix.DataAccessLayer;

namespace GarsaLix.Integration
{
    public class ReadOnlyPlayerProfileCollection : BlockingReadOnlyObservableCollection<PlayerProfile>
    {
        private PokerPlayerProfileCollection _players;

        /// <param name="list">The collection that should be read-only.</param>
        public ReadOnlyPlayerProfileCollection(PokerPlayerProfileCollection list)
            : base(list)
        {
            Contract.Requires<ArgumentNullException>(list != null, "list");

            _players = list;
        }

        public PlayerProfile this[PlayerStatsId playerStatsId]
        {
            get 
            {
                Contract.Requires<ArgumentNullException>(playerStatsId != null, "playerStatsId");

                 // Whatever the wrapped collection's indexer does for an unknown id, whether it
                 // returns null or throws, passes through unchanged.
                 PlayerProfile value = _players[playerStatsId];

                 return value;
            }
        }
    }

}

/*
 * Collection of PokerPlayerStatus values. FromPokerPlayers maps each player through
 * PokerPlayerStatus.FromPokerPlayer, keeps the input order and returns null for a null sequence.
 */
#region
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GarsaLix.Integration;
#endregion

namespace GarsaLix.Wpf.Feedback
{
    public class PokerPlayerStatusCollection : Collection<PokerPlayerStatus>
	{
		public PokerPlayerStatusCollection() : base() { }

        public PokerPlayerStatusCollection(IList<PokerPlayerStatus> playerStatuses)
            : base(playerStatuses)
		{

        }

        public static PokerPlayerStatusCollection FromPokerPlayers(IEnumerable<PokerPlayer> players)
        {
            if (players == null)
            {
                return null;
            }

            // ToArray runs the projection once and passes the finished array to the base
            // constructor.
            return new PokerPlayerStatusCollection(players.Select(p => PokerPlayerStatus.FromPokerPlayer(p)).ToArray());
        }
    }
}

/*
 * Copies a player's name and seat number into a plain status object for feedback reports; a null
 * player gives null.
 */
using System;
using GarsaLix.Integration;

namespace GarsaLix.Wpf.Feedback
{
	public class PokerPlayerStatus
	{
		#region Static Methods
		public static PokerPlayerStatus FromPokerPlayer(PokerPlayer player)
		{
			if (null == player)
				return null;

			var status = new PokerPlayerStatus();

			status.Name = player.Name;
			status.SeatNumber = player.SeatNumber;

			return status;
		}
		#endregion

		#region Properties
		public String Name { get; set; }
		public int SeatNumber { get; set; }
		#endregion
	}
}

/*
 * Recognizes Full Tilt client processes and wraps each in a room of the matching kind.
 */
using System;
using System.Diagnostics;
using GarsaLix.Integration.FullTilt.Properties;

namespace GarsaLix.Integration.FullTilt
{
	public class FullTiltNetwork : PokerNetwork
	{
		public static readonly int FTP_ID = 1;

		public FullTiltNetwork()
		{
		}
	
		public override string Name
		{
			get { return "Full Tilt Poker"; }
		}

		/// <summary>
		/// Compares the process name, ignoring case, with the two client names from resources; any
		/// other process, or any exception while reading it, gives null.
		/// </summary>
		protected override PokerRoom WrapProcess(Process process)
		{
			try
			{
				var processName = process.ProcessName;

				if (String.Equals(processName, Properties.Resources.FullTiltComProcessName, StringComparison.InvariantCultureIgnoreCase))
				{
					return new FullTiltPokerComRoom(this, process);
				}
				else if (String.Equals(processName, Properties.Resources.FullTiltNetProcessName, StringComparison.InvariantCultureIgnoreCase))
				{
					return new FullTiltPokerNetRoom(this, process);
				}

				return null;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}

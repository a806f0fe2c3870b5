/*
 * Recognizes client processes for this network and wraps each one in a room object. WrapProcess
 * compares the process name with a resource string and finds the executable's folder. It passes
 * any suffix that follows "PokerStars" in that folder name on to the room. Processes it cannot
 * inspect become an access-denied room, and other failures give null.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

using GarsaLix.Integration.PokerStars.Properties;
using GarsaLix.Linq;
using System.IO;
using System.ComponentModel;
namespace GarsaLix.Integration.PokerStars{
	public class PokerStarsNetwork : PokerNetwork{
		public static readonly int PokerStarsId = 0;

		public override string Name{
			get{ return( "PokerStars" ); }
		}

		private void AutoReadProc(){
		}

		protected override PokerRoom WrapProcess( Process process ){
			try{
				bool is_PSprocessName = string.Equals( process.ProcessName, GarsaLix.Integration.PokerStars.Properties.Resources.ps, StringComparison.InvariantCultureIgnoreCase );
				process.IsProtected();
				if ( is_PSprocessName ){
					string imageName = GarsaLix.InteropServices.NativeMethods.GetFullProcessImageName( process.Id );
					// The main module path is only a fallback, used when the native lookup returns
					// nothing.
					if ( String.IsNullOrEmpty( imageName ) ){
						imageName = process.MainModule.FileName;
					}
					string folder = Path.GetDirectoryName( imageName );
					// E.g. a folder named "PokerStars.EU" gives ".EU"; a folder without such a
					// suffix passes an empty string.
					Match m = Regex.Match( folder, @"PokerStars(?<ext>\..{2,3})(?:$|\\)" );
					return new PokerStarsRoom(
						this,
						process,
						m.Success ? m.Groups[ "ext" ].Value : string.Empty,
						"PokerStars Lobby",
						"PokerStars" );
				}
				return null;
			} catch ( Win32Exception ){
				return new AccessDeniedPokerRoom( this, process, "Poker Stars" );
			} catch ( InvalidOperationException ){	// happens when there is no main window, or process has been lost
				return null;
			}catch ( SystemException ){
				return null;
			}
		}
	}
}

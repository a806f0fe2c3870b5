/*
 * Parses hand history files reported by the folder monitor and passes the last hand of each file
 * to the matching open table. A file is read in full and reduced to its final hand unless it is a
 * summary. The result is checked to be hold'em and matched by normalized name against the room's
 * tables. The table's ParsePS then runs on the thread pool.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace GarsaLix.Integration.PokerStars{
	class PlayerHistory : HistoryFolderMonitor{
		PokerStarsRoom _room;

		public PlayerHistory( GarsaLixApplication app, PokerStarsRoom room, String path ) : base( app, room.Tables, path ){
			_room = room;
		}

		protected override void OnParseFile( String fullPath ){

			String fileName = Path.GetFileName( fullPath );
			bool is_real_money = PokerStarsHistory.IsRealMoney( fileName );
			bool is_tournament = PokerStarsHistory.IsTournament( fileName );

			// && binds tighter than ||, so play-money files always pass, and real-money files pass
			// only with a license that allows them.
			if ( LicenseManager != null && LicenseManager.License.IsRealMoneyAllowed ||
			     !is_real_money ){
				string s;
				try{
					// ReadWrite sharing lets the file be opened while the client still writes it;
					// an IOException just skips this pass.
					using( FileStream fts = new FileStream( fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
						using( StreamReader sr = new StreamReader( fts ) ){
							s = sr.ReadToEnd();
						}
				}
				catch ( IOException ){
					// File can't be open
					// probably process is still writing
					return;
				}

				bool isSummaryFile = fileName.EndsWith( "Summary.txt" );
				string hand_history = s;
				if ( isSummaryFile || PokerStarsHistory.TryParseLastGame( s, out hand_history ) ){
					string[] handhistory = hand_history.Split( new string[]{ Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries );
					if ( handhistory.Length > 0 && PokerStarsHistory.IsHoldem( handhistory[0] ) ){
						WaitCallback cb = null;
						var userName = PokerStarsHistory.ParseUserName( fullPath );
						var tablename = PokerStarsHistory.NormalizeFilename( Path.GetFileNameWithoutExtension( fileName ) );

						// Both the table name and the file name are normalized before comparing; a
						// file with no matching table is dropped.
						var table = Tables.Cast<PokerStarsPokerTable>()
							.FirstOrDefault( t => PokerStarsDealer.NormalizeTableName( t.Name ) == tablename );
						if ( table != null ){
							if ( cb == null ){
								cb = delegate( object h ){
									table.ParsePS( fullPath, handhistory );
								};
							}

							// ParsePS runs on a pool thread, so parses of different files can
							// overlap.
							System.Threading.ThreadPool.QueueUserWorkItem( cb );
						}
					}
				}
			}
		}

		public void OnMouseClick( object sender, MouseEventArgs e ){

		}
	}
}

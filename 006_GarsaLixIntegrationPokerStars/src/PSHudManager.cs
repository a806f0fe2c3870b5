/*
 * Finds the open table window that belongs to a hand history file and supplies seat coordinates
 * for that table. SetTableWindowInfo matches the file name against the titles of open windows of
 * the table frame class. The seat-location methods read the file's "N-max" line, round N up to one
 * of the layouts built in the static constructor, and index that layout by seat position. The
 * layout dictionary is filled once, before first use, and is only read afterwards.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Linq;
namespace GarsaLix.Integration.PokerStars{
	public class PSHudManager{
		/// <summary>
		/// Nothing is stored here; the handle of the first matching window is returned, or
		/// IntPtr.Zero if none matches.
		/// </summary>
		protected static IntPtr SetTableWindowInfo( string fullPath ){
			System.Diagnostics.Contracts.Contract.Requires<ArgumentException>( !String.IsNullOrEmpty( fullPath ) );
			var fileName = Path.GetFileNameWithoutExtension( fullPath );

			// The query is lazy, so windows are enumerated only when FirstOrDefault runs below,
			// and windows whose text is null are skipped.
			var windows = from hwnd in GarsaLix.InteropServices.NativeMethods.EnumWindows()
				where GarsaLix.InteropServices.NativeMethods.GetClassName( hwnd ) == "PokerStarsTableFrameClass"
				let name = GarsaLix.InteropServices.NativeMethods.GetText( hwnd )
				where name != null
				select new { hwnd, name };

			// Drops a leading "HH", its digits and a space, e.g. "HH123 T456 Hold'em" becomes
			// "T456 Hold'em", whose "T456 " then selects the tournament branch.
			fileName = Regex.Replace( fileName, "^HH\\d+ ", String.Empty );
			Match m = Regex.Match( fileName, "T(\\d+) " );
			IntPtr r;
			// A tournament file needs a title containing "Tournament " plus its digits. Otherwise
			// titles have '/' turned into '-' and must contain the file name's text before its
			// first '-'.
			if ( m.Success ){
				r = ( from w in windows
					where w.name.Contains( "Tournament " + m.Groups[1].Value )
					select w.hwnd ).FirstOrDefault();
			}
			else{
				//split name and check to see if fileNameSplit is a part of name
				r = ( from w in windows
					let tableNameRemoveSlash = w.name.Replace( '/', '-' )
					let fileNameSplit = fileName.Split( '-' )
					where tableNameRemoveSlash.Contains( fileNameSplit[0] )
					select w.hwnd ).FirstOrDefault();
			}
			return( r );
		}

		#region SeatLocations

		/// <summary>
		/// Keyed by layout size (2, 4, 6, 9 and 10); each array holds one point per seat, indexed
		/// by seat position, with coordinates written as fractions between 0 and 1.
		/// </summary>
		static Dictionary<int, PointF[]> seatLocations;

		static PSHudManager(){
			Dictionary<int, PointF[]> d = new Dictionary<int, PointF[]>();
			d.Add( 2, new PointF[]{
				new PointF( 0.80F, 0.53F ),
				new PointF( 0.00F, 0.53F )
			} );

			d.Add( 4, new PointF[]{
				new PointF( 0.77F, 0.26F ),
				new PointF( 0.68F, 0.71F ),
				new PointF( 0.15F, 0.71F ),
				new PointF( 0.00F, 0.26F )
			} );

			d.Add( 6, new PointF[]{
				new PointF( 0.65F, 0.11F ),
				new PointF( 0.8F, 0.34F ),
				new PointF( 0.62F, 0.7F ),
				new PointF( 0.15F, 0.7F ),
				new PointF( 0.0F, 0.34F ),
				new PointF( 0.0F, 0.11F )
			} );

			d.Add( 9, new PointF[]{
				new PointF( 0.68F, 0.00F ),
				new PointF( 0.77F, 0.26F ),
				new PointF( 0.77F, 0.34F ),
				new PointF( 0.68F, 0.71F ),
				new PointF( 0.56F, 0.79F ),
				new PointF( 0.15F, 0.71F ),
				new PointF( 0.00F, 0.34F ),
				new PointF( 0.00F, 0.26F ),
				new PointF( 0.21F, 0.00F ),
			} );

			d.Add( 10, new PointF[]{
				new PointF( 0.66F, 0.00F ),
				new PointF( 0.80F, 0.25F ),
				new PointF( 0.80F, 0.29F ),
				new PointF( 0.74F, 0.72F ),
				new PointF( 0.58F, 0.81F ),
				new PointF( 0.33F, 0.81F ),
				new PointF( 0.10F, 0.72F ),
				new PointF( 0.00F, 0.29F ),
				new PointF( 0.00F, 0.25F ),
				new PointF( 0.18F, 0.00F ),
			} );

			seatLocations = d;
		}

		/// <summary>
		/// Scans only up to the first "Table ... N-max" line and rounds N up to a stored layout: 3
		/// gives 4, 5 or 6 gives 6, 7 to 9 give 9, above 9 gives 10, and 2 or less gives 2. Returns
		/// 0 when no such line exists. ReadWrite sharing lets the file be opened while another
		/// process is still writing it.
		/// </summary>
		static int GetTotalSeats( string fullPath ){
			int r = 0;
			using( FileStream fts = new FileStream( fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
				using( StreamReader sr = new StreamReader( fts ) ){
					String line;
					while ( ( line = sr.ReadLine() ) != null ){
						Match m;
						if ( ( m = Regex.Match( line, @"^Table .+ (\d{1,2})\-max" ) ).Success ){
							int totalSeats = int.Parse( m.Groups[1].Value, PokerStarsRoom.Culture );
							if ( totalSeats > 9 ){
								r = 10;
							}
							else if ( totalSeats > 6 ){
								r = 9;
							}
							else if ( totalSeats > 4 ){
								r = 6;
							}
							else if ( totalSeats > 2 ){
								r = 4;
							}
							else{
								r = 2;
							}
							break;
						}
					}
				}
			return( r );
		}

		/// <summary>
		/// Any count other than the five stored keys, including the 0 from GetTotalSeats, throws
		/// KeyNotFoundException. The stored array itself is returned, so writing into it changes
		/// later results.
		/// </summary>
		public static PointF[] GetSeatLocations( int totalSeats ){
			PointF[] r = seatLocations[totalSeats];
			return( r );
		}

		public static PointF[] GetSeatLocations( string fullPath ){
			System.Diagnostics.Contracts.Contract.Requires<ArgumentException>( !String.IsNullOrEmpty( fullPath ) );
			PointF[] r = GetSeatLocations( GetTotalSeats( fullPath ) );
			return( r );
		}

		/// <summary>
		/// seatPosition is a zero-based index and must be below the layout size, e.g. 0 to 5 for 6.
		/// </summary>
		public static PointF GetSeatLocation( int totalSeats, int seatPosition ){
			System.Diagnostics.Contracts.Contract.Requires<ArgumentException>( seatPosition >= 0 );
			PointF[] pts = GetSeatLocations( totalSeats );
			PointF r = pts[seatPosition];
			return( r );
		}
		#endregion
	}
}

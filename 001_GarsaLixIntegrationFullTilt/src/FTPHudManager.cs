/*
 * Works out HUD seat positions for a Full Tilt hand-history file and finds the matching table
 * window. The table size comes from the file name, or, for names with a parenthesized number, from
 * the seat lines in the file. That size then selects a fixed set of seat coordinates, all between
 * 0 and 1. The window is found by matching open window titles against parts of the file name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GarsaLix.InteropServices;

namespace GarsaLix.Integration.FullTilt
{
	public static class FTPHudManager
	{
		private static readonly Dictionary<int, PointF[]> seatLocationsRaceTrackView =
			new Dictionary<int, PointF[]>
				{
					{2, new[] {
						new PointF(0.8f, 0.52f),
						new PointF(0.0f, 0.52f)
						}},
					{6, new[] {
						new PointF(0.58f, 0.86f),
						new PointF(0.23f, 0.86f),
						new PointF(0.0f, 0.5f),
						new PointF(0.2f, 0.07f),
						new PointF(0.61f, 0.07f),
						new PointF(0.8f, 0.5f)
					}},
					{9, new[] {
						new PointF(0.4f, 0.84f),
						new PointF(0.13f, 0.82f),
						new PointF(0.0f, 0.6f),
						new PointF(0.0f, 0.34f),
						new PointF(0.2f, 0.06f),
						new PointF(0.61f, 0.06f),
						new PointF(0.8f, 0.34f),
						new PointF(0.8f, 0.6f),
						new PointF(0.67f, 0.82f)
						}}
				};

		/// <summary>
		/// Keyed by seat count; each array index is a zero-based seat position.
		/// </summary>
		private static readonly Dictionary<int, PointF[]> seatLocations =
			new Dictionary<int, PointF[]>
				{
					{2, new[] {
						new PointF(0.4f, 0.78f),
						new PointF(0.4f, 0.01f)
						}},
					{6, new[] {
						new PointF(0.4f, 0.78f),
						new PointF(0.0f, 0.7f),
						new PointF(0.0f, 0.35f),
						new PointF(0.4f, 0.01f),
						new PointF(0.78f, 0.35f),
						new PointF(0.78f, 0.7f)
						}},
					{9, new[] {
						new PointF(0.4f, 0.78f),
						new PointF(0.19f, 0.875f),
						new PointF(0.0f, 0.68f),
						new PointF(0.0f, 0.39f),
						new PointF(0.25f, 0.06f),
						new PointF(0.58f, 0.06f),
						new PointF(0.78f, 0.39f),
						new PointF(0.78f, 0.68f),
						new PointF(0.67f, 0.875f)
						}}
				};

		public static PointF[] GetSeatLocations(Int32 totalSeats)
		{
			// The indexer throws KeyNotFoundException for any count other than 2, 6 or 9.
			var locations = seatLocations[totalSeats];

			return locations;
		}

		public static PointF[] GetSeatLocations(String fullPath)
		{
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(fullPath));
			var locations = GetSeatLocations(GetTotalSeats(fullPath));

			return locations;
		}

		public static Int32 GetTotalSeats(String fullPath)
		{
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(fullPath));
			var filename = Path.GetFileName(fullPath);
			// Stays 9 when the name has no size marker and no parenthesized number, so the file is
			// not opened.
			var totalSeats = 9;

			if (filename.Contains("(6 max"))
			{
				totalSeats = 6;
			}
			else if (filename.Contains("(heads up"))
			{
				totalSeats = 2;
			}
			else if (Regex.IsMatch(filename, @"\(\d+\)"))
			{
				// FileShare.ReadWrite lets the file be read while another process still has it
				// open for writing.
				using (var stream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					using (var reader = new StreamReader(stream))
					{
						var inputLine = String.Empty;

						while ((inputLine = reader.ReadLine()) != null)
						{
							if (Regex.IsMatch(inputLine, @"^Seat \d{1,2}: "))
							{
								// Starts at 2 so a block with only one seat line still maps to
								// heads-up.
								var maxSeats = 2;
								inputLine = reader.ReadLine();

								Match match;
								// Only consecutive seat lines are read, and maxSeats keeps the
								// number of the last one; for example, Seat 1 to Seat 5 gives 5.
								while ((match = Regex.Match(inputLine, @"^Seat (\d{1,2}): ")).Success)
								{
									maxSeats = Int32.Parse(match.Groups[1].Value, FullTiltPokerRoom.Culture);
									inputLine = reader.ReadLine();
								}

								// 7 to 9 maps to 9 seats and 3 to 6 maps to 6 seats; for example,
								// 5 becomes 6.
								if (maxSeats > 6)
								{
									totalSeats = 9;
								}
								else if (maxSeats > 2)
								{
									totalSeats = 6;
								}
								else
								{
									totalSeats = 2;
								}

								// Only the first block of seat lines counts.
								break;
							}
						}
					}
				}
			}

			return totalSeats;
		}

		/// <summary>
		/// Get the handle of the table window in the FTP client.
		/// </summary>
		/// <param name="fullPath">the full path of hand history file</param>
		public static IntPtr SetTableWindowInfo(String fullPath)
		{
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(fullPath));
			Contract.Requires<ArgumentException>(Path.GetFileNameWithoutExtension(fullPath) != null);
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(Path.GetFileName(fullPath)));

			// Keeps only windows of class QWidget that have a non-null title.
			var tableWindows = NativeMethods.EnumWindows()
				.Where(hwnd => NativeMethods.GetClassName(hwnd) == "QWidget")
				.Select(hwnd => new { hwnd, name = NativeMethods.GetText(hwnd) })
				.Where(c => c.name != null)
				.Select(c => new { hwnd = c.hwnd, name = c.name });
			var fileName = Path.GetFileNameWithoutExtension(fullPath);
			// Removes a leading "FT" plus digits and a space, so only the table part is matched.
			fileName = Regex.Replace(fileName, @"^FT\d+ ", String.Empty);

			Match m = Regex.Match(fileName, @"(\(\d+\))");

			// A parenthesized number such as "(123)" is matched directly in the title.
			if (m.Success)
			{
				// FirstOrDefault gives IntPtr.Zero when no window matches.
				return tableWindows.Where(
					w =>
					w.name.Contains(m.Groups[1].Value)
				).Select(w => w.hwnd).FirstOrDefault();
			}
			else
			{
				// Without a number, titles with '/' replaced by '-' are searched for the file
				// name's text before its first hyphen.
				return tableWindows.Select(
						w =>
						new
						{
							w = w,
							tableNameRemoveSlash = w.name.Replace('/', '-')
						}
					)
					.Select(
						c => new { c.w, c.tableNameRemoveSlash, fileNameSplit = fileName.Split(new[] { '-' }) }
					).Where(c => c.tableNameRemoveSlash.Contains(c.fileNameSplit[0]))
					.Select(c => c.w.hwnd)
					.FirstOrDefault();
			}
		}

		/// <summary>
		/// Get a seat location of this table.
		/// </summary>
		/// <param name="totalSeats">total number of seats in this table</param>
		/// <param name="seatPosition">the player's position</param>
		public static PointF GetSeatLocation(Int32 totalSeats, Int32 seatPosition)
		{
			Contract.Requires<ArgumentException>(seatPosition >= 0);

			var locations = GetSeatLocations(totalSeats);
			// Valid positions run from 0 to totalSeats - 1; a larger value is outside the array.
			var location = locations[seatPosition];

			return location;
		}
	}
}

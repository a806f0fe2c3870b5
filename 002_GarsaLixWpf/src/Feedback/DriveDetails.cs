/*
 * Captures a drive's name, format and sizes for feedback, and stores a read failure on the result
 * instead of throwing it.
 */
using System;
using System.IO;

namespace GarsaLix.Wpf.Feedback
{
	public class DriveDetails
	{
		/// <summary>
		/// A failure while reading the drive keeps the name and records the exception.
		/// </summary>
		public static DriveDetails FromDriveInfo(DriveInfo drive)
		{
			// Name is set outside the try, so it survives a failure.
			var details = new DriveDetails() { Name = drive.Name };
			try
			{
				// Reads stop at the first property that throws (an unready drive throws here), and
				// the rest stay null or 0.
				details.DriveFormat = drive.DriveFormat;
				details.TotalSize = drive.TotalSize;
				details.AvailableFreeSpace = drive.AvailableFreeSpace;
			}
			catch (Exception ex)
			{
				details.LoadException = ExceptionDetails.FromException(ex);
			}
			return details;
		}

		public String Name { get; set; }
		public String DriveFormat { get; set; }
		public Int64 TotalSize { get; set; }
		public Int64 AvailableFreeSpace { get; set; }
		public ExceptionDetails LoadException { get; set; }
	}
}

/*
 * Collects details of drives that are both ready and fixed, for feedback reports; every other
 * drive is skipped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace GarsaLix.Wpf.Feedback
{
	public class DriveDetailsCollection : Collection<DriveDetails>
	{
		#region Static Methods
		public static DriveDetailsCollection FromDrives()
		{
			return FromDrives(DriveInfo.GetDrives());
		}

		public static DriveDetailsCollection FromDrives(IEnumerable<DriveInfo> drives)
		{
			var collection = new DriveDetailsCollection();

			try
			{
				foreach (var drive in drives)
				{
					if (drive.IsReady && drive.DriveType == DriveType.Fixed)
					{
						collection.Add(DriveDetails.FromDriveInfo(drive));
					}
				}

				return collection;
			}
			catch (Exception ex)
			{
				// If enumeration throws, the drives already added are kept and one placeholder
				// entry records the exception, so the caller gets a collection instead of the
				// exception.
				collection.Add(new DriveDetails()
				{
					Name = "<Drive list load exception>",
					LoadException = ExceptionDetails.FromException(ex)
				});

				return collection;
			}
		}
		#endregion
	}
}

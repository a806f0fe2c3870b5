/*
 * Gathers a file's name, size, read-only flag, version, timestamps and SHA-1 hash for feedback
 * reports. Any failure stops the gathering and records the message, which leaves the remaining
 * fields unset.
 */
using System;
using System.IO;
using System.Drawing.Imaging;

namespace GarsaLix.Wpf.Feedback
{
	public class FileDetails
	{
		#region Static Methods

		public static FileDetails FromFile(String file)
		{
			// Filename is set outside the try, so it is present even when the file cannot be read.
			var details = new FileDetails()
			{
				Filename = Path.GetFileName(file)
			};

			try
			{
				var info = new FileInfo(file);
				details.Length = info.Length;
				details.IsReadOnly = info.IsReadOnly;
				var version = System.Diagnostics.FileVersionInfo.GetVersionInfo(file);
				details.FileVersion = version.FileVersion;
				details.CreationTime = info.CreationTime;
				details.LastWriteTime = info.LastWriteTime;
				using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					// The hash is written as uppercase hex with the separators removed; for
					// example, bytes 0A 1B become "0A1B".
					details.Sha1Hash = BitConverter.ToString(
						System.Security.Cryptography.SHA1.Create().ComputeHash(stream))
						.Replace("-", "");
				}
			}
			catch (Exception e)
			{
				details.AccessException = e.Message;
			}

			return details;
		}

		#endregion

		#region Properties

		public String Filename { get; set; }
		public Int64? Length { get; set; }
		public String FileVersion { get; set; }
		public String Sha1Hash { get; set; }
		public Boolean? IsReadOnly { get; set; }
		public String AccessException { get; set; }
		public DateTime CreationTime { get; set; }
		public DateTime LastWriteTime { get; set; }

		#endregion
	}
}

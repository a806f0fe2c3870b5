/*
 * Collection of FileDetails built from a directory's files, added in case-insensitive ordinal name
 * order.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace GarsaLix.Wpf.Feedback
{
	public class FileDetailsCollection : Collection<FileDetails>
	{
		public static FileDetailsCollection FromDirectory(string directoryPath)
		{
			var retval = new FileDetailsCollection();
			// Only top-level files are included; a missing directory makes Directory.GetFiles
			// throw.
			foreach (string file in Directory.GetFiles(directoryPath).OrderBy(f => f, System.StringComparer.OrdinalIgnoreCase))
			{
				retval.Add(FileDetails.FromFile(file));
			}
			return retval;
		}
	}
}

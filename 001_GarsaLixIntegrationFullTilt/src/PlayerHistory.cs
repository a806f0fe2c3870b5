using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace GarsaLix.Integration.FullTilt
{
	/// <summary>
	/// Reads changed hand-history files and queues the last Hold'em hand, or a whole tournament
	/// summary, to the open table whose normalized name matches the file.
	/// </summary>
	class PlayerHistory : HistoryFolderMonitor
	{
		public PlayerHistory(GarsaLixApplication app, ReadOnlyPokerTableCollection tables, string folder)
			: base(app, tables, folder)
		{
		}

		protected override void OnParseFile(String fullPath)
		{
			// Real-money files are read only when a license allows them.
			if (FullTiltHistory.IsRealMoneyTable(fullPath) &&
			    (LicenseManager == null || !LicenseManager.License.IsRealMoneyAllowed))
			{
				return;
			}

			string s;
			try
			{
				using (var stream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (var reader = new StreamReader(stream))
				{
					s = reader.ReadToEnd();
				}
			}
			catch (IOException)
			{
				// The client is probably still writing the file.
				return;
			}

			string fileName = Path.GetFileName(fullPath);
			string handHistory = s;
			if (FullTiltHistory.IsSummaryFile(fileName) || FullTiltHistory.TryParseLastGame(s, out handHistory))
			{
				string[] lines = handHistory.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
				if (lines.Length > 0 && FullTiltHistory.IsHoldem(lines[0]))
				{
					// Both names normalize to "T:<id>" or "R:<name>".
					var tableName = FullTiltHistory.NormalizeFilename(Path.GetFileNameWithoutExtension(fileName));
					var table = Tables.Cast<FullTiltPokerTable>()
						.FirstOrDefault(t => FullTiltDealer.NormalizeTableName(t.Name) == tableName);
					if (table != null)
					{
						ThreadPool.QueueUserWorkItem(h => table.ParseFTP(fullPath, lines));
					}
				}
			}
		}
	}
}

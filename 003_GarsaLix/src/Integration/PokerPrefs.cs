/*
 * Abstract base for per-client preference handling, where a subclass supplies how preferences are
 * loaded, checked, enabled and where hand histories live. The constructor takes the client
 * process, its executable path and the notice manager from the PokerRoom, stores the user name,
 * then calls LoadPrefs, so the subclass override runs before the subclass constructor body. When
 * preferences are not yet enabled, AutoConfigureSettings asks the user; on agreement the client is
 * stopped, preferences are reloaded and enabled, and the executable is started again from its own
 * directory.
 */
using System;
using System.Diagnostics;
using GarsaLix.Configuration;
using GarsaLix.DataAccessLayer;
using GarsaLix.Linq;
using GarsaLix.Notices;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics.Contracts;
using System.Threading;
using System.Windows;

namespace GarsaLix.Integration
{
    public abstract class PokerPrefs
    {
        protected readonly Process PokerClientProcess;
        protected readonly string AppDataDir;
        protected readonly string PokerClientProcessFilePath;
        NoticeManager NoticeManager;

		string _LoggedInUserName;
		protected abstract void LoadPrefs();
		protected abstract void EnablePrefs();
		protected abstract bool IsPrefsEnabled();
		public abstract string GetHistoryPath();
		public abstract Dictionary<string, string> GetConfigDumps();

        /// <summary>
        /// Saves the HHSettingsManager defaults first, then reads the whole file with
        /// FileShare.ReadWrite so a file another process still holds open for writing can be read.
        /// Any failure comes back as a message string rather than an exception, so the dump always
        /// yields text.
        /// </summary>
        protected static string GetTextDump(string filepath)
        {
            try
            {
                var hhSettings = HHSettingsManager.Default;
                hhSettings.Save();
                using (var file = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var stream = new StreamReader(file))
                    return stream.ReadToEnd();
            }
            catch (Exception ex)
            {
                return string.Format("File could not be retrieved because: {0}", ex.Message);
            }
        }

		public string LoggedInUserName { 
			get { return _LoggedInUserName; }
			private set {
				// The contract requires a non-empty name; the name is set before LoadPrefs so
				// overrides can already use it.
				Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(value));
				_LoggedInUserName = value;
			}
		}

		public PokerPrefs(string appDataDir, PokerRoom r, string userName) {
            PokerClientProcess = r.Process;

            NoticeManager = r.Network.NoticeManager;
            PokerClientProcessFilePath = PokerClientProcess.GetFilename();
			AppDataDir = appDataDir;
			LoggedInUserName = userName;
            LoadPrefs();
        }

        public void AutoConfigureSettings()
        {
            if (!IsPrefsEnabled())
            {
                // The yes action goes straight to Process_Exited if the client has already closed,
                // otherwise it kills the client first; the no action only posts an information
                // notice that includes GetHistoryPath.
                NoticeManager.AddYesNoChoice(string.Format(Properties.Resources.FirstTimeRoomUsedMessage, PokerClientProcess.ProcessName),
                    () => { if (PokerClientProcess.HasExited) { Process_Exited(); } else { KillProcess(); } },
                    () => { NoticeManager.AddNotice(string.Format(Properties.Resources.FirstTimeRoomUsedNoResponseMessage, GetHistoryPath()), MessageBoxImage.Information); }
                    );
            }
        }

        protected void KillProcess()
        {
            try
            {
                PokerClientProcess.Kill();
                PokerClientProcess.WaitForExit();
            }
            catch (System.ComponentModel.Win32Exception) {
                // If Kill is refused, the user is warned every five seconds until no process with
                // the client's name remains, which also waits on unrelated processes sharing that
                // name.
                do
                {
                    MessageBox.Show(string.Format(Properties.Resources.UnableToKillProcessMessage, PokerClientProcess.ProcessName), "GarsaLix", MessageBoxButton.OK, MessageBoxImage.Warning);
                    Thread.Sleep(5*1000);
                }while (Process.GetProcessesByName(PokerClientProcess.ProcessName).Length > 0);
            }

            Process_Exited();
        }

        public void Process_Exited()
        {
            // Prefs are reloaded before EnablePrefs so enabling works on the file as it is now;
            // when the executable path is empty the client is not restarted.
            LoadPrefs();
            EnablePrefs();
            if (!string.IsNullOrEmpty(PokerClientProcessFilePath))
            {
                var p = new Process();
                p.StartInfo = new ProcessStartInfo(PokerClientProcessFilePath);
                p.StartInfo.WorkingDirectory = Path.GetDirectoryName(PokerClientProcessFilePath);
                p.Start();
            }
        }
    }
}

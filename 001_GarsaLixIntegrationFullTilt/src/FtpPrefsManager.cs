/*
 * Finds every file ending in machine.prefs in the app data directory, pairs it with its user.prefs
 * sibling, and checks or switches on hand-history and chat settings across all pairs. LoadPrefs
 * rebuilds the shared dictionary that every other method reads, so it has to run before them. A
 * group counts as configured only when every loaded pair passes it, and EnablePrefs fixes just the
 * groups that fail. GetHistoryPath uses the logged-in user's saved directory, or falls back to one
 * beside the client executable.
 */
namespace GarsaLix.Integration.FullTilt
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Xml.Linq;

    internal class FtpPrefsManager : PokerPrefs
    {
        private static readonly string MachinePrefsFileName = "machine.prefs";
        /// <summary>
        /// Keyed by full file name, e.g. "bob_machine.prefs", which is the form GetHistoryPath
        /// rebuilds and GetConfigDumps turns back into a path.
        /// </summary>
        private Dictionary<string, FtpPref> _prefs = new Dictionary<string, FtpPref>();

        public FtpPrefsManager(string ftpAppDataDir, FullTiltPokerRoom room, string userName)
            : base(ftpAppDataDir, room, userName)
        {
        }

        protected override void LoadPrefs()
        {
            // Clearing first lets a reload drop files that have since disappeared.
            this._prefs.Clear();
            var machinePrefPaths = Directory.GetFiles(
                                         this.AppDataDir,
                                         "*" + MachinePrefsFileName,
                                         SearchOption.TopDirectoryOnly);

            foreach (var path in machinePrefPaths)
            {
                var username = Path.GetFileName(path);
                // Only a missing setting, where First finds no element, is caught; a missing
                // user.prefs file or malformed XML propagates to the caller.
                try
                {
                    this._prefs.Add(username, new FtpPref(path));
                }
                catch (InvalidOperationException)
                {
                    // A file missing one of the settings is left out, as if it were absent.
                }
            }
        }

        protected override void EnablePrefs()
        {
            // Each group is enabled only if some loaded file lacks it; with no files loaded the
            // check fails, but the enable loop then does nothing.
            if (!IsAutoReadSettingsConfigured())
            {
                this.EnableAutoReadSettings();
            }

            if (!IsHandHistorySettingsConfigured())
            {
                this.EnableHandHistorySettings();
            }
        }

        protected override bool IsPrefsEnabled()
        {
            // Both checks are false when nothing is loaded, so an empty directory never counts as
            // enabled.
            return this.IsAutoReadSettingsConfigured() &&
                   this.IsHandHistorySettingsConfigured();
        }

        private bool IsHandHistorySettingsConfigured()
        {
            // Starts false so an empty dictionary yields false; the first file failing any of the
            // three tests ends the loop with false.
            var res = false;
            foreach (var ftpPref in this._prefs.Values)
            {
                if (ftpPref.MachinePref.HistoryEnabled &&
                    ftpPref.MachinePref.SavedHistoryDirectory != string.Empty &&
                    ftpPref.MachinePref.HistoryLanguageEnglish)
                {
                    res = true;
                }
                else
                {
                    return false;
                }
            }

            return res;
        }

        private bool IsAutoReadSettingsConfigured()
        {
            // Same all-or-nothing rule as the hand-history check, applied to four chat tests that
            // span both files of each pair.
            var res = false;
            foreach (var ftpPref in this._prefs.Values)
            {
                if (ftpPref.MachinePref.ChatAttached &&
                    ftpPref.UserPref.ChatFilterEverything &&
                    ftpPref.UserPref.ChatLanguageEnglish &&
                    ftpPref.UserPref.DetachableChat == false)
                {
                    res = true;
                }
                else
                {
                    return false;
                }
            }

            return res;
        }

        private void EnableHandHistorySettings()
        {
            foreach (var ftpPref in this._prefs.Values)
            {
                // Each file is saved at most once, and only when one of the three settings was
                // changed.
                bool needToSave = false;

                if (ftpPref.MachinePref.HistoryEnabled == false)
                {
                    ftpPref.MachinePref.HistoryEnabled = true;
                    needToSave = true;
                }

                if (ftpPref.MachinePref.SavedHistoryDirectory == string.Empty)
                {
                    // An empty directory is pointed at a HandHistory folder inside the app data
                    // directory.
                    ftpPref.MachinePref.SavedHistoryDirectory = Path.Combine(this.AppDataDir, "HandHistory");
                    needToSave = true;
                }

                if (ftpPref.MachinePref.HistoryLanguageEnglish == false)
                {
                    ftpPref.MachinePref.HistoryLanguageEnglish = true;
                    needToSave = true;
                }

                if (needToSave)
                {
                    ftpPref.MachinePref.Save();
                }
            }
        }

        private void EnableAutoReadSettings()
        {
            var warned = false;
            foreach (var ftpPref in this._prefs.Values)
            {
                if (ftpPref.MachinePref.ChatAttached == false)
                {
                    ftpPref.MachinePref.ChatAttached = true;
                    ftpPref.MachinePref.Save();
                }

                var save = false;

                if (ftpPref.UserPref.ChatFilterEverything == false)
                {
                    ftpPref.UserPref.ChatFilterEverything = true;
                    save = true;
                }

                // Chat language is never written here; the user is told once per call, at the
                // first file lacking English, to change it in the client.
                if (ftpPref.UserPref.ChatLanguageEnglish == false && !warned)
                {
                    MessageBox.Show("GarsaLix only supports the English Language. To enable AutoRead you must manually set it at the FullTiltPoker Lobby. Please go to the Languages Settings and select English for Game Software Language Selection.", "GarsaLix", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    warned = true;
                }

                if (ftpPref.UserPref.DetachableChat == true)
                {
                    ftpPref.UserPref.DetachableChat = false;
                    save = true;
                }

                if (save)
                {
                    ftpPref.UserPref.Save();
                }
            }
        }

        public override string GetHistoryPath()
        {
            // Rebuilds the dictionary key from the logged-in name, e.g. "bob" gives
            // "bob_machine.prefs".
            var machinePrefKey = this.LoggedInUserName + "_" + MachinePrefsFileName;
            FtpPref ftpPref;

            if (this._prefs.TryGetValue(machinePrefKey, out ftpPref) &&
                ftpPref != null &&
                !string.IsNullOrEmpty(ftpPref.MachinePref.SavedHistoryDirectory))
            {
                // Appends the user name as a subfolder, e.g. "D:\HH" and "bob" give "D:\HH\bob".
                return Path.Combine(ftpPref.MachinePref.SavedHistoryDirectory, this.LoggedInUserName);
            }

            return this.GetDefaultUserHistoryPath();
        }

        private string GetDefaultUserHistoryPath()
        {
            // E.g. a client at "C:\FTP\FullTiltPoker.exe" and user "bob" give
            // "C:\FTP\HandHistory\bob"; when no directory can be taken from the process path, the
            // app data directory is used instead.
            var ftpPath = Path.GetDirectoryName(this.PokerClientProcessFilePath);
            if (string.IsNullOrEmpty(ftpPath))
            {
                ftpPath = this.AppDataDir;
            }

            return Path.Combine(Path.Combine(ftpPath, "HandHistory"), this.LoggedInUserName);
        }

        public override Dictionary<string, string> GetConfigDumps()
        {
            // Only machine.prefs files are dumped, each keyed by its file name; the paired
            // user.prefs files are not included.
            return this._prefs.Keys.ToDictionary(
                                 f => f,
                                 f => GetTextDump(Path.Combine(this.AppDataDir, f)));
        }

        /// <summary>
        /// Pairs a machine.prefs file with the user.prefs file beside it and records the user name
        /// taken from the file name.
        /// </summary>
        private class FtpPref
        {
            private string _userName;
            private readonly XNamespace _ns;

            public FtpMachinePref MachinePref;
            public FtpUserPref UserPref;

            public string UserName { get { return _userName; }
                                     private set { _userName = value; } }

            public FtpPref(string machinePath)
            {
                Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(machinePath));

                this._ns = @"http://www.fulltiltpoker.com/schemas/client";
                this.MachinePref = new FtpMachinePref(machinePath);
                // Swaps only the trailing "machine.prefs", e.g. "bob_machine.prefs" becomes
                // "bob_user.prefs"; both files must load for construction to succeed.
                var userPath = Regex.Replace(machinePath, @"machine\.prefs$", "user.prefs");
                this.UserPref = new FtpUserPref(userPath);
                // Strips "_machine.prefs", so "bob_machine.prefs" gives "bob".
                this.UserName = Path.GetFileName(machinePath).Replace("_" + MachinePrefsFileName, string.Empty);
            }
        }
    }
}

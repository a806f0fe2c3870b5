/*
 * Reads the client's user.ini from the app data folder as a list of lines, and records whether
 * four settings hold the values this tool needs: dealer chat, a hand history folder, hand history
 * saving and locale. LoadPrefs fills the flags, the line list and the position of the "[Options]"
 * header. EnablePrefs then rewrites any setting that is off through SetValue and saves the whole
 * file. Without a loaded file, SetValue changes nothing, so EnablePrefs leaves the flags as they
 * were. GetHistoryPath builds the per-user history folder from the loaded folder or a default one.
 * GetConfiguration returns the file text with PWD values masked, for diagnostic dumps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GarsaLix.DataTransfer;

namespace GarsaLix.Integration.PokerStars
{
    class PSPrefsManager : PokerPrefs
    {
        /// <summary>
        /// Set only when the file exists at load time; EnablePrefs writes back to this path.
        /// </summary>
        private string _settingsFilePath;
        private List<string> _settings;
        /// <summary>
        /// Gates SetValue and the final write; stays false when user.ini is missing.
        /// </summary>
        private bool _settingsLoaded;
        private bool _localeEnglish;
        private string _savedHistoryDir;
        private bool _historyEnabled;
        private bool _chatEverything;
        /// <summary>
        /// Index of the "[Options]" line; SetValue inserts new settings directly after it.
        /// </summary>
        private int _optionsIndex;

        public PSPrefsManager(string appDataDir, PokerStarsRoom room, string userName)
            : base(appDataDir, room, userName)
        {
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(appDataDir));
            Contract.Requires<ArgumentNullException>(room != null, "room");
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(userName));
        }

        protected String SettingsPath
        {
            get
            {
                return Path.Combine(AppDataDir, Keys.SettingsFileName);
            }
        }

        protected override void LoadPrefs()
        {
            var filePath = SettingsPath;
            if (File.Exists(filePath))
            {
                _settingsFilePath = filePath;
                var settings = File.ReadAllLines(_settingsFilePath);
                _settings = settings.ToList();
                _settings.RemoveAll(s => s == null);
                _settingsLoaded = true;

                bool foundOptions = false;

                // Each line is matched by key prefix. A key that appears more than once leaves the
                // value from its last line.
                for (int i = 0; i < _settings.Count; i++)
                {
                    var s = _settings[i];

                    if (s == Keys.Options)
                    {
                        foundOptions = true;
                        _optionsIndex = i;

                        continue;
                    }
                    else if (s.StartsWith(Keys.Locale.Key))
                    {
                        // The flag is set only when the line ends with the required value, e.g.
                        // "Locale=0" sets it.
                        _localeEnglish = s.EndsWith(Keys.Locale.Value);
                        continue;
                    }
                    else if (s.StartsWith(Keys.SaveMyHandsPathKey))
                    {
                        // The text with the key removed and leading '\x10' characters trimmed
                        // becomes the history folder, e.g. "SaveMyHandsPath=C:\HH" gives "C:\HH".
                        _savedHistoryDir = s.Replace(Keys.SaveMyHandsPathKey, String.Empty).TrimStart('\x10');
                        continue;
                    }
                    else if (s.StartsWith(Keys.SaveMyHands.Key))
                    {
                        _historyEnabled = s.EndsWith(Keys.SaveMyHands.Value);
                        continue;
                    }
                    else if (s.StartsWith(Keys.DealerChat.Key))
                    {
                        _chatEverything = s.EndsWith(Keys.DealerChat.Value);
                        continue;
                    }
                }

                // Without a header, one is put at the top, so settings SetValue adds land just
                // below it, at index 1.
                if (!foundOptions)
                {
                    _optionsIndex = 0;
                    _settings.Insert(0, Keys.Options);
                }
            }
        }

        /// <summary>
        /// All four settings must be in the needed state; an empty history folder alone is enough
        /// to report false.
        /// </summary>
        protected override bool IsPrefsEnabled()
        {
            return _chatEverything && !String.IsNullOrEmpty(_savedHistoryDir) && _historyEnabled && _localeEnglish;
        }

        protected override void EnablePrefs()
        {
            // Each flag becomes true only when SetValue reports success, which needs a loaded
            // file.
            if (!_chatEverything)
            {
                if (SetValue(Keys.DealerChat.Key, Keys.DealerChat.Value))
                    _chatEverything = true;
            }

            if (String.IsNullOrEmpty(_savedHistoryDir))
            {
                // The default folder ends in a separator; GetDefaultUserHistoryPath uses the same
                // folder without one.
                var histDir = Path.Combine(AppDataDir, @"HandHistory\");
                if (SetValue(Keys.SaveMyHandsPathKey, histDir))
                    _savedHistoryDir = histDir;
            }

            if (!_historyEnabled)
            {
                if (SetValue(Keys.SaveMyHands.Key, Keys.SaveMyHands.Value))
                    _historyEnabled = true;
            }

            if (!_localeEnglish)
            {
                if (SetValue(Keys.Locale.Key, Keys.Locale.Value))
                    _localeEnglish = true;
            }

            // Writes the file even when nothing changed; with no loaded file there is nothing to
            // write, and the client is started again as it was.
            if (_settingsLoaded)
                File.WriteAllLines(_settingsFilePath, _settings.ToArray());
        }

        /// <summary>
        /// Every line starting with the key is replaced with key plus value, e.g. "DealerChat=" and
        /// "2" give "DealerChat=2". Keys end in '=', so "SaveMyHands=" does not match a
        /// "SaveMyHandsPath=" line. If no line matches, the pair is inserted. Returns false only
        /// when no file was loaded.
        /// </summary>
        private bool SetValue(String key, String value)
        {
            bool setSetting = false;

            if (_settingsLoaded)
            {
                for (int i = 0; i < _settings.Count; i++)
                {
                    var s = _settings[i];

                    if (s.StartsWith(key))
                    {
                        _settings[i] = key + value;
                        setSetting = true;
                    }
                }

                if (!setSetting)
                {
                    // _optionsIndex does not move, so each new setting goes straight under the
                    // header and pushes earlier insertions down.
                    _settings.Insert(_optionsIndex + 1, key + value);
                    setSetting = true;
                }
            }
            return setSetting;
        }

        public override String GetHistoryPath()
        {
            // Spaces are stripped from the user name, e.g. "Ace High" becomes "AceHigh". The
            // loaded history folder wins; otherwise AppDataDir\HandHistory is used.
            String normalizedUsername = NormalizeUsername(LoggedInUserName);

            if (!String.IsNullOrEmpty(_savedHistoryDir))
            {
                var histPath = Path.Combine(_savedHistoryDir, normalizedUsername);
                return histPath;
            }
            else
            {
                return GetDefaultUserHistoryPath(normalizedUsername);
            }
        }

        static String NormalizeUsername(String username)
        {
            // Removes only spaces; a null user name makes Replace throw.
            string normalizedUsername = username.Replace(" ", String.Empty);

            return normalizedUsername;
        }

        private String GetDefaultUserHistoryPath(String normalizedUsername)
        {
            string handHistoryDir = Path.Combine(AppDataDir, "HandHistory");
            string histPath = Path.Combine(handHistoryDir, normalizedUsername);
            return histPath;
        }

        public String GetConfiguration()
        {
            try
            {
                var fileDump = GetTextDump(SettingsPath);

                // The pattern runs to the end of each line, so "PWD=abc" becomes "PWD=********"
                // and the rest of the file is unchanged.
                var commentedOutPath = Regex.Replace(fileDump, @"PWD=[^\r\n]*", r => "PWD=********");

                return commentedOutPath;
            }
            catch (Exception e)
            {
                return String.Format("Configuration could not be retrieved because: {0}", e.Message);
            }
        }

        public override Dictionary<string, string> GetConfigDumps()
        {
            var dump = new Dictionary<string, string>();
            // The dump is keyed by the settings file name, with exactly one entry.
            dump[Keys.SettingsFileName] = GetConfiguration();

            return dump;
        }

        static class Keys
        {
            /// <summary>
            /// Each key ends in '=' so a StartsWith test matches the whole key name. The paired
            /// value is the one the tool requires.
            /// </summary>
            public static readonly KeyValuePair<String, String> Locale = new KeyValuePair<string, string>("Locale=", "0");
            public static readonly String SaveMyHandsPathKey = "SaveMyHandsPath=";
            public static readonly KeyValuePair<String, String> SaveMyHands = new KeyValuePair<string, string>("SaveMyHands=", "1");
            public static readonly KeyValuePair<String, String> DealerChat = new KeyValuePair<string, string>("DealerChat=", "2");
            public static readonly String SettingsFileName = "user.ini";
            public static readonly String KeepHands = "KeepHands=30";
            public static readonly String Options = "[Options]";

        }
    }
}

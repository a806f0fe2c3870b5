/*
 * Stands for one running client process. It works out the client's app data folder and log file
 * path, and runs a timer that calls AutoReadProc once a second by default. Each tick reads the
 * lobby window title to learn the logged-in user. It then lists table windows and syncs
 * PlayerTableList: tables whose windows are gone are removed and disposed, and new windows get
 * tables built from the log file. A protected process causes a single notice. On logon a
 * PlayerHistory is built on the preferences' history path. The first-time-seen flag is stored per
 * client folder extension in plugin settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using GarsaLix.Collections;
using GarsaLix.Configuration;
using GarsaLix.DataAccessLayer;
using GarsaLix.DataTransfer;
using GarsaLix.Integration.PokerStars.Configuration;
using GarsaLix.Integration.PokerStars.Properties;
using GarsaLix.Linq;
using GarsaLix.Notices;
using GarsaLix.InteropServices;

namespace GarsaLix.Integration.PokerStars
{
    internal class PokerStarsRoom : PokerRoom
    {
        private Timer _scanTimer;
        /// <summary>
        /// Set true in the constructor; IsScanEnabled combines it with the timer's own state.
        /// </summary>
        private bool _canScan;
        private string _logFilePS;
        private NHibernateDataProvider _provider;
        private PlayerHistory _playerHistory;
        /// <summary>
        /// Makes OnProtectedProcess add its notice only once.
        /// </summary>
        private bool _InsufficentPrivelegesKnown;
        /// <summary>
        /// Appended to the "PokerStars" folder name and used as this client's key in plugin
        /// settings.
        /// </summary>
        private readonly string _psFolderExtension;

        protected static Version VistaVersion = new Version(6, 0);

        public static CultureInfo Culture
        {
            get
            {
                return _culture;
            }
        }

        /// <summary>
        /// On version 6.0 or later with extension "X", this returns
        /// LocalApplicationData\PokerStarsX; a null extension gives plain "PokerStars". Older
        /// systems use the folder of the process's main module.
        /// </summary>
        protected override string GetAppDataDirectoryPath()
        {
            OperatingSystem currentOS = Environment.OSVersion;
            // Need to change the pathing for newer OSs since applications install to a different directory
            if (currentOS.Version >= VistaVersion)
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PokerStars" + _psFolderExtension);
            }
            else
            {
                // running a windows base older than Vista, return the directory of the .exe
                return Path.GetDirectoryName(Process.MainModule.FileName);
            }
        }

        /// <summary>
        /// The log file is Resources.ps + ".log.0". When the local app data path contains
        /// \AppData\Local, it goes in the app data folder. Otherwise it sits beside the executable:
        /// the exe file name is removed from the process path and the log name appended.
        /// </summary>
        private string GetLogFilename(Process process)
        {
            string processFileName = process.GetFilename();
            string specialFolderAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string logPath;

            // Need to change filepath/filename for Vista since applications install to a different directory
            if (specialFolderAppData.Contains(@"\AppData\Local"))
            {
                logPath = Path.Combine(GetAppDataDirectoryPath(), Resources.ps + ".log.0");
            }
            else
            {
                logPath = processFileName.Replace(Resources.ps + ".exe", String.Empty) + Resources.ps + ".log.0";
            }

            return logPath;
        }

        public PokerStarsRoom(PokerStarsNetwork network, Process process, string psFolderExtension, string name = "PokerStars Lobby", string processName = "PokerStars")
            : base(network, process, name)
        {
            Contract.Requires<ArgumentNullException>(network != null, "network");
            Contract.Requires<ArgumentNullException>(process != null, "process");
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(name));
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(processName));

            // Must be assigned before GetLogFilename runs, because the app data path it may use
            // includes this extension.
            _psFolderExtension = psFolderExtension;

            _logFilePS = GetLogFilename(process);

            _scanTimer = new Timer();
            _provider = network.Provider;

            // A protected process only raises the notice here; the timer is still started below.
            if (process.IsProtected())
            {
                OnProtectedProcess();
            }

            // Scanning starts right away at the default one-second interval.
            _scanTimer.Interval = DefaultScanInterval;
            _canScan = true;
            _scanTimer.IsEnabled = _canScan;
            _scanTimer.Elapsed += _scanTimer_Elapsed;
        }

        public TimeSpan ScanInterval
        {
            get { return _scanTimer.Interval; }
            set { _scanTimer.Interval = value; }
        }

        public bool IsScanEnabled
        {
            get { return _scanTimer.IsEnabled && CanScan; }
            // Enabling has no effect unless _canScan is true.
            set { _scanTimer.IsEnabled = value && _canScan; }
        }

        public bool CanScan
        {
            get { return _canScan; }
        }

        void _scanTimer_Elapsed(object sender, EventArgs e)
        {
            AutoReadProc();
        }

        
        /// <summary>
        /// Keeps only windows owned by this process whose title starts with "PokerStars Lobby",
        /// ignoring case. Returns the first such title, or null when there is none.
        /// </summary>
        private String GetLobbyWindowTitle()
        {
            int processId = Process.Id;
            var titles = from hwnd in NativeMethods.EnumWindows()
                         where processId == NativeMethods.GetProcessId(hwnd)
                         select new { hwnd, title = NativeMethods.GetText(hwnd) } into c
                         where !string.IsNullOrEmpty(c.title) && c.title.StartsWith("PokerStars Lobby", StringComparison.InvariantCultureIgnoreCase)
                         select c.title;
            return titles.FirstOrDefault();
        }


        private void AutoReadProc()
        {
            if (Process.IsProtected())
            {
                OnProtectedProcess();
                return;
            }
            
            
            //Check title bar to see who is logged in
            try
            {
                //Note: GetText will return PokerStars Lobby if not logged in
                var title = GetLobbyWindowTitle();
                    // UserName changes only when a lobby title was found; its new value is
                    // whatever TryParseLoggedInAs puts in username.
                    if (!string.IsNullOrEmpty(title))
                {
                    string username;
                    PokerStarsDealer.TryParseLoggedInAs(title, out username);
                    UserName = username;
                }
            }
            catch (InvalidOperationException)
            {
                // Stops later ticks. This tick still goes on with the table scan below.
                _scanTimer.IsEnabled = false;
            }


            //No logged in user
            if (!IsLoggedOn) return;

            // Get all PokerStars data
            var table = from hwnd in NativeMethods.EnumWindows()
                        where NativeMethods.GetClassName(hwnd) == "PokerStarsTableFrameClass"
                        select new { hwnd, name = NativeMethods.GetText(hwnd) } into c
                        where c.name != null
                        select c.hwnd;

            // Execute the query here and save the results
            table = table.ToArray();


            // The lock from the list is held for the whole sync. The finally block releases it,
            // including on the early returns inside.
            var l = this.PlayerTableList.GetLock();
            try
            {
                // Keyed by window handle; two tables with the same handle would make ToDictionary
                // throw.
                var existing = this.PlayerTableList.Cast<PokerStarsPokerTable>().ToDictionary(t => t.Handle, t => t);

                // lost holds table windows not yet in the list, i.e. new ones. kept holds handles
                // of listed tables whose windows no longer appear.
                var lost = table.Except(existing.Keys);
                var kept = existing.Keys.Except(table);

                // Tables whose windows have vanished are dropped from the list and disposed.
                foreach (var t in kept.Select(t => existing[t]))
                {
                    this.PlayerTableList.Remove(t);
                    t.Dispose();
                }

                try
                {
                    // Protection is checked again before creating tables; the stale tables have
                    // already been removed by this point.
                    if (this.Process.IsProtected())
                    {
                        OnProtectedProcess();
                        return;
                    }

                    // An exited process gets no new tables.
                    if (this.Process.HasExited)
                    {
                        return;
                    }

                    foreach (var t in lost)
                    {
                        PokerStarsPokerTable tableX;

                        // Each new window is handed the log path; only windows that TryCreate
                        // accepts become tables.
                        var create = PokerStarsPokerTable.TryCreate(this, t, _logFilePS, out tableX);

                        if (create)
                            this.PlayerTableList.Add(tableX);
                    }
                }
                catch (InvalidOperationException) { } //Most likely a security exception
                catch (Win32Exception)
                {
                    // A Win32Exception while creating tables is treated as a protected process.
                    OnProtectedProcess();
                }
            }
            finally
            {
                if (l != null)
                    l.Dispose();
            }
        }

        private void OnProtectedProcess()
        {
            // The flag is set even when NoticeManager is null, so in that case the notice is never
            // shown later either.
            if (!_InsufficentPrivelegesKnown)
            {
                _InsufficentPrivelegesKnown = true;

                var nm = NoticeManager;
                if (nm != null)
                {
                    nm.AddNotice(Resources.pshighpriv);
                }
            }
        }

        protected override PokerPrefs GetPokerPrefs()
        {
            string appData = GetAppDataDirectoryPath();
            // PSPrefsManager requires a non-empty user name, so this needs a known UserName.
            return new PSPrefsManager(appData, this, UserName);
        }

        protected override void OnUserLogon(string userName)
        {
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(userName));

            // Base logon runs first so that Preferences reflects the new user before the history
            // path is read.
            base.OnUserLogon(userName);

            try
            {
                _playerHistory = new PlayerHistory(Network.GarsaLixApplication, this, Preferences.GetHistoryPath());
            }
            catch (UnauthorizedAccessException)
            {
                NoticeManager.AddNotice(Resources.HandHistoryUnauthorizedAccessMessage);
            }
            catch (Exception e)
            {
                NoticeManager.AddErrorReport(e);
            }
        }

        public PokerStarsNetworkSection Settings
        {
            get
            {
                // Fetched from the settings manager on every access rather than cached.
                return HHSettingsManager.Default.CreateOrGetPluginSettings<PokerStarsNetworkSection>();
            }
        }

        protected override bool IsFirstTimeSeen
        {
            get
            {
                // Reading the flag creates this client's entry if it is missing.
                return Settings.PokerStarsClients.GetOrCreateElement(_psFolderExtension).IsFirstTimeSeen;
            }
            set
            {
                Settings.PokerStarsClients.GetOrCreateElement(_psFolderExtension).IsFirstTimeSeen = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // The timer is stopped only on explicit disposal, after base cleanup.
                _scanTimer.IsEnabled = false;
            }
        }

        /// <summary>
        /// Used by PokerStarsLog when parsing game numbers and matching "Game #" lines.
        /// </summary>
        private static readonly CultureInfo _culture = CultureInfo.GetCultureInfoByIetfLanguageTag("en-us");
        private static readonly TimeSpan DefaultScanInterval = new TimeSpan(0, 0, 1);
    }

}

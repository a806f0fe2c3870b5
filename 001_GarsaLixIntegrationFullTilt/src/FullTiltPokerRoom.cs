/*
 * Base room for a Full Tilt client process. A timer fires every second by default, and each tick
 * reads the lobby window title for the logged-in user. Once logged on, the same tick matches the
 * process's table windows against PlayerTableList, adding new tables and disposing closed ones.
 * Logging on builds a PlayerHistory from the history path in the preferences, and a protected
 * process is reported once through a notice. The static en-US Culture is shared by the history
 * parsers for numbers and dates.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using GarsaLix.InteropServices;

using GarsaLix.Linq;

using System.Collections.Generic;

namespace GarsaLix.Integration.FullTilt
{
	public abstract class FullTiltPokerRoom : PokerRoom
	{
		/// <summary>
		/// Fixed en-US culture, so amounts like "$1,234.50" and dates parse the same on any
		/// machine.
		/// </summary>
		public static CultureInfo Culture
		{
			get { return _culture; }
		}

		private static CultureInfo _culture =
			CultureInfo.GetCultureInfoByIetfLanguageTag("en-us");

		private readonly Timer _scanTimer;
		/// <summary>
		/// Caps IsScanEnabled: both its getter and setter AND with this flag.
		/// </summary>
		private bool _canScan;

		private PlayerHistory _playerHistory;
		private string _processName;

		/// <summary>
		/// Set after the first protected-process notice so later ticks do not repeat it.
		/// </summary>
		private bool _InsufficentPrivelegesKnown;

		private static readonly TimeSpan DefaultScanInterval = new TimeSpan(0, 0, 1);

		public FullTiltPokerRoom(FullTiltNetwork network, Process process, string name, string processName) : base(network, process, name)
		{
			Contract.Requires<ArgumentNullException>(network != null, "network");
			Contract.Requires<ArgumentNullException>(process != null, "process");
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(name));
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(processName));

			_processName = processName;
			_scanTimer = new Timer();

			if (process.IsProtected())
			{
				OnProtectedProcess();
			}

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
        /// Of this process's windows whose titles pass the lobby test, the longest title wins; null
        /// when there are none.
        /// </summary>
        private String GetLobbyWindowTitle()
        {
            int processId = this.Process.Id;

            var titles =
                from hwnd in NativeMethods.EnumWindows()
                where processId == NativeMethods.GetProcessId(hwnd)
                let title = NativeMethods.GetText(hwnd)
                where FullTiltDealer.IsLobbyTitle(title)
                orderby title.Length descending
                select title;

            return titles.FirstOrDefault();
        }

		private void AutoReadProc()
		{
			// A protected process is skipped for this tick only; the timer keeps running, so the
			// check repeats each interval.
			if (this.Process.IsProtected())
			{
				OnProtectedProcess();
				return;
			}

			String str;
			try
			{
                str = GetLobbyWindowTitle();

                if (!String.IsNullOrEmpty(str))
                {
                    String userName;
                    // The out value is assigned to UserName whether or not parsing succeeded.
                    FullTiltDealer.TryParseLoggedInAs(str, out userName);
                    base.UserName = userName;
                }
			}
			catch (InvalidOperationException)
			{
				// Stops further ticks, but this tick still goes on to the logon check below.
				_scanTimer.IsEnabled = false;
			}

			if (base.IsLoggedOn == false) return;

			var handles =
				from hwnd in NativeMethods.EnumWindows()
				where NativeMethods.GetClassName(hwnd) == "QWidget"
				where NativeMethods.GetProcessName(hwnd) == _processName
				let pair = new { hwnd, name = NativeMethods.GetText(hwnd) }
				where FullTiltDealer.IsTableTitle(pair.name)
				select pair.hwnd;
			// Materialized once so both set differences compare against one snapshot of windows.
			handles = handles.ToArray();

			// The lock is held through the diff and the update, so other holders of the lock never
			// see the list half-changed.
			using (PlayerTableList.GetLock())
			{
				var existing = this.PlayerTableList.Cast<FullTiltPokerTable>().ToDictionary(t => t.Handle, t => t);
				var added = handles.Except(existing.Keys);
				var removed = existing.Keys.Except(handles);

                foreach (FullTiltPokerTable table in removed.Select(t => existing[t]))
				{
					PlayerTableList.Remove(table);
					table.Dispose();
				}

				foreach (IntPtr hwnd in added)
				{
					FullTiltPokerTable table;
					// A failed creation is skipped; its handle stays out of the list, so the next
					// tick tries it again.
					bool result = FullTiltPokerTable.TryCreate(this, hwnd, out table);
					Contract.Assert(result, "FullTiltPokerTable.TryCreate failed.");
					if (result)
					{
						PlayerTableList.Add(table);
					}
				}
			}
		}

		protected override PokerPrefs GetPokerPrefs()
		{
			var appDataPath = GetAppDataDirectoryPath();
			return new FtpPrefsManager(appDataPath, this, this.UserName);            
		}

		/// <summary>
		/// Failures become notices instead of exceptions and leave _playerHistory unset.
		/// </summary>
		protected override void OnUserLogon(string userName)
		{
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(userName));

			base.OnUserLogon(userName);
			try
			{
				_playerHistory = new PlayerHistory(this.Network.GarsaLixApplication, this.Tables, base.Preferences.GetHistoryPath());
			}
            catch (UnauthorizedAccessException)
            {
                this.NoticeManager.AddNotice(Properties.Resources.HandHistoryUnauthorizedAccessMessage);
            }
            catch (Exception ex)
			{
				this.NoticeManager.AddErrorReport(ex);
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				_scanTimer.IsEnabled = false;
			}
		}

		private void OnProtectedProcess()
		{
			if (!_InsufficentPrivelegesKnown)
			{
				_InsufficentPrivelegesKnown = true;
				this.NoticeManager.AddNotice(
					Properties.Resources.ftphighpriv
				);
			}
		}
	}
}

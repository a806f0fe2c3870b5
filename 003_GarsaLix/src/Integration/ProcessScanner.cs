/*
 * Keeps a shared, lock-guarded collection of running processes in step with the system by
 * rescanning on a timer that the static constructor starts with a five-second interval. Each scan
 * compares the fresh process list with the collection by process Id, removes entries that have
 * exited and adds new ones. Callers observe the changes through the read-only Processes wrapper.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using GarsaLix.Collections;
using System.Linq;

namespace GarsaLix.Integration
{
    public static class ProcessScanner
    {
        static readonly TimeSpan DefaultScanInterval = new TimeSpan(0, 0, 5);

        #region Scanning
        static BlockingObservableCollection<Process> _processes = new BlockingObservableCollection<Process>();
        static BlockingReadOnlyObservableCollection<Process> _roProcesses = new BlockingReadOnlyObservableCollection<Process>(_processes);
        static Timer _scanTimer;
        static TimeSpan _scanInterval;

        static ProcessScanner() {
            _scanTimer = new Timer();
            _scanTimer.Elapsed += (s, e) => ScanProcesses();
            _scanTimer.Interval = DefaultScanInterval;
            _scanTimer.IsEnabled = true;
        }

        static void ScanProcesses() {
            var processes = Process.GetProcesses();
            Process[] oldProcesses;

            // The comparison runs under the collection's lock so readers never see it half
            // updated. Example: held Ids {10, 20} and current {20, 30}: 10 is removed, 30 is
            // added, and the existing object for 20 is kept rather than replaced.
            using (_processes.GetLock()) {
                oldProcesses = _processes.ToArray();
                var now = processes.Except(oldProcesses, ProcessEqualityComparer.Comparer);
                var exited = oldProcesses.Except(processes, ProcessEqualityComparer.Comparer);

                foreach (var p in exited)
                    _processes.Remove(p);

                foreach (var p in now)
                    _processes.Add(p);

            }

        }


		private class ProcessEqualityComparer : IEqualityComparer<Process> {

			public static readonly IEqualityComparer<Process> Comparer = new ProcessEqualityComparer();

			public bool Equals(Process x, Process y) {
				// Reading Id throws InvalidOperationException when a process has no Id available,
				// so such a pair compares unequal and hashes to 0 instead of breaking the scan.
				try { return (x == null && y == null) || (x != null && y != null && (ReferenceEquals(x, y) || x.Id == y.Id)); }
				catch (InvalidOperationException) { return false; }
			}

			public int GetHashCode(Process obj) {
				try { return obj == null ? 0 : obj.Id.GetHashCode(); }
				catch (InvalidOperationException) { return 0; }
			}
		}

        #endregion

        public static TimeSpan ScanInterval { get { return _scanInterval; } set { _scanInterval = value; } }
        public static bool ScanEnabled { get { return _scanTimer.IsEnabled; } set { _scanTimer.IsEnabled = value; } }
        public static BlockingReadOnlyObservableCollection<Process> Processes { get { return _roProcesses; } }
    }

}

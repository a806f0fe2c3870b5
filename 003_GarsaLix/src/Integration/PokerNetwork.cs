/*
 * Keeps a collection of poker rooms in step with the shared process list while the network is
 * enabled. Enabling asks the subclass's WrapProcess to turn each running process into a room, then
 * subscribes to later list changes. Disabling unsubscribes and detaches every room. Added rooms go
 * into _rooms, and an access-denied room also raises a notice. Removed processes have their
 * matching room removed and closed. Callers see the rooms only through the read-only Rooms
 * wrapper.
 */
using GarsaLix.Collections;
using GarsaLix.DataAccessLayer;
using GarsaLix.Linq;
using GarsaLix.Notices;
using
System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using GarsaLix.Licensing;

namespace GarsaLix.Integration
{
    [InheritedExport(typeof(PokerNetwork))]
    public abstract class PokerNetwork
    {
        protected PokerNetwork()
        {
            // _roRooms wraps this same instance, so rooms added or removed by the attach and
            // detach helpers are what Rooms exposes.
            _rooms = new BlockingObservableCollection<PokerRoom>();
            _roRooms = new BlockingReadOnlyObservableCollection<PokerRoom>(_rooms);
        }

        [Import]
        public GarsaLixApplication GarsaLixApplication { get; private set; }

        protected abstract PokerRoom WrapProcess(Process process);

        /// <summary>
        /// Returns null when the subclass declines the process or wrapping throws, and
        /// AttachProcesses then drops it. A notice is raised when a room was made but the process
        /// filename is empty and the process is not protected.
        /// </summary>
        private PokerRoom CreatePokerRoom(Process process)
        {
            try
            {
                var room = WrapProcess(process);
                if (room != null && String.IsNullOrEmpty(process.GetFilename()) && !process.IsProtected())
                    NoticeManager.AddNotice(String.Format("Garsalix is unable to properly access process information necessary for hands-free operation.  Please restart your computer."));
                return room;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A single event can carry both new and old items, so both branches may run.
        /// </summary>
        private void ProcessList_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                AttachProcesses(e.NewItems);
            if (e.OldItems != null)
                DetachProcesses(e.OldItems.Cast<Process>());
        }

        private void AttachProcesses(IEnumerable processes)
        {
            var rooms = processes.Cast<Process>().
                Select(p => new { p, r = CreatePokerRoom(p) }).
                Where(c => c.r != null).
                Select(c => c.r);
            using (_rooms.GetLock())
            {
                // The query is deferred, so CreatePokerRoom runs here, inside the _rooms lock, and
                // only once per process.
                rooms = rooms.ToArray();
                foreach (var room in rooms)
                    AttachHandler(room);
            }
        }

        private void DetachProcesses(IEnumerable<Process> processes)
        {
            // A process with no room whose Process equals it is skipped.
            var rooms = processes.
                Select(p => new { p, r = _rooms.FirstOrDefault(rf => rf.Process == p) }).
                Where(c => c.r != null).
                Select(c => c.r);
            using (_rooms.GetLock())
            {
                // Materializing first matters on disable, where the source is _rooms itself;
                // removing rooms while lazily enumerating it would change the collection
                // mid-enumeration.
                rooms = rooms.ToArray();
                foreach (var room in rooms)
                    DetachHandler(room);
            }
        }

        private void AttachHandler(PokerRoom room)
        {
            _rooms.Add(room);
            // An access-denied room is still added to Rooms; the notice asks the user to restart
            // that instance.
            if (room is AccessDeniedPokerRoom) NoticeManager.AddNotice(String.Format("Garsalix is unable to access the {0} process.  Please close and restart your {0} instance.", ((AccessDeniedPokerRoom)room).Name));
        }

        private void DetachHandler(PokerRoom room)
        {
            _rooms.Remove(room);
            room.Close();
        }

        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                // Acting only on a real change keeps the handler from being subscribed twice when
                // true is set twice.
                if (_IsEnabled != value)
                {
                    _IsEnabled = value;
                    if (_IsEnabled)
                    {
                        // The snapshot and the subscription happen under the process list's lock,
                        // so list changes cannot slip in between them.
                        using (ProcessScanner.Processes.GetLock())
                        {
                            AttachProcesses(ProcessScanner.Processes);
                            ProcessScanner.Processes.CollectionChanged += ProcessList_Changed;
                        }
                    }
                    else
                    {
                        using (ProcessScanner.Processes.GetLock())
                        {
                            ProcessScanner.Processes.CollectionChanged -= ProcessList_Changed;
                            // Every current room is detached, whatever process it wraps.
                            DetachProcesses(_rooms.Select(r => r.Process));
                        }
                    }
                }
            }
        }

        public BlockingReadOnlyObservableCollection<PokerRoom> Rooms { get { return _roRooms; } }

        public PokerNetworkManager Manager { get; internal set; }
        [Import]
        public NHibernateDataProvider Provider { get; private set; }
        [Import]
        public NoticeManager NoticeManager { get; private set; }
        [Import]
        public LicenseManager LicenseManager { get; private set; }

        public abstract string Name { get; }

        private BlockingObservableCollection<PokerRoom> _rooms;
        private BlockingReadOnlyObservableCollection<PokerRoom> _roRooms;
        private bool _IsEnabled;
    }
}

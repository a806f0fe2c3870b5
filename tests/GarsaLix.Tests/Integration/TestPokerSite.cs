/*
 * TestPokerSite composes a PokerNetworkManager, a data provider and a TestNetwork in one MEF
 * container, then blocks until the scanner has turned the test's own process into a TestRoom.
 * Tables opened through it join that room, and TestTable lets tests raise the win event and reach
 * the protected profile lookup.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GarsaLix.DataAccessLayer;
using GarsaLix.DataTransfer;
using GarsaLix.Integration;

namespace GarsaLix.Tests.Integration
{
    // A poker network, room and table of no real client, joined to a PokerNetworkManager the way
    // the program's MEF composition joins the plug-ins.
    class TestNetwork : PokerNetwork
    {
        public int ClientId;
        public override string Name { get { return "Test"; } }
        protected override PokerRoom WrapProcess(Process process)
        {
            // Every other process gives null, and the discovery test shows that such a process
            // yields no room.
            return process.Id == ClientId ? new TestRoom(this, process) : null;
        }
    }

    class TestRoom : PokerRoom
    {
        public bool Closed;
        public TestRoom(PokerNetwork network, Process process) : base(network, process, "Test Lobby") { }
        protected override bool IsFirstTimeSeen { get; set; }
        protected override string GetAppDataDirectoryPath() { return null; }
        protected override PokerPrefs GetPokerPrefs() { return null; }
        protected override void OnClose() { Closed = true; }
        public void Open(PokerTable table) { PlayerTableList.Add(table); }
    }

    class TestTable : PokerTable
    {
        public TestTable(PokerRoom room, string name, string userName) : base(room, false, false, name, name, userName) { }
        public void Win() { OnUserWon(); }
        /// <summary>
        /// The manager caches what this returns, as the profile test checks.
        /// </summary>
        public PlayerProfile Profile(HandAggregate hand, Player player) { return GetOrCreatePlayerProfile(hand, player); }
    }

    sealed class TestPokerSite : IDisposable
    {
        public readonly PokerNetworkManager Manager = new PokerNetworkManager();
        public readonly TestNetwork Network = new TestNetwork();
        public readonly TestRoom Room;
        readonly CompositionContainer _container = new CompositionContainer();

        public TestPokerSite(NHibernateDataProvider provider)
        {
            // The network wraps this test's own process, once the process scanner has seen it.
            Network.ClientId = Process.GetCurrentProcess().Id;
            var batch = new CompositionBatch();
            batch.AddPart(Manager);
            // The provider may be null, as in the win-sound test, which needs no database.
            batch.AddExportedValue(provider);
            batch.AddExportedValue<PokerNetwork>(Network);
            _container.Compose(batch);
            // Up to 150 waits of 100 ms, about 15 seconds; Single then throws if no room, or more
            // than one, has appeared.
            for (int i = 0; i < 150 && Network.Rooms.Count == 0; i++)
                Thread.Sleep(100);
            Room = (TestRoom)Network.Rooms.Single();
        }

        public TestTable OpenTable(string name, string userName)
        {
            var table = new TestTable(Room, name, userName);
            Room.Open(table);
            return table;
        }

        public void Dispose()
        {
            // Stops the network's process watching before the container that composed it is
            // disposed.
            Network.IsEnabled = false;
            _container.Dispose();
        }
    }
}

using System;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GarsaLix.DataAccessLayer;
using GarsaLix.Integration;
using GarsaLix.Integration.FullTilt;
using Xunit;

namespace GarsaLix.Tests.FullTilt
{
    // The plug-in's objects as the application composes them, without the application (WPF):
    // a network whose manager holds the real database, a room over this process (no client
    // windows here, so its window scan is off), and a temp folder "<tmp>/<guid>/<user>" for the
    // client's files. Names and ids are made unique because all tests share HH.db3.
    internal sealed class FullTiltFixture : IDisposable
    {
        private static readonly Random Rng = new Random();
        public static readonly NHibernateDataProvider Provider = CreateProvider();

        public readonly FullTiltNetwork Network;
        public readonly FullTiltPokerRoom Room;
        public readonly string User = "u" + NewId();
        public readonly string Folder;

        public FullTiltFixture()
        {
            var manager = new PokerNetworkManager();
            var container = new CompositionContainer();
            container.ComposeExportedValue(Provider);
            container.SatisfyImportsOnce(manager);
            Network = new FullTiltNetwork();
            typeof(PokerNetwork).GetProperty("Manager").SetValue(Network, manager, null);

            Room = new FullTiltPokerNetRoom(Network, Process.GetCurrentProcess());
            Room.IsScanEnabled = false;

            Folder = Path.Combine(Path.GetTempPath(), "ft" + Guid.NewGuid().ToString("N"), User);
            Directory.CreateDirectory(Folder);
        }

        private static NHibernateDataProvider CreateProvider()
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                                     + @"\GarsaLix\GarsaLix Calculator\");
            return new NHibernateDataProvider();
        }

        public static long NewId()
        {
            lock (Rng) return Rng.Next() * 1000L + Rng.Next(1000);
        }

        // A table over a TestAutoRead: the first line is the window title, the others dealer chat.
        public FullTiltPokerTable CreateTable(string title, params string[] chat)
        {
            string file = Path.Combine(Path.GetDirectoryName(Folder), Guid.NewGuid().ToString("N") + ".chat");
            File.WriteAllLines(file, new[] { title }.Concat(chat));
            FullTiltPokerTable table;
            Assert.True(FullTiltPokerTable.TryCreate(Room, new TestAutoRead(new IntPtr(1), file, TimeSpan.Zero), out table));
            return table;
        }

        public static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++) Thread.Sleep(100);
            Assert.True(condition());
        }

        public void Dispose()
        {
            Room.Dispose();
            try { Directory.Delete(Path.GetDirectoryName(Folder), true); } catch (IOException) { }
        }
    }
}

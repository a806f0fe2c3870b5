using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using GarsaLix.DataAccessLayer;
using GarsaLix.Integration;
using GarsaLix.Integration.FullTilt;
using GarsaLix.Tests.Calculator;
using Xunit;

namespace GarsaLix.Tests.FullTilt
{
    // The plug-in's objects as the application composes them, without the application (WPF):
    // a network joined to its manager and the real database, a room over this process, and a
    // temp folder "<tmp>/<guid>/<user>" for the client's files. Names and ids are made unique
    // because all tests share HH.db3.
    internal sealed class FullTiltFixture : IDisposable
    {
        private static readonly Random Rng = new Random();
        public static readonly NHibernateDataProvider Provider = CalculatorTestEnvironment.CreateProvider();

        public readonly FullTiltNetwork Network;
        public readonly FullTiltPokerRoom Room;
        public readonly string User = "u" + NewId();
        public readonly string Folder;
        private readonly CompositionContainer _container = new CompositionContainer();

        public FullTiltFixture()
        {
            Network = new FullTiltNetwork();
            var batch = new CompositionBatch();
            batch.AddPart(new PokerNetworkManager());
            batch.AddExportedValue(Provider);
            batch.AddExportedValue<PokerNetwork>(Network);
            _container.Compose(batch);

            // The room as the network makes it for a running client, but without its constructor:
            // under Mono every process counts as protected (no OpenProcess), and the constructor's
            // notice then needs the application's NoticeManager (WPF). Its tables and prefs read
            // only the network and the process.
            Room = (FullTiltPokerRoom)FormatterServices.GetUninitializedObject(typeof(FullTiltPokerNetRoom));
            typeof(PokerRoom).GetField("_network", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Room, Network);
            typeof(PokerRoom).GetField("_process", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Room, Process.GetCurrentProcess());

            Folder = Path.Combine(Path.GetTempPath(), "ft" + Guid.NewGuid().ToString("N"), User);
            Directory.CreateDirectory(Folder);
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
            Network.IsEnabled = false;
            _container.Dispose();
            try { Directory.Delete(Path.GetDirectoryName(Folder), true); } catch (IOException) { }
        }
    }
}

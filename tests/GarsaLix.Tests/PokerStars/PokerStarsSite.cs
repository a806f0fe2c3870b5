using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using GarsaLix.DataAccessLayer;
using GarsaLix.Integration;
using GarsaLix.Integration.PokerStars;
using GarsaLix.Tests.Calculator;

namespace GarsaLix.Tests.PokerStars
{
    // The PokerStars plug-in joined to a PokerNetworkManager and the program's per-user HH.db3 the
    // way the program's MEF composition joins it, with a room over this test's process and a temp
    // folder for the client's files.
    sealed class PokerStarsSite : IDisposable
    {
        static readonly Random Rng = new Random();
        public static readonly NHibernateDataProvider Provider = CalculatorTestEnvironment.CreateProvider();

        public readonly PokerNetworkManager Manager = new PokerNetworkManager();
        public readonly PokerStarsNetwork Network = new PokerStarsNetwork();
        public readonly PokerStarsRoom Room;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "ps" + NewId());
        readonly CompositionContainer _container = new CompositionContainer();


        public static long NewId()
        {
            lock (Rng) return Rng.Next() * 1000L + Rng.Next(1000);
        }

        public PokerStarsSite()
        {
            Directory.CreateDirectory(Folder);
            var batch = new CompositionBatch();
            batch.AddPart(Manager);
            batch.AddExportedValue(Provider);
            batch.AddExportedValue<PokerNetwork>(Network);
            _container.Compose(batch);

            // The room's own constructor takes the client's log path from the process's image
            // file, which only Windows gives (GetFilename is null here), so only the PokerRoom
            // part of it is run.
            Room = (PokerStarsRoom)FormatterServices.GetUninitializedObject(typeof(PokerStarsRoom));
            typeof(PokerRoom).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null,
                    new[] { typeof(PokerNetwork), typeof(Process), typeof(string) }, null)
                .Invoke(Room, new object[] { Network, Process.GetCurrentProcess(), "PokerStars Lobby" });
        }

        // In one write, so that the folder's watcher never reads a file half written.
        public string Write(string name, params string[] lines)
        {
            string path = Path.Combine(Folder, name);
            File.WriteAllBytes(path, Encoding.UTF8.GetBytes(String.Join(Environment.NewLine, lines) + Environment.NewLine));
            return path;
        }

        // A table as the room opens one for a window, through the table's own seam for any
        // AutoRead (private: the room's scan passes a window handle), listed in the room's tables.
        public PokerStarsPokerTable OpenTable(AutoRead reader, string logFile)
        {
            var args = new object[] { Room, reader, logFile, true, null };
            bool created = (bool)typeof(PokerStarsPokerTable).GetMethod("TryCreate", BindingFlags.NonPublic | BindingFlags.Static,
                    null, new[] { typeof(PokerStarsRoom), typeof(AutoRead), typeof(string), typeof(bool), typeof(PokerStarsPokerTable).MakeByRefType() }, null)
                .Invoke(null, args);
            if (!created)
                throw new InvalidOperationException("TryCreate refused " + reader.GetTitle());
            var table = (PokerStarsPokerTable)args[4];
            ((PokerTableCollection)typeof(PokerRoom).GetProperty("PlayerTableList", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(Room, null)).Add(table);
            return table;
        }

        // A table whose window shows only its title.
        public PokerStarsPokerTable OpenTable(string title)
        {
            return OpenTable(new TestAutoRead(new IntPtr(1), Write("title" + NewId() + ".chat", title), TimeSpan.Zero),
                Path.Combine(Folder, "PokerStars.log.0"));
        }

        public void Dispose()
        {
            foreach (PokerTable t in Room.Tables.ToArray())
                t.Dispose();
            Network.IsEnabled = false;
            _container.Dispose();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}

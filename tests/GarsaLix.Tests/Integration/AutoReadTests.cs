/*
 * Replays a chat file through a TestAutoRead, a two-entry BacklogAutoRead over it and an
 * AutoReadDealer on top. It checks the order of what comes out and what the backlog keeps, and
 * that disposing the dealer disposes the backlog under it.
 */
using System;
using System.IO;
using System.Linq;
using GarsaLix.Integration;
using Xunit;

namespace GarsaLix.Tests.Integration
{
    public class AutoReadTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own temp file, which
        /// Dispose deletes.
        /// </summary>
        readonly string _file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void ReplayedChatReachesTheDealerInOrderAndEndsWithErr()
        {
            File.WriteAllLines(_file, new[] {
                "Table 'Alpha' - Logged In as bob",
                "Dealer: Hand #1",
                "Dealer: bob posts small blind 1",
                "Dealer: amy posts big blind 2" });
            var source = new TestAutoRead(new IntPtr(1), _file, TimeSpan.Zero);
            // Capacity 2: of the three dealer lines and the end marker, only the last two remain.
            var backlog = new BacklogAutoRead(source, 2);
            var dealer = new AutoReadDealer(backlog);

            Assert.Equal("Table 'Alpha' - Logged In as bob", dealer.Title);
            Assert.Equal(new[] { "Dealer: Hand #1", "Dealer: bob posts small blind 1", "Dealer: amy posts big blind 2" },
                dealer.GetMessages().ToArray());
            // The backlog keeps the newest messages only, the end marker among them.
            Assert.Equal(new[] { "Dealer: amy posts big blind 2", "err" },
                backlog.GetBacklog().Select(m => m.Value).ToArray());

            dealer.Dispose();
            Assert.Throws<ObjectDisposedException>(() => backlog.GetDealerMessage());
        }
    }
}

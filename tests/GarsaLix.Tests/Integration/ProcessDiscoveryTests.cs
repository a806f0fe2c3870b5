/*
 * Starts a real child process with the sleep command and checks, by polling, that ProcessScanner
 * lists it and that a TestNetwork aimed at its id wraps it in one TestRoom. After the process is
 * killed, the room must be removed and closed, and the scanner must drop the process.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GarsaLix.Integration;
using Xunit;

namespace GarsaLix.Tests.Integration
{
    public class ProcessDiscoveryTests
    {
        static bool WaitFor(Func<bool> condition)
        {
            // The scanner looks every 5 seconds.
            for (int i = 0; i < 150 && !condition(); i++)
                Thread.Sleep(100);
            // 150 tries of 100 ms give about 15 seconds, three scanner periods; the last check is
            // returned, so a condition met at the very end still passes.
            return condition();
        }

        [Fact]
        public void ANetworkWrapsAClientWhenItStartsAndDropsItWhenItEnds()
        {
            var client = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });
            var network = new TestNetwork { ClientId = client.Id };
            network.IsEnabled = true;
            try
            {
                Assert.True(WaitFor(() => ProcessScanner.Processes.Any(p => p.Id == client.Id)));
                Assert.True(WaitFor(() => network.Rooms.Count == 1));
                var room = (TestRoom)network.Rooms.Single();
                Assert.Equal(client.Id, room.Process.Id);

                client.Kill();
                Assert.True(WaitFor(() => network.Rooms.Count == 0));
                Assert.True(room.Closed);
                Assert.DoesNotContain(ProcessScanner.Processes.ToArray(), p => p.Id == client.Id);
            }
            finally
            {
                network.IsEnabled = false;
                if (!client.HasExited)
                    client.Kill();
            }
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using GarsaLix.Integration;
using GarsaLix.Integration.FullTilt;
using Xunit;

namespace GarsaLix.Tests.FullTilt
{
    // Finding the clients: the network wraps the two clients' processes into rooms, and the
    // rooms read the user and the tables from window titles.
    public class ProcessAndTitleTests
    {
        private class Network : FullTiltNetwork
        {
            public PokerRoom Wrap(Process process) { return WrapProcess(process); }
        }

        // A harmless process started under the given name.
        private static Process Start(string dir, string name)
        {
            string exe = Path.Combine(dir, name);
            File.Copy("/bin/sleep", exe);
            return Process.Start(exe, "30");
        }

        [Fact]
        public void WrapProcess_MakesRoomsOfTheTwoClientsOnly()
        {
            using (var f = new FullTiltFixture())
            {
                var network = new Network();
                string dir = Path.GetDirectoryName(f.Folder);
                foreach (var c in new[] { Tuple.Create("FullTiltPoker", typeof(FullTiltPokerComRoom)),
                                          Tuple.Create("FullTiltPoker.NET", typeof(FullTiltPokerNetRoom)),
                                          Tuple.Create("PokerClient", (Type)null) })
                {
                    Process process = Start(dir, c.Item1);
                    try
                    {
                        var room = network.Wrap(process) as FullTiltPokerRoom;
                        Assert.Equal(c.Item2, room == null ? null : room.GetType());
                        if (room != null)
                        {
                            room.IsScanEnabled = false;
                            room.Dispose();
                        }
                    }
                    finally
                    {
                        process.Kill();
                    }
                }
            }
        }

        [Fact]
        public void LobbyTitle_GivesTheLoggedInUser()
        {
            string user;
            Assert.True(FullTiltDealer.IsLobbyTitle("Full Tilt Poker - Logged In As alice"));
            Assert.True(FullTiltDealer.IsLobbyTitle("Full Tilt Poker.Net - Logged In As alice"));
            Assert.False(FullTiltDealer.IsLobbyTitle("Tilt Town - $0.25/$0.50 - No Limit Hold'em - Logged In As alice"));
            Assert.True(FullTiltDealer.TryParseLoggedInAs("Full Tilt Poker - Logged In As alice b", out user));
            Assert.Equal("alice b", user);
            Assert.False(FullTiltDealer.TryParseLoggedInAs("Full Tilt Poker", out user));
        }

        [Fact]
        public void TableTitles_TellTournamentAndRealMoney_AndMatchTheirHandHistoryFiles()
        {
            const string ring = "Tilt Town - $0.25/$0.50 - No Limit Hold'em - Logged In As alice";
            const string tourney = "$10 + $1 Sit & Go (123456789), Table 1 - 15/30 - No Limit Hold'em - Logged In As alice";
            const string play = "Play Town (6 max) - 10/20 - No Limit Hold'em - Logged In As alice";

            Assert.True(FullTiltDealer.IsTableTitle(ring));
            Assert.True(FullTiltDealer.IsRealMoney(ring));
            Assert.False(FullTiltDealer.IsTourney(ring));
            Assert.True(FullTiltDealer.IsTourney(tourney));
            Assert.False(FullTiltDealer.IsRealMoney(play));

            Assert.Equal("R:Tilt Town", FullTiltDealer.NormalizeTableName(ring));
            Assert.Equal(FullTiltDealer.NormalizeTableName(ring), FullTiltHistory.NormalizeFilename("FT20100102 Tilt Town - $0.25-$0.50 - No Limit Hold'em"));
            Assert.Equal("T:123456789", FullTiltDealer.NormalizeTableName(tourney));
            Assert.Equal(FullTiltDealer.NormalizeTableName(tourney), FullTiltHistory.NormalizeFilename("FT20100102 $10 + $1 Sit & Go (123456789), Table 1 - No Limit Hold'em"));
            Assert.Equal(FullTiltDealer.NormalizeTableName(play), FullTiltHistory.NormalizeFilename("FT20100102 Play Town (6 max) - 10-20 - No Limit Hold'em"));
        }
    }
}

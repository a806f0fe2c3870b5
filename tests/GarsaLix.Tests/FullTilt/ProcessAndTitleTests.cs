using GarsaLix.Integration.FullTilt;
using GarsaLix.Integration.FullTilt.Properties;
using Xunit;

namespace GarsaLix.Tests.FullTilt
{
    // Finding the clients: the network knows the two clients by process name, and the rooms
    // read the user and the tables from window titles.
    public class ProcessAndTitleTests
    {
        // WrapProcess compares process names with these resources and swallows a missing one,
        // which shows only as no Full Tilt room ever. The rooms themselves can't be built under
        // Mono (every process counts as protected there, and that notice needs WPF).
        [Fact]
        public void ClientProcessNamesAndNotices_AreEmbeddedResources()
        {
            Assert.Equal("FullTiltPoker", Resources.FullTiltComProcessName);
            Assert.Equal("FullTiltPoker.NET", Resources.FullTiltNetProcessName);
            Assert.NotEmpty(Resources.ftphighpriv);
            Assert.NotEmpty(Resources.HandHistoryUnauthorizedAccessMessage);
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

/*
 * Checks the static parsing done on the client's window titles and hand-history filenames: the
 * user name after "Logged In As", whether a table is real money or a tournament, and the key a
 * title reduces to. A table's title and its history filename must reduce to the same key, so a
 * table can be matched with its file. It also checks the embedded process-name resource.
 */
using GarsaLix.Integration.PokerStars;
using Xunit;

namespace GarsaLix.Tests.PokerStars
{
    public class PokerStarsDealerTests
    {
        [Fact]
        public void WindowTitlesGiveTheUserTheKindOfGameAndTheKeyOfTheHandHistoryFile()
        {
            string userName;
            Assert.True(PokerStarsDealer.TryParseLoggedInAs("PokerStars Lobby - Logged In As John Smith", out userName));
            Assert.Equal("John Smith", userName);
            // A title without the "Logged In As" part gives false.
            Assert.False(PokerStarsDealer.TryParseLoggedInAs("PokerStars Lobby", out userName));

            // For a ring game the key is "R:" plus the table name. The filename writes the stakes
            // with a hyphen and moves the currency, yet it must still give the same key.
            string ring = "Alpha II - $0.01/$0.02 USD - No Limit Hold'em - Logged In As hero";
            Assert.True(PokerStarsDealer.IsRealMoney(ring));
            Assert.False(PokerStarsDealer.IsTourney(ring));
            Assert.Equal("R:Alpha II", PokerStarsDealer.NormalizeTableName(ring));
            Assert.Equal("R:Alpha II", PokerStarsHistory.NormalizeFilename("HH20091011 Alpha II - $0.01-$0.02 - USD No Limit Hold'em"));

            // For a tournament the key is "T:" plus the tournament number, whatever the table
            // number. In the filename, the "T" before the number gives the same key.
            string tourney = "$1.10 NL Hold'em [9 max] - Blinds 10/20 - Tournament 164186366 Table 1 - Logged In As hero";
            Assert.True(PokerStarsDealer.IsTourney(tourney));
            Assert.Equal("T:164186366", PokerStarsDealer.NormalizeTableName(tourney));
            Assert.Equal("T:164186366", PokerStarsHistory.NormalizeFilename("HH20091011 T164186366 No Limit Hold'em $1 + $0.10"));

            // A play-money title is not real money.
            Assert.False(PokerStarsDealer.IsRealMoney("Beta - 10/20 Play Money - No Limit Hold'em - Logged In As hero"));
        }

        // WrapProcess knows the client by this name and swallows a missing resource, which would
        // show only as no PokerStars room ever (the process side itself is Win32).
        [Fact]
        public void TheClientsProcessNameIsAnEmbeddedResource()
        {
            Assert.Equal("PokerStars", GarsaLix.Integration.PokerStars.Properties.Resources.ps);
        }
    }
}

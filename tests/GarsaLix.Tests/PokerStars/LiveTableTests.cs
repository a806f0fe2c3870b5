using System;
using System.IO;
using System.Threading;
using GarsaLix.Integration;
using Xunit;

namespace GarsaLix.Tests.PokerStars
{
    // Dealer chat replayed from a file through the table's AutoRead, with the hole cards in the
    // client's log.
    public class LiveTableTests : IDisposable
    {
        readonly PokerStarsSite _site = new PokerStarsSite();

        public void Dispose()
        {
            _site.Dispose();
        }

        [Fact]
        public void DealerChatAndTheLogFillTheCalculator()
        {
            // The log the client writes (CRLF lines): the hand, then its hole cards.
            string log = Path.Combine(_site.Folder, "PokerStars.log.0");
            File.WriteAllText(log, "Game #41\r\n::: 3c\r\n::: 4c\r\nGame #42\r\n::: 14h\r\n::: 13d\r\nGame #43\r\n");
            string chat = _site.Write("table.chat",
                "Alpha - 10/20 Play Money - No Limit Hold'em - Logged In As hero",
                "42",
                "Dealer: bob posts small blind 10",
                "Dealer: hero posts big blind 20",
                "Dealer: Dealing Hole Cards",
                "Dealer: carl folds",
                "Dealer: dave raises 40 to 60",
                "Dealer: bob calls 50",
                "Dealer: hero calls 40",
                "Dealer: Dealing Flop: [2c 7d Js]",
                "Dealer: dave bets 100",
                "Dealer: bob folds",
                "Dealer: hero calls 100",
                "Dealer: Dealing Turn: [Qh]",
                "Dealer: dave bets 200");
            var table = _site.OpenTable(new TestAutoRead(new IntPtr(1), chat, TimeSpan.Zero), log);
            var calculator = table.Calculator;

            table.IsParseEnabled = true;
            for (int i = 0; i < 200 && calculator.ToCall != 200m; i++)
                Thread.Sleep(100);

            Assert.Equal(200m, calculator.ToCall);
            Assert.Equal(new[] { "ah", "kd", "2c", "7d", "js", "qh" }, new[] {
                calculator.Dealt.PocketCard1.Id, calculator.Dealt.PocketCard2.Id,
                calculator.Dealt.CommunityCard1.Id, calculator.Dealt.CommunityCard2.Id,
                calculator.Dealt.CommunityCard3.Id, calculator.Dealt.TurnCard.Id });
            Assert.Equal(1, calculator.Folds.PocketFolds);
            Assert.Equal(1, calculator.Folds.FlopFolds);
            Assert.Equal(0, calculator.Folds.TurnFolds);
            // Everyone seen in the hand but the user, counted on the flop.
            Assert.Equal(3, calculator.NumberOfOpponents);
            // 60 from each of three players preflop, 100 from two on the flop, 200 on the turn.
            Assert.Equal(580m, calculator.PotSize);
            Assert.False(calculator.BBNoOptionFold);
        }
    }
}

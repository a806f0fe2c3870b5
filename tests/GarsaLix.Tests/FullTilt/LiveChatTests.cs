using GarsaLix.Integration.FullTilt;
using Xunit;

namespace GarsaLix.Tests.FullTilt
{
    // Live reading: the table polls its chat reader (here a TestAutoRead replaying dealer lines)
    // and puts what the dealer says into its calculator.
    public class LiveChatTests
    {
        [Fact]
        public void DealerChat_PutsHoleCardsBoardFoldsPotAndOpponentsIntoTheCalculator()
        {
            using (var f = new FullTiltFixture())
            {
                FullTiltPokerTable table = f.CreateTable("Tilt Town - 10/20 - No Limit Hold'em - Logged In As hero",
                    "Dealer: Hand #12345",
                    "Dealer: bob posts the small blind of 10",
                    "Dealer: carol posts the big blind of 20",
                    "Dealer: You have been dealt [Ah Kd]",
                    "Dealer: dave folds",
                    "Dealer: hero calls 20",
                    "Dealer: erin calls 20",
                    "Dealer: bob folds",
                    "Dealer: carol checks",
                    "Dealer: The flop is [2c 7d Js]",
                    "Dealer: carol checks",
                    "Dealer: hero bets 80",
                    "Dealer: erin folds",
                    "Dealer: carol calls 80",
                    "Dealer: The turn is [9h]",
                    "Dealer: carol checks",
                    "Dealer: hero folds",
                    "Dealer: The river is [Kc]");
                using (table)
                {
                    table.IsParseEnabled = true;
                    FullTiltFixture.WaitFor(() => table.Calculator.Dealt.RiverCard != null);

                    var calc = table.Calculator;
                    var dealt = calc.Dealt;
                    Assert.Equal(new[] { "ah", "kd", "2c", "7d", "js", "9h", "kc" }, new[] {
                        dealt.PocketCard1.Id, dealt.PocketCard2.Id, dealt.CommunityCard1.Id, dealt.CommunityCard2.Id,
                        dealt.CommunityCard3.Id, dealt.TurnCard.Id, dealt.RiverCard.Id });
                    // Everyone seen in the hand but the user, counted at the flop; the user's own
                    // fold (on the turn) is not counted.
                    Assert.Equal(4, calc.NumberOfOpponents);
                    Assert.Equal(2, calc.Folds.PocketFolds);
                    Assert.Equal(1, calc.Folds.FlopFolds);
                    Assert.Equal(0, calc.Folds.TurnFolds);
                    // The big blind only posted: it had no option to fold.
                    Assert.True(calc.BBNoOptionFold);
                    Assert.Equal(230m, calc.PotSize);
                    Assert.Null(calc.ToCall);
                }
            }
        }
    }
}

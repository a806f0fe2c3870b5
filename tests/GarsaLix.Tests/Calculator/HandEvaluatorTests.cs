/*
 * Checks the hand evaluator and the pocket-rank tables from outside. Card texts are parsed to
 * masks, valued with Hand.Evaluate and compared, while PokerSimulation.IsLoss and GetPocketRank
 * are checked against hands whose outcome can be worked out by hand. The tests share no state.
 */
using System.Globalization;
using System.Linq;
using GarsaLix.HoldemHand;
using GarsaLix.Simulation;
using Xunit;

namespace GarsaLix.Tests.Calculator
{
    public class HandEvaluatorTests
    {
        /// <summary>
        /// Gives the value of a seven-card text; these tests take a larger value as a stronger
        /// hand.
        /// </summary>
        private static uint Value(string cards)
        {
            return Hand.Evaluate(Hand.ParseHand(cards), 7);
        }

        [Fact]
        public void Evaluate_OrdersHandTypesAndKickers()
        {
            // Listed weakest first, with neighbours often differing by a single tie-break. The
            // wheel A-2-3-4-5 must rank below 2 to 6. Three threes and two twos must beat three
            // twos and two kings. With three pairs, KK-QQ-55-4 plays a 5 kicker, so it loses to
            // KK-QQ-33-6, which plays a 6.
            var ascending = new[]
            {
                new { Cards = "Kc Qd 9h 7s 5c 3d 2h", Type = Hand.HandTypes.HIGH_CARD },
                new { Cards = "Ac Qd 9h 7s 5c 3d 2h", Type = Hand.HandTypes.HIGH_CARD },
                new { Cards = "2c 2d 9h 7s 5c Kd Qh", Type = Hand.HandTypes.PAIR },
                new { Cards = "2c 2d Ah 7s 5c Kd Qh", Type = Hand.HandTypes.PAIR },
                new { Cards = "3c 3d 9h 7s 5c Kd Qh", Type = Hand.HandTypes.PAIR },
                new { Cards = "3c 3d 2h 2s 5c Kd Qh", Type = Hand.HandTypes.TWO_PAIR },
                new { Cards = "3c 3d 2h 2s 5c Ad Qh", Type = Hand.HandTypes.TWO_PAIR },
                new { Cards = "Kc Kd Qh Qs 5c 5d 4h", Type = Hand.HandTypes.TWO_PAIR },
                new { Cards = "Kc Kd Qh Qs 3c 3d 6h", Type = Hand.HandTypes.TWO_PAIR },
                new { Cards = "4c 4d 4h Ks Qc 9d 2h", Type = Hand.HandTypes.THREE_OF_KIND },
                new { Cards = "Ac 2d 3h 4s 5c 9d Kh", Type = Hand.HandTypes.STRAIGHT },
                new { Cards = "2c 3d 4h 5s 6c Kd Kh", Type = Hand.HandTypes.STRAIGHT },
                new { Cards = "Tc Jd Qh Ks Ac 2d 3h", Type = Hand.HandTypes.STRAIGHT },
                new { Cards = "2h 4h 6h 8h Th Kd Ks", Type = Hand.HandTypes.FLUSH },
                new { Cards = "2h 4h 6h 8h Jh 3d 3s", Type = Hand.HandTypes.FLUSH },
                new { Cards = "2c 2d 2h 3s 3c Kd Ah", Type = Hand.HandTypes.FULL_HOUSE },
                new { Cards = "2c 2d 2h Ks Kc Qd Qh", Type = Hand.HandTypes.FULL_HOUSE },
                new { Cards = "3c 3d 3h 2s 2c 4d 5h", Type = Hand.HandTypes.FULL_HOUSE },
                new { Cards = "Kc Kd Kh 2s 2c 2d 9h", Type = Hand.HandTypes.FULL_HOUSE },
                new { Cards = "2c 2d 2h 2s Kc Qd Jh", Type = Hand.HandTypes.FOUR_OF_KIND },
                new { Cards = "2c 2d 2h 2s Ac Qd Jh", Type = Hand.HandTypes.FOUR_OF_KIND },
                new { Cards = "Ah 2h 3h 4h 5h Kd Kc", Type = Hand.HandTypes.STRAIGHT_FLUSH },
                new { Cards = "Th Jh Qh Kh Ah 9h 2c", Type = Hand.HandTypes.STRAIGHT_FLUSH },
            };
            // Each hand is checked for its type, then only against the hand before it; because
            // every step is strict, the whole list must rise in value.
            for (int i = 0; i < ascending.Length; i++)
            {
                Assert.Equal(ascending[i].Type, Hand.EvaluateType(Hand.ParseHand(ascending[i].Cards)));
                if (i > 0)
                    Assert.True(Value(ascending[i - 1].Cards) < Value(ascending[i].Cards), ascending[i - 1].Cards + " < " + ascending[i].Cards);
            }
        }

        [Fact]
        public void Evaluate_EqualBestFivesTie()
        {
            // Suits alone differ.
            Assert.Equal(Value("As Kd 9h 7c 5s 3d 2c"), Value("Ad Ks 9c 7h 5d 3s 2h"));
            // Cards beyond the best five do not count.
            Assert.Equal(Value("Ac Ad Kh Qs Jc 3d 2h"), Value("Ac Ad Kh Qs Jc 4d 2h"));
            // Both texts hold six hearts and share the best five A-K-9-7-5 of hearts, so the sixth
            // heart and the off-suit card make no difference.
            Assert.Equal(Value("Ah Kh 9h 7h 5h 3h 2c"), Value("Ah Kh 9h 7h 5h 2h 3c"));
            // The board plays for both.
            Assert.Equal(Value("2c 3d As Ks Qs Js Ts"), Value("4c 5d As Ks Qs Js Ts"));

            // A tie is no loss; a stronger opponent is.
            var board = Hand.ParseHand("As Ks Qs Js Ts");
            var mine = Hand.Evaluate(Hand.ParseHand("2c 3d") | board, 7);
            // The royal flush on the board is everyone's best five, so both opponents only tie and
            // IsLoss must be false.
            Assert.False(PokerSimulation.IsLoss(board, mine, new[] { Hand.ParseHand("4c 5d"), Hand.ParseHand("6c 7d") }, 1));
            var pairBoard = Hand.ParseHand("As Kd 9h 7c 5s");
            var pair = Hand.Evaluate(Hand.ParseHand("2c 2d") | pairBoard, 7);
            // Only Ac 4h beats the pair of twos, by pairing the board's ace, while 3c 4d keeps
            // ace-high; the expected result turns from false to true as the last argument goes
            // from 0 to 1.
            var opponents = new[] { Hand.ParseHand("3c 4d"), Hand.ParseHand("Ac 4h") };
            Assert.False(PokerSimulation.IsLoss(pairBoard, pair, opponents, 0));
            Assert.True(PokerSimulation.IsLoss(pairBoard, pair, opponents, 1));
        }

        [Fact]
        public void CardTexts_MasksAndDeckLookups_Agree()
        {
            // Parsing ignores case and spaces, and a two-card mask has exactly two bits set.
            Assert.Equal(Hand.ParseHand("As Kd"), Hand.ParseHand("askd"));
            Assert.Equal(2, Hand.BitCount(Hand.ParseHand("As Kd")));
            var deck = new DeckCardCollection();
            Assert.Equal(52, deck.Count());
            foreach (var deckCard in deck)
            {
                var card = deckCard.Card;
                // Each of the 52 cards must be found as the very same object by its mask text and
                // by its upper-case id.
                Assert.Same(deckCard, deck[Hand.MaskToString(card.Mask)]);
                Assert.Same(deckCard, deck[card.Id.ToUpperInvariant()]);
            }
            // The "l" format gives the long name, and the "td" lookup shows that the indexer also
            // takes lower case.
            Assert.Equal("Ace of Spades", deck["As"].Card.ToString("l", CultureInfo.InvariantCulture));
            Assert.Equal("Ten of Diamonds", deck["td"].Card.ToString("l", CultureInfo.InvariantCulture));
        }

        [Fact]
        public void PocketRank_PlacesStartingHandsAmongThe169()
        {
            for (int opponents = 0; opponents < Hand.PocketGroup_opp.Length; opponents++)
            {
                // For each opponent count, the table must hold the ranks 1 to 169 once each, one
                // per starting-hand class.
                Assert.Equal(Enumerable.Range(1, 169), Hand.PocketGroup_opp[opponents].OrderBy(r => r));
                var aces = PokerSimulation.GetPocketRank(opponents, Hand.ParseHand("Ac Ad"));
                Assert.Equal(1, aces.Chances);
                Assert.Equal(169, aces.Possibilities);
                // Suited A-K must rank above off-suit A-K.
                Assert.True(PokerSimulation.GetPocketRank(opponents, Hand.ParseHand("Kh Ah")) > PokerSimulation.GetPocketRank(opponents, Hand.ParseHand("Kh Ad")));
            }
            // With no opponents, 7-2 off-suit must fall among the last ten places.
            Assert.InRange(PokerSimulation.GetPocketRank(0, Hand.ParseHand("7c 2d")).Chances, 160, 169);
        }
    }
}

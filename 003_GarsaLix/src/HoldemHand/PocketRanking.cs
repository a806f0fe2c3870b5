/*
 * Turns ten fixed orderings of the starting hands, one per opponent count, into arrays of ranks.
 * Build splits each ordering into hand names and turns each name into the same 0 to 168 index that
 * Hand.PocketIndex computes from two cards. At that index it stores the hand's place in the
 * ordering, counting from 1. Hand's static constructor calls Build once and keeps the result in
 * Hand.PocketGroup_opp, so a lookup is PocketGroup_opp[opponents - 1][PocketIndex(card1, card2)].
 */
using System;

namespace GarsaLix.HoldemHand
{
    /// <summary>
    /// The order of the 169 starting hands against 1 to 10 opponents, strongest first ("AKs" suited,
    /// "AKo" offsuit, "AA" a pair).
    /// </summary>
    /// <remarks>
    /// Made once with this project's own Hand.Evaluate: for every starting hand and opponent count,
    /// 100,000 deals of random opponent pockets and a random five-card board, all to the showdown;
    /// the hands are ordered by the share of deals they did not lose (ties count as not lost, as the
    /// calculator's equity does). Neighbours whose shares differ by less than about 0.3% may stand
    /// in either order.
    /// </remarks>
    internal static class PocketRanking
    {
        /// <summary>
        /// Entry n is the order against n + 1 opponents, and Build's outer index follows it, so the
        /// entries must stay in opponent order. Each entry joins pieces that end with a space,
        /// leaving single spaces between names and none at either end. A doubled space would give
        /// Split an empty token, which fails on its first character. A missing space would merge
        /// two names, and the second one would be lost.
        /// </summary>
        private static readonly string[] Orders =
        {
            // 1 opponent
            "AA KK QQ JJ TT 99 88 AKs AQs 77 AKo AJs ATs AQo AJo KQs KJs ATo A9s 66 A8s KTs A7s KQo " +
            "A9o KJo A5s QJs K9s A8o A6s A4s KTo 55 QTs A7o A3s K8s A5o QJo K7s A6o A2s K9o Q9s JTs A4o QTo " +
            "K6s K5s A3o Q8s K8o 44 J9s K4s K7o A2o Q9o JTo K3s K6o Q7s T9s J8s K5o Q6s K2s Q8o Q5s J9o K4o " +
            "33 Q4s J7s T8s Q7o K3o T9o Q3s J8o Q6o 98s K2o T7s J6s Q5o Q2s J5s J7o T8o J4s Q4o T6s 22 97s " +
            "J6o J3s 87s Q3o T7o 98o J2s 96s T5s J5o Q2o T4s 86s J4o T6o T3s 97o 95s 76s J3o 87o 85s 96o T2s " +
            "J2o 75s T5o 94s T4o 65s 86o 93s 84s 95o 92s 76o T3o 54s T2o 74s 85o 64s 83s 75o 94o 82s 65o 53s " +
            "73s 63s 84o 93o 92o 74o 54o 43s 64o 72s 52s 83o 62s 42s 82o 73o 53o 63o 32s 43o 72o 52o 62o 42o " +
            "32o",
            // 2 opponents
            "AA KK QQ JJ TT 99 AKs 88 AQs AKo AJs ATs KQs AQo 77 KJs AJo KTs A9s QJs KQo ATo A8s QTs " +
            "A7s KJo K9s 66 A6s A5s A9o JTs KTo A4s QJo A8o Q9s QTo K8s A3s K7s A7o K9o A2s JTo A5o J9s T9s " +
            "55 K6s Q8s A6o K5s A4o Q9o J8s K8o K4s A3o Q7s T8s K7o J9o K3s Q6s 98s T9o A2o J7s 44 Q8o Q5s " +
            "K6o K2s T7s J8o Q4s 97s K5o 87s J6s Q3s T8o Q7o K4o T6s J5s 98o Q2s Q6o 33 K3o 96s J4s J7o 86s " +
            "76s Q5o K2o J3s T7o T5s 97o Q4o 75s J2s 65s 87o T4s 95s 85s J6o Q3o 22 T6o T3s J5o 54s T2s 96o " +
            "64s Q2o 74s 94s 86o J4o 84s 76o 93s J3o T5o 53s 92s 95o 65o J2o 63s T4o 83s 85o 75o 73s 43s T3o " +
            "82s 54o 52s 64o T2o 74o 62s 72s 42s 84o 94o 93o 32s 53o 92o 63o 73o 83o 43o 82o 52o 62o 42o 72o " +
            "32o",
            // 3 opponents
            "AA KK QQ JJ TT AKs 99 AQs AJs AKo KQs ATs KJs AQo 88 KTs QJs AJo KQo A9s QTs A8s JTs ATo " +
            "KJo 77 K9s A7s QJo A5s KTo Q9s A6s A4s QTo J9s A9o T9s A3s K8s JTo 66 A8o K7s A2s Q8s K9o K6s " +
            "A7o T8s J8s K5s 98s Q9o A5o A6o 55 Q7s A4o K4s J9o T9o K8o Q6s K3s J7s T7s A3o 97s K7o Q8o K2s " +
            "87s Q5s K6o Q4s A2o J8o T8o 44 86s J6s 98o Q3s T6s 76s 96s K5o J5s Q7o Q2s K4o J4s 65s J3s 75s " +
            "T5s J7o T7o Q6o K3o 97o 85s 95s 87o 54s J2s T4s 33 Q5o K2o T3s 64s 74s Q4o 84s J6o T2s 76o T6o " +
            "86o 94s 53s 96o Q3o 93s J5o 22 43s 63s Q2o 92s J4o 73s 65o 75o J3o 83s T5o 85o 52s 95o 82s 54o " +
            "T4o 42s J2o 62s 64o 72s T3o 74o 32s T2o 84o 94o 53o 93o 63o 43o 92o 73o 83o 52o 82o 42o 62o 72o " +
            "32o",
            // 4 opponents
            "AA KK QQ JJ TT AKs AQs AJs KQs AKo 99 KJs ATs AQo QJs KTs AJo KQo QTs 88 A9s JTs KJo A8s " +
            "ATo K9s A7s QJo A5s Q9s KTo T9s A4s J9s A6s 77 QTo K8s A3s JTo A9o K7s Q8s A2s T8s J8s A8o 98s " +
            "K6s 66 K9o K5s A7o T9o Q7s J9o Q9o K4s A5o A6o J7s 87s Q6s K3s T7s A4o 97s 55 Q5s K8o K2s A3o " +
            "Q4s Q8o 76s J6s K7o T6s J8o 86s Q3s T8o A2o 96s J5s 98o K6o J4s Q2s 44 65s 75s K5o 85s 54s T5s " +
            "J3s 95s Q7o K4o T4s 87o T7o J2s Q6o J7o 64s 97o K3o T3s 33 74s Q5o 84s 94s T2s 53s K2o 76o Q4o " +
            "J6o 86o 93s 43s T6o 96o 63s 22 92s 73s J5o Q3o 83s 52s 65o J4o Q2o 75o 82s 42s 85o J3o 54o 95o " +
            "62s T5o 72s 32s 64o T4o J2o 74o T3o 84o 53o T2o 94o 93o 43o 63o 73o 92o 83o 52o 42o 82o 62o 72o " +
            "32o",
            // 5 opponents
            "AA KK QQ JJ AKs AQs TT KQs AJs AKo KJs ATs QJs AQo KTs 99 QTs JTs KQo AJo A9s A8s KJo K9s " +
            "ATo A7s QJo 88 A5s Q9s T9s J9s KTo A4s A6s QTo K8s A3s JTo 77 K7s Q8s A2s T8s A9o J8s 98s K6s " +
            "A8o K5s K9o Q7s K4s 87s T9o J7s 66 Q9o T7s A7o Q6s J9o 97s K3s A5o K2s Q5s A4o 76s A6o Q4s 55 " +
            "J6s T6s K8o 86s A3o 96s 65s Q3s J5s Q8o T8o J8o K7o A2o Q2s 98o 75s J4s 54s K6o T5s 85s 44 95s " +
            "J3s 64s T4s J2s K5o 33 K4o Q7o T3s 74s 97o 53s T7o 87o J7o T2s Q6o K3o 84s 94s 63s 22 43s Q5o " +
            "76o 93s K2o 86o 73s Q4o 52s 83s 92s 96o T6o J6o 82s 42s 65o Q3o J5o 62s 75o 54o 72s 32s J4o 85o " +
            "Q2o J3o 95o T4o T5o 64o J2o 53o 74o T3o 84o T2o 63o 43o 94o 93o 52o 92o 73o 83o 42o 82o 62o 72o " +
            "32o",
            // 6 opponents
            "AA KK QQ JJ AKs AQs KQs AJs TT AKo ATs KJs QJs KTs AQo QTs JTs KQo A9s 99 AJo A8s K9s KJo " +
            "A5s ATo A7s Q9s T9s 88 A4s QJo J9s A6s KTo A3s K8s JTo QTo A2s K7s T8s J8s Q8s 98s 77 K6s K5s " +
            "A9o K4s Q7s A8o 87s K9o T9o 66 T7s 97s J7s K3s Q6s Q9o J9o K2s 76s Q5s A7o A5o 86s Q4s 55 T6s " +
            "96s A4o 65s J6s A6o Q3s J5s A3o 75s K8o Q2s T8o 54s 85s 44 A2o Q8o J4s T5s J8o K7o J3s 98o 95s " +
            "64s T4s 33 J2s K6o 53s 74s T3s K5o 84s 22 T2s Q7o 97o 43s T7o 87o 63s 94s K4o J7o Q6o 93s 52s " +
            "76o 73s K3o Q5o 42s 92s 86o 83s K2o 96o 82s Q4o T6o 65o 62s 32s J6o 75o J5o 54o 72s Q3o 85o Q2o " +
            "64o J4o T5o 95o J3o 53o T4o 74o J2o T3o 84o 43o T2o 63o 94o 93o 52o 73o 83o 92o 42o 62o 82o 32o " +
            "72o",
            // 7 opponents
            "AA KK QQ AKs JJ AQs KQs AJs AKo KJs ATs TT KTs QJs QTs JTs AQo A9s KQo A8s AJo 99 K9s A5s " +
            "A7s KJo T9s Q9s J9s A4s QJo A6s ATo A3s K8s 88 KTo K7s QTo JTo T8s A2s J8s Q8s 98s K6s K5s 77 " +
            "K4s 87s A9o T7s 97s Q7s J7s K3s Q6s 66 K9o K2s Q5s T9o 65s 76s A8o 86s J9o Q9o Q4s T6s A5o 96s " +
            "A7o 55 J6s J5s 75s 54s A4o Q3s Q2s 85s A6o 44 J4s A3o 64s 33 J3s T8o T5s 95s 98o K8o J8o 53s " +
            "A2o K7o T4s Q8o T3s J2s 74s 22 43s T2s 84s 63s 87o K6o K5o 94s T7o 52s 73s 97o 93s K4o Q7o 42s " +
            "76o 92s J7o Q6o 83s K3o 82s 62s 86o 32s K2o 65o Q5o 75o T6o 96o 72s 54o Q4o J6o Q3o J5o 85o 64o " +
            "J4o Q2o 53o T5o J3o 95o 74o T4o J2o 43o T3o 84o 63o 94o T2o 52o 73o 93o 42o 92o 83o 62o 32o 82o " +
            "72o",
            // 8 opponents
            "AA KK QQ AKs AQs JJ KQs AJs KJs ATs AKo KTs QJs TT QTs JTs AQo A9s KQo A8s A5s 99 K9s T9s " +
            "A7s AJo A4s J9s Q9s A6s KJo A3s ATo A2s QJo K8s 88 KTo T8s JTo K7s QTo Q8s 98s J8s K6s K5s 77 " +
            "87s K4s 97s K3s T7s 66 J7s Q7s Q6s 76s A9o K2s 86s Q5s T9o K9o 96s 65s A8o T6s 55 Q4s J9o 54s " +
            "J6s 75s Q9o Q3s J5s A7o A5o Q2s 44 A4o 85s J4s 33 T5s 64s 53s 22 A6o A3o T8o 95s J3s J2s 74s " +
            "43s T4s K8o T3s A2o 98o J8o 84s Q8o 63s T2s 52s K7o 94s 87o 73s K6o 93s 97o 42s K5o T7o 83s 92s " +
            "76o J7o K4o Q7o 32s 62s 86o 82s K3o 54o 65o K2o Q6o 72s Q5o 75o 96o T6o Q4o J6o 64o Q3o 85o J5o " +
            "Q2o 53o J4o T5o 74o 95o 43o J3o T4o J2o T3o 63o T2o 84o 52o 94o 42o 73o 93o 92o 83o 62o 32o 82o " +
            "72o",
            // 9 opponents
            "AA KK QQ AKs AQs JJ KQs AJs ATs QJs KJs KTs AKo QTs JTs TT A9s AQo T9s A5s A8s KQo K9s 99 " +
            "J9s A7s A4s A3s A6s AJo Q9s KJo QJo A2s T8s K8s ATo 88 J8s 98s K7s JTo Q8s KTo 77 K6s QTo K5s " +
            "87s 97s K4s T7s J7s 66 76s K3s Q7s Q6s K2s Q5s 86s 65s 96s T9o 55 A9o 54s Q4s T6s 75s J6s 44 " +
            "J5s J9o Q3s 64s 33 K9o 85s A8o 22 Q9o J4s A5o Q2s 53s A7o J2s T5s 74s 95s A4o J3s A6o T8o T4s " +
            "43s A3o 98o T3s K8o T2s 63s 52s J8o 84s 94s Q8o A2o 73s K7o 93s 42s K6o 87o 92s 97o T7o 76o 83s " +
            "K5o 62s 32s 82s 65o J7o 86o K4o 54o 72s Q7o 75o K3o Q6o 96o Q5o K2o T6o Q4o 85o 64o 53o J6o J5o " +
            "Q3o T5o Q2o 74o J4o 95o 43o T4o J3o J2o 63o T3o 52o 84o T2o 42o 94o 73o 93o 83o 92o 62o 32o 82o " +
            "72o",
            // 10 opponents
            "AA KK QQ AKs AQs KQs JJ AJs KJs ATs QJs KTs JTs QTs AKo TT A9s T9s K9s AQo J9s A8s 99 A5s " +
            "KQo Q9s A4s A6s A7s A3s AJo A2s KJo 88 T8s K8s 98s QJo Q8s J8s ATo JTo K6s 77 KTo K7s K5s 87s " +
            "QTo 97s T7s 76s Q7s 66 K4s J7s K3s 86s 65s Q6s Q5s 54s 55 75s K2s 44 T9o 96s Q4s T6s 33 J6s " +
            "64s Q3s 22 A9o J9o 85s 53s Q2s J5s Q9o J4s K9o J3s 95s T5s T4s A5o A8o 74s J2s T8o A4o A7o 43s " +
            "98o 63s T3s 52s 84s T2s J8o A3o 94s A6o K8o 93s 87o 42s 73s Q8o K7o 92s A2o 97o 32s 83s 62s T7o " +
            "76o K6o 82s 65o 86o K5o 72s 54o J7o 75o Q7o K4o Q6o K3o 96o T6o 64o K2o Q5o 53o 85o Q4o J6o J5o " +
            "Q3o T5o 74o 95o J4o 43o Q2o J3o 63o T4o 84o 52o J2o T3o T2o 42o 73o 94o 93o 62o 83o 32o 92o 82o " +
            "72o",
        };

        /// <summary>
        /// Ranks by Hand.PocketIndex, one array per opponent count.
        /// </summary>
        public static int[][] Build()
        {
            // Characters map from 0 for '2' to 12 for 'A'. This is the same order as Hand's
            // RankChars and as card % 13 in PocketIndex, so indexes built here meet the ones built
            // from cards.
            const string rankChars = "23456789TJQKA";
            // There is one array per Orders entry, so ten entries cover 1 to 10 opponents.
            var result = new int[Orders.Length][];
            for (int n = 0; n < Orders.Length; n++)
            {
                var names = Orders[n].Split(' ');
                // Every slot starts at 0. A slot whose hand never appears in the string keeps 0,
                // and a hand listed twice keeps the place of its later listing.
                result[n] = new int[169];
                // The loop bound is the number of names, not a fixed 169, so the string alone
                // decides which slots get filled.
                for (int place = 0; place < names.Length; place++)
                {
                    // Each name must start with two uppercase rank characters, higher rank first.
                    // IndexOf returns -1 for any other character, which sends the hand to a wrong
                    // or negative slot. A reversed name such as "KAs" gives 11 * 13 + 12 = 155,
                    // which is the offsuit AK slot.
                    int first = rankChars.IndexOf(names[place][0]);
                    // For example, "AKs" gives first 12 and second 11, so 12 * 13 + 11 = 167, the
                    // slot PocketIndex gives a suited ace and king. "AKo" goes to 11 * 13 + 12 =
                    // 155, "AA" to 168 and "32o" to 0 * 13 + 1 = 1.
                    int second = rankChars.IndexOf(names[place][1]);
                    // Suited hands sit above the diagonal's row index, offsuit ones below it.
                    int index = names[place].Length == 2 || names[place][2] == 's' ? first * 13 + second : second * 13 + first;
                    // Places count from 1, so the first name of each order gets rank 1. In the
                    // one-opponent order, AA gets 1 at slot 168, and AKo, the eleventh name, gets
                    // 11 at slot 155.
                    result[n][index] = place + 1;
                }
            }
            // Each call builds new arrays, so two calls never share a result.
            return result;
        }
    }
}

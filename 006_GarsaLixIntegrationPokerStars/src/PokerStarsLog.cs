using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace GarsaLix.Integration.PokerStars
{
    static class PokerStarsLog
    {

        public static bool TryParseGameId(string line, out long gameId)
        {
            // Only lines that begin with "Game #" and digits match; a number past Int64 range
            // throws in Parse.
            var m = Regex.Match(line, @"^Game #(\d+)");

            gameId = m.Success ? Int64.Parse(m.Groups[1].Value, PokerStarsRoom.Culture) : 0;

            return m.Success;
        }

        public static bool IsGameLine(String line)
        {
            return line != null && line.StartsWith("Game #", false, PokerStarsRoom.Culture);
        }

        public static bool TryParseCard(String line, out String card)
        {
            // Hole-card lines start with ":::"; the card text is the rest of the line, trimmed.
            var m = Regex.Match(line, @"^:::\s*(?<card>.+)");

            card = m.Groups[1].Value.Trim();
            return m.Success;
        }

        /// <summary>
        /// Gets an enumerable collection of each line in a log file.
        /// </summary>
        /// <param name="logfilePS">The filename of the log to retrieve.</param>
        /// <returns>An IEnumerable list of all lines in the log.</returns>
        public static IEnumerable<string> GetLog(string logfilePS)
        {
            // ReadWrite sharing lets the client keep writing while this reads, so the last line
            // may be incomplete.
            using (var logStream = new FileStream(logfilePS, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var logReader = new StreamReader(logStream))
            {
                string line;
                while ((line = logReader.ReadLine()) != null)
                {
                    yield return line;
                }
            }
        }

        /// <summary>
        /// Assumes game ids in the log rise; lines before the first game-id line at or above the
        /// target are skipped, and the run stops at the first game-id line that is not the target.
        /// </summary>
        public static IEnumerable<String> GetGameLog(IEnumerable<String> log, long targetGameId)
        {
            long currentGameId = 0;

            Func<String, bool> isSmaller = l => !TryParseGameId(l, out currentGameId) || currentGameId < targetGameId;

            Func<String, bool> isEqual = l => !TryParseGameId(l, out currentGameId) || currentGameId == targetGameId;

            return log.SkipWhile(isSmaller).TakeWhile(isEqual);
        }

        public static IEnumerable<String> GetCards(IEnumerable<String> gamelog)
        {
            // card is shared by the query, so each select must read it straight after its own
            // TryParseCard call.
            String card = "";
            return from l in gamelog
                   select new { l, success = TryParseCard(l, out card) } into c
                   where c.success
                   select PokerStarsDealer.NormalizeCardName(card);

        }

        public static IEnumerable<String> GetPocketCards(string logfilePS, long handnumberPS)
        {
            var log = GetLog(logfilePS);

            var gamelog = GetGameLog(log, handnumberPS);

            var cards = GetCards(gamelog);

            return cards.Take(2);
        }

        /// <summary>
        /// Searches backwards from the end so the newest copy of the hand is found; returns at most
        /// two cards, or none when the file or the hand is missing.
        /// </summary>
        public static IEnumerable<string> GetHoleCards(string logfilePS, long handnumberPS)
        {
            var holeCards = new List<String>(2);

            if (logfilePS != null && File.Exists(logfilePS))
            {
                // We can share the log file with PokerStars as long as we say we don't care the file is being used
                //   At the expense of knowing there might not be a complete line available to read.
                
                using (FileStream fs = new FileStream(logfilePS, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader sr = new StreamReader(fs))
                {
                    // Only CRLF counts as a line break; a trailing partial line stays as the last
                    // entry.
                    var lines = sr.ReadToEnd().Split(new string[]{"\r\n"}, StringSplitOptions.None);

                    for(int i=lines.Length-1; i>=0; i--)
                    {
                        long gameId;
                        if (TryParseGameId(lines[i], out gameId))
                        {
                            if (gameId == handnumberPS)
                            {
                                // Found the hand we're looking for
                                i++;

                                for (; i < lines.Length; i++)
                                {
                                    if (IsGameLine(lines[i]))
                                        break;

                                    string card;
                                    if (TryParseCard(lines[i], out card))
                                    {
                                        holeCards.Add(PokerStarsDealer.NormalizeCardName(card));
                                        if (holeCards.Count >= 2)
                                            break;
                                    }
                                }
                                break;
                            }
                            else if (gameId < handnumberPS)
                            {
                                // Shouldn't get in this condition since we have already written action & everything
                                //  This is here just in case of issues
                                break;
                            }
                        }
                    }
                }


            }

            return holeCards;
        }
    }
}

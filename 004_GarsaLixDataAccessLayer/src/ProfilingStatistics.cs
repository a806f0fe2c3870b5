/*
 * Computes poker profiling ratios for one player, such as VPIP, preflop raise, aggression,
 * showdown and win rates, from per-street action counts. The constructor tallies the stored hands
 * once into the database counters. AddCurrentPlayerHand tallies each new hand into separate
 * current counters, and both paths go through calculateCounts. The private count properties and
 * HandCount return either the current counters alone or both sets added together, depending on the
 * static SetCurrent switch, and the Get methods divide those sums.
 */
using System.Collections.Generic;
using GarsaLix.DataTransfer;
using System;


namespace GarsaLix.DataAccessLayer
{
    public class ProfilingStatistics
    {
        /// <summary>
        /// These are indices into p.Actions, one entry per street in play order; calculateCounts
        /// reads a street only when Actions holds that many entries.
        /// </summary>
        private const int POCKET = 0;
        private const int FLOP = 1;
        private const int TURN = 2;
        private const int RIVER = 3;

        /// <summary>
        /// These hold the totals from the hands passed to the constructor and are set only there.
        /// </summary>
        private int _dbCountNoMoneyInPot;
        private int _dbCountPFR;
        private int _dbCountRaiseAfterFlop;
        private int _dbCountCallAfterFlop;
        private int _dbCountFoldAfterFlop;
        private int _dbCountWSD;
        private int _dbCountWSDW;
        private int _dbPlayerHandCount;
        private int _dbCountWin;

        /// <summary>
        /// These hold the totals from hands added with AddCurrentPlayerHand, kept apart so that
        /// SetCurrent can show them alone.
        /// </summary>
        private int _currentCountNoMoneyInPot;
        private int _currentCountPFR;
        private int _currentCountRaiseAfterFlop;
        private int _currentCountCallAfterFlop;
        private int _currentCountFoldAfterFlop;
        private int _currentCountWSD;
        private int _currentCountWSDW;
        private int _currentPlayerHandCount;
        private int _currentCountWin;

        public int RealPosition { get; set; }

        /// <summary>
        /// With SetCurrent true only the current total is returned, otherwise current plus
        /// database; every count property below follows the same pattern.
        /// </summary>
        private int _countNoMoneyInPot
        {
            get
            {
                if (SetCurrent)
                {
                    return _currentCountNoMoneyInPot;
                }
                else
                {
                    return _currentCountNoMoneyInPot + _dbCountNoMoneyInPot;
                }
            }
        }

        private int _countPFR
        {
            get
            {
                if (SetCurrent)
                {
                    return _currentCountPFR;
                }
                else
                {
                    return _currentCountPFR + _dbCountPFR;
                }
            }
        }

        private int _countRaiseAfterFlop
        {
            get
            {
                if (SetCurrent)
                {
                    return _currentCountRaiseAfterFlop;
                }
                else
                {
                    return _currentCountRaiseAfterFlop + _dbCountRaiseAfterFlop;
                }
            }
        }

        private int _countCallAfterFlop
        {
            get
            {
                if (SetCurrent)
                {
                    return _currentCountCallAfterFlop;
                }
                else
                {
                    return _currentCountCallAfterFlop + _dbCountCallAfterFlop;
                }
            }
        }

        private int _countFoldAfterFlop
        {
            get
            {
                if (SetCurrent)
                {
                    return _currentCountFoldAfterFlop;
                }
                else
                {
                    return _currentCountFoldAfterFlop + _dbCountFoldAfterFlop;
                }
            }
        }

        private int _countWSD
        {
            get
            {
                if (SetCurrent)
                {
                    return _currentCountWSD;
                }
                else
                {
                    return _currentCountWSD + _dbCountWSD;
                }
            }
        }

        private int _countWSDW
        {
            get
            {
                if (SetCurrent)
                {
                    return _currentCountWSDW;
                }
                else
                {
                    return _currentCountWSDW + _dbCountWSDW;
                }
            }
        }

        private int _countWin
        {
            get
            {
                if (SetCurrent)
                {
                    return _currentCountWin;
                }
                else
                {
                    return _currentCountWin + _dbCountWin;
                }
            }
        }

        /// <summary>
        /// HandCount is the denominator for most ratios; e.g. 40 stored hands and 5 added give 45
        /// with SetCurrent false and 5 with it true.
        /// </summary>
        public int HandCount
        {
            get
            {
                if (SetCurrent)
                {
                    return _currentPlayerHandCount;
                }
                else
                {
                    return _currentPlayerHandCount + _dbPlayerHandCount;
                }
            }
        }

        public String LastHand { get; set; }

        /// <summary>
        /// Static, so switching it changes every instance.
        /// </summary>
        public static bool SetCurrent { get; set; }

        public ProfilingStatistics(IList<Player> playerHands)
        {
            initDatabaseStats(playerHands);
        }

        /// <summary>
        /// Tallies into the current counters only and records the hole cards as LastHand; the
        /// database counters stay untouched.
        /// </summary>
        public void AddCurrentPlayerHand(Player p)
        {
            calculateCounts(p, ref _currentCountNoMoneyInPot, ref _currentCountPFR, ref _currentCountRaiseAfterFlop, ref _currentCountCallAfterFlop, ref _currentCountFoldAfterFlop, ref _currentCountWSD, ref _currentCountWSDW, ref _currentCountWin);
            LastHand = p.Holecards;
            _currentPlayerHandCount++;
        }

        private void initDatabaseStats(IList<Player> playerHands)
        {
            foreach (Player p in playerHands)
            {
                calculateCounts(p, ref _dbCountNoMoneyInPot, ref _dbCountPFR, ref _dbCountRaiseAfterFlop, ref _dbCountCallAfterFlop, ref _dbCountFoldAfterFlop, ref _dbCountWSD, ref _dbCountWSDW, ref _dbCountWin);
            }

            // The list size becomes the stored hand count, so each Player row passed in counts as
            // one hand.
            _dbPlayerHandCount = playerHands.Count;
        }

        private void calculateCounts(Player p, ref int countNoMoneyInPot, ref int countPFR, ref int countRaiseAfterFlop, ref int countCallAfterFlop, ref int countFoldAfterFlop, ref int countWSD, ref int countWSDW, ref int countWin)
        {
            // The hand counts as no money put in preflop when the only preflop action was a fold,
            // a check then a fold, or a lone check; anything else, such as a call, counts as
            // voluntary in VPIP.
            if ((p.Actions[POCKET].Numactions == 1 && p.Actions[POCKET].Fold > 0) // only one action, fold doesn't count!
                || (p.Actions[POCKET].Numactions == 2 && p.Actions[POCKET].Ch == 1 && p.Actions[POCKET].Fold > 0) // check and fold doesn't count!
                || (p.Actions[POCKET].Numactions == 1 && p.Actions[POCKET].Ch == 1))
            {
                countNoMoneyInPot++;
            }

            // A preflop raise, Tb or Fb marks the hand as a preflop raise.
            if (p.Actions[POCKET].Raise > 0 || p.Actions[POCKET].Tb > 0 || p.Actions[POCKET].Fb > 0)
            {
                countPFR++;
            }

            // Later streets are read only when present, and each present street adds to at most
            // one of raise, call or fold, tested in that order, so a street with both a bet and a
            // call counts only as a raise.
            if (p.Actions.Count > 1)
            {
                if (p.Actions[FLOP].Bet > 0 || p.Actions[FLOP].Raise > 0 || p.Actions[FLOP].Tb > 0 || p.Actions[FLOP].Fb > 0)
                {
                    countRaiseAfterFlop++;
                }
                else if (p.Actions[FLOP].Callbet > 0 || p.Actions[FLOP].Callraise > 0 || p.Actions[FLOP].Call3b > 0 || p.Actions[FLOP].Call4b > 0)
                {
                    countCallAfterFlop++;
                }
                else if (p.Actions[FLOP].Fold > 0)
                {
                    countFoldAfterFlop++;
                }

                if (p.Actions.Count > 2)
                {
                    if (p.Actions[TURN].Bet > 0 || p.Actions[TURN].Raise > 0 || p.Actions[TURN].Tb > 0 || p.Actions[TURN].Fb > 0)
                    {
                        countRaiseAfterFlop++;
                    }
                    else if (p.Actions[TURN].Callbet > 0 || p.Actions[TURN].Callraise > 0 || p.Actions[TURN].Call3b > 0 || p.Actions[TURN].Call4b > 0)
                    {
                        countCallAfterFlop++;
                    }
                    else if (p.Actions[TURN].Fold > 0)
                    {
                        countFoldAfterFlop++;
                    }

                    if (p.Actions.Count > 3)
                    {
                        if (p.Actions[RIVER].Bet > 0 || p.Actions[RIVER].Raise > 0 || p.Actions[RIVER].Tb > 0 || p.Actions[RIVER].Fb > 0)
                        {
                            countRaiseAfterFlop++;
                        }
                        else if (p.Actions[RIVER].Callbet > 0 || p.Actions[RIVER].Callraise > 0 || p.Actions[RIVER].Call3b > 0 || p.Actions[RIVER].Call4b > 0)
                        {
                            countCallAfterFlop++;
                        }
                        else if (p.Actions[RIVER].Fold > 0)
                        {
                            countFoldAfterFlop++;
                        }
                    }
                }

                // Showdown is checked only once a second street exists; a showdown with Wonamt
                // above zero also counts as won at showdown.
                if (p.WTSD == 1)
                {
                    countWSD++;

                    if (p.Wonamt > 0)
                    {
                        countWSDW++;
                    }
                }
            }

            // A win counts whatever the number of streets, including hands that ended preflop.
            if (p.Wonamt > 0)
            {
                countWin++;
            }
        }

        public float GetVPIP()
        {
            // This is the share of hands where money went in voluntarily: 10 hands with 4 no-money
            // hands gives 6/10 = 0.6; zero hands gives 0/0, which is NaN as a float.
            return (float) (HandCount - _countNoMoneyInPot) / HandCount;
        }

        public float GetPFR()
        {
            return (float) _countPFR / HandCount;
        }

        public float GetAF()
        {
            // Post-flop raises per call: 3 raises and 2 calls give 1.5; zero calls yield Infinity,
            // or NaN when raises are also zero.
            return (float) _countRaiseAfterFlop / _countCallAfterFlop;
        }

        public string GetAFString()
        {
            string s = GetAF().ToString("0.##");

            // An infinite AF is shortened for display, while NaN formats differently and passes
            // through unchanged.
            if (s == "Infinity")
            {
                return "Inf";
            }

            return s;
        }

        public float GetAFq()
        {
            // Raises as a share of all counted post-flop actions: 3 raises, 2 calls and 1 fold
            // give 3/6 = 0.5.
            float result = (float) _countRaiseAfterFlop / (_countRaiseAfterFlop + _countCallAfterFlop + _countFoldAfterFlop);
            return result;
        }

        public float GetWSD()
        {
            return (float) _countWSD / HandCount;
        }

        public float GetWSDW()
        {
            // The denominator is the number of showdowns reached, not the number of hands.
            return (float) _countWSDW / _countWSD;
        }

        public float GetWin()
        {
            // Dividing by HandCount makes this the win rate over all hands, with or without
            // showdown.
            return (float) _countWin / HandCount;
        }
    }
}

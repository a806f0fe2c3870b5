/*
 * Live side of the table: each timer tick pulls dealer-chat text from the reader, splits it into
 * lines and, as actions arrive, updates the player list and the Calculator's pot, amount to call,
 * fold counts and opponent count. Nothing is tracked until a hand-number line has been seen, and
 * each new hand number clears the calculator and the player list. Reads of the reader are made
 * under the lock on the timer, the same lock taken by IsParseEnabled and Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GarsaLix.Collections;
using GarsaLix.Notices;

namespace GarsaLix.Integration.PokerStars
{
    partial class PokerStarsPokerTable
    {
        #region Methods

        private void parseDealerPS(string str)
        {
            using (PlayerList.GetLock())
            {
                // Snapshot taken before any message runs, so players dropped when a hand id clears
                // PlayerList can be reset and reused instead of recreated.
                Dictionary<string, PokerPlayer> playerCache = PlayerList
                    .ToDictionary(p => p.Name);
                // Split on CRLF, with empty lines dropped.
                string[] msgs = str
                    .Split(new string[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries);

                try
                {
                    foreach (string msg in msgs)
                    {
                        ParseDealerMessage(playerCache, msg);
                    }
                }
                catch (FormatException e)
                {
                    // A FormatException is rethrown as a plain Exception whose message includes
                    // the whole batch; AutoRead then reports it.
                    string exceptionMsg = e.ToString() + "\n\n" + str;
                    throw new Exception(exceptionMsg);
                }
            }
        }

        private void ParseDealerMessage(Dictionary<string, PokerPlayer> playerCache, string msg)
        {
            using (PlayerList.GetLock())
            {
                string cardsStr = null;

                long handid;

                // A hand-id line starts a new hand: it stores the hand number for the log lookup,
                // clears the calculator and the players, and returns to the preflop street.
                if (PokerStarsDealer.TryParseHandId(msg, out handid))
                {
                    handnumberPS = handid;
                    firsthand = true; //don't catch data until after hand number
                    Calculator.Reset();
                    PlayerList.Clear();
                    this.myStateAutoRead = StreetState.Pocket;
                }
                else if (firsthand)
                {
                    string playerName, action, blindType;
                    decimal? amt;

                    if (PokerStarsDealer.TryParsePlayerAction(msg, out playerName, out action, out blindType, out amt))
                    {
                        PokerPlayer curPlayer;
                        // A player joins the list on their first action in a hand, either as the
                        // cached object after Reset or as a new object.
                        if (!PlayerList.TryGetValue(playerName, out curPlayer))
                        {
                            if (playerCache.TryGetValue(playerName, out curPlayer))
                            {
                                curPlayer.Reset();
                            }
                            else
                            {
                                curPlayer = new PokerPlayer(playerName, 0);
                            }

                            PlayerList.Add(curPlayer);
                        }

                        // Only other players' folds are counted. The user's own fold goes to the
                        // else branch, where a missing amount adds 0.
                        if ((action == "folds") && (playerName != UserName))
                        {
                            //fold
                            if (this.myStateAutoRead == StreetState.Pocket)
                            {
                                this.Calculator.Folds.PocketFolds++;
                            }
                            else if (this.myStateAutoRead == StreetState.Flop)
                            {
                                this.Calculator.Folds.FlopFolds++;
                            }
                            else if (this.myStateAutoRead == StreetState.Turn)
                            {
                                this.Calculator.Folds.TurnFolds++;
                            }
                            // If the big blind folds, the no-option flag is cleared and the poster
                            // is forgotten.
                            if (playerName == bbplayer)
                            {
                                this.Calculator.BBNoOptionFold = false;
                                bbplayer = String.Empty;
                            }
                        }
                        else
                        {
                            //not a fold
                            decimal betAmount = amt.HasValue
                                                ? amt.GetValueOrDefault()
                                                : 0;

                            // A raise amount replaces the player's bet on this street, while
                            // calls, bets and blinds are added to it. For example, a blind of 2
                            // followed by a raise to 6 leaves 6, not 8.
                            if (action.Contains("raises"))
                            {
                                this.PlayerList[playerName].Bets[this.myStateAutoRead] = betAmount;
                            }
                            else
                            {
                                this.PlayerList[playerName].Bets[this.myStateAutoRead] =
                                    this.PlayerList[playerName].Bets[this.myStateAutoRead] + betAmount;
                            }

                            if (blindType == "big")
                            {
                                //bb
                                this.bbplayer = playerName;
                                this.bigblindamt = betAmount;
                            }
                            // A combined small-and-big post records the amount but not the player
                            // in bbplayer.
                            if (blindType == "small & big")
                            {
                                //small + big:
                                this.bigblindamt = betAmount;
                            }

                            decimal potSize = 0;
                            decimal amtToCall = 0;

                            // The pot is the sum of all players' bets over every street, and the
                            // amount to call is the highest bet on the current street. For
                            // example, flop bets of 10 and 30 plus the user's 10 give ToCall = 30
                            // − 10 = 20.
                            foreach (var p in PlayerList.Select(p => p.Bets))
                            {
                                potSize += p.Values.Sum();
                                if (p[this.myStateAutoRead] > amtToCall)
                                {
                                    amtToCall = p[this.myStateAutoRead];
                                }
                            }

                            Calculator.PotSize = potSize;

                            decimal myBetAmt = 0;

                            if (PlayerList.ContainsKey(this.UserName))
                            {
                                myBetAmt = this.PlayerList[UserName].Bets[this.myStateAutoRead];
                            }

                            Calculator.ToCall = (amtToCall - myBetAmt);
                        }
                    }
                    else if (PokerStarsDealer.IsDealingHoleCards(msg))
                    {
                        myStateAutoRead = StreetState.Pocket;
                        // The user's hole cards are read from the log file by hand number, not
                        // from the dealer text.
                        var cards = PokerStarsLog.GetHoleCards(
                            logfilePS, handnumberPS);
                        cardsStr = String.Join(" ", cards.ToArray());
                    }
                    else
                    {
                        StreetState state;
                        if (PokerStarsDealer.TryParseState(msg, out state, out cardsStr))
                        {
                            // A new street clears ToCall until the next action sets it.
                            Calculator.ToCall = null;
                            this.myStateAutoRead = state;
                            // On the flop, BBNoOptionFold is set when the big blind is someone
                            // other than the user, is still listed, and put in exactly the big
                            // blind amount preflop.
                            if ((state == StreetState.Flop) && (bbplayer != UserName) &&
                                PlayerList.ContainsKey(bbplayer) &&
                                (PlayerList[bbplayer].Bets[StreetState.Pocket] == this.bigblindamt))
                            {
                                this.Calculator.BBNoOptionFold = true;
                            }
                        }
                    }

                    if (!String.IsNullOrEmpty(cardsStr))
                    {
                        base.putDealerCards(cardsStr, myStateAutoRead);

                        if (myStateAutoRead == StreetState.Flop)
                        {
                            var playerCount = 0;

                            if (PlayerList.ContainsKey(UserName))
                            {
                                playerCount = 1;
                            }

                            // Opponents are counted on the flop as all listed players, minus one
                            // when the user is listed.
                            Calculator.NumberOfOpponents = PlayerList.Count - playerCount;
                        }
                    }
                }
            }
        }

        private void AutoRead()
        {
            try
            {
                string msg = "";

                // The enabled check and the read share the lock with IsParseEnabled and Dispose,
                // so no read starts once parsing has been switched off.
                lock (_timer)
                {
                    if (!_timer.IsEnabled)
                    {
                        return;
                    }

                    msg = ar.GetDealerMessage();
                }

                // An "err" message from the reader turns parsing off and marks it unavailable; the
                // setter takes the lock on its own.
                if (msg == "err")
                {
                    IsParseAvailable = false;
                    IsParseEnabled = false;
                }
                else if (!String.IsNullOrEmpty(msg))
                {
                    parseDealerPS(msg);
                }
            }
            catch (Exception e)
            {
                // Errors are reported together with the reader's backlog text rather than
                // rethrown.
                NoticeManager noticeManager = this.Room.Network.NoticeManager;
                e.Data["Backlog"] = ar.ToString();
                noticeManager.AddErrorReport(e);
            }
        }
        #endregion Methods

        #region IDisposable members

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first, and the _disposed flag makes any later call do nothing
            // here.
            base.Dispose(disposing);

            if (!_disposed)
            {
                _disposed = true;

                if (disposing)
                {
                    var disposable = ar as IDisposable;
                    if (disposable != null)
                    {
                        // Parsing is switched off under the timer lock before the reader is
                        // disposed, so a read already in progress finishes first and later ticks
                        // return early.
                        lock (_timer)
                        {
                            IsParseAvailable = false;
                            IsParseEnabled = false;
                            disposable.Dispose();
                        }
                    }
                }
            }
        }
        
        #endregion
    }
}

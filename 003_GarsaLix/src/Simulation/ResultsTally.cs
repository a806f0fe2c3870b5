/*
 * Extends the loss tally by also sorting the player's hand in each trial into made-hand
 * categories. The public CountResults joins pocket and board cards into one mask, evaluates its
 * strength for the loss check, then evaluates its type and increments the matching counter.
 * Counters only ever grow; there is no reset.
 */
using System;
using GarsaLix.HoldemHand;

namespace GarsaLix.Simulation
{
  public class ResultsTally : LossesTally
  {
    private Int32 twoPair = 0;
    private Int32 trips = 0;
    private Int32 straight = 0;
    private Int32 flush = 0;
    private Int32 fullHouse = 0;
    private Int32 fourOfAKind = 0;
    private Int32 straightFlush = 0;

    public Int32 TwoPair
    {
      get { return this.twoPair; }
    }

    public Int32 Trips
    {
      get { return this.trips; }
    }

    public Int32 Straight
    {
      get { return this.straight; }
    }

    public Int32 Flush
    {
      get { return this.flush; }
    }

    public Int32 FullHouse
    {
      get { return this.fullHouse; }
    }

    public Int32 Quads
    {
      get { return this.fourOfAKind; }
    }

    public Int32 StraightFlush
    {
      get { return this.straightFlush; }
    }

    public void CountResults(
      Int32 numopp,
      UInt64 board,
      UInt64[] opp_mask,
      UInt64 mypocketmask)
    {
      // The masks are combined with OR, so pocket and board must not share a card; the card count
      // given is 7, matching two pocket cards plus five board cards.
      UInt64 value = mypocketmask | board;
      UInt32 myhandvalue = Hand.Evaluate(value, 7);

      TallyLosses(board, myhandvalue, opp_mask, numopp);
      // count the different kinds of hands we made
      this.CountResults(value);
    }

    private void CountResults(UInt64 myhandmask)
    {
      Hand.HandTypes handtype = Hand.EvaluateType(myhandmask);
      switch (handtype)
      {
        // Pairs are recognised but not counted, and types without a case fall through untouched,
        // so the category counters can sum to less than Total.
        case Hand.HandTypes.PAIR:
          break;
        case Hand.HandTypes.TWO_PAIR:
          this.twoPair++;
          break;
        case Hand.HandTypes.THREE_OF_KIND:
          this.trips++;
          break;
        case Hand.HandTypes.STRAIGHT:
          this.straight++;
          break;
        case Hand.HandTypes.FLUSH:
          this.flush++;
          break;
        case Hand.HandTypes.FULL_HOUSE:
          this.fullHouse++;
          break;
        case Hand.HandTypes.FOUR_OF_KIND:
          this.fourOfAKind++;
          break;
        case Hand.HandTypes.STRAIGHT_FLUSH:
          this.straightFlush++;
          break;
      }
    }
  }
}

/*
 * Counts simulated trials and how many of them PokerSimulation.IsLoss reports as lost; Losses
 * divided by Total gives the loss rate.
 */
using System;

namespace GarsaLix.Simulation
{
  public class LossesTally
  {
    private Int32 losses = 0;
    private Int32 total = 0;

    public Int32 Losses
    {
      get { return this.losses; }
    }

    public Int32 Total
    {
      get { return this.total; }
    }

    /// <summary>
    /// Total grows on every call, lost or not.
    /// </summary>
    public void TallyLosses(UInt64 board, UInt32 myhandvalue, UInt64[] opp_mask, Int32 numopp)
    {
      if (PokerSimulation.IsLoss(board, myhandvalue, opp_mask, numopp))
        this.losses++;
      this.total++;
    }
  }
}

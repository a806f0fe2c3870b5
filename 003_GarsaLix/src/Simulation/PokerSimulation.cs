using System;

namespace GarsaLix.Simulation
{
    public static class PokerSimulation
    {
        public const int MinimumIterationsBetweenUpdates = 7500;
        public const int MinimumStatisticsIterationsForUpdate = 7500;
        public const int DefaultCommunitySimulationCount = 75000;
        public const int DefaultCardRatingSimulationCount = 400;
        public static readonly TimeSpan DefaultSimulationUpdateInterval = TimeSpan.FromMilliseconds(250);

        public static bool IsLoss(ulong board, uint myval, ulong[] opp, int lastIdx) { throw new NotImplementedException(); }
        public static ulong FillPocketHandsAndSort(ulong[] opp, ulong dead, bool bbChecked) { throw new NotImplementedException(); }
        public static void SimulateAndSortHandsOnFlop(int lastIdx, ulong flopmask, ulong[] opp) { throw new NotImplementedException(); }
        public static void SimulateAndSortHandsOnTurn(ulong[] opp, int lastIdx, ulong turnmask) { throw new NotImplementedException(); }
        public static void RunAndTestSingleFlopSimulation(int numopp, ulong deadmask, bool bbChecked, int pocketopp, ulong flopmask, ulong mypocketmask, int flopopp, ResultsTally tally) { throw new NotImplementedException(); }
        public static void RunAndTestSingleTurnSimulation(int numopp, ulong deadmask, bool bbChecked, int pocketopp, ulong flopmask, int flopopp, ulong turnmask, int turnopp, ResultsTally tally, ulong mypocketmask) { throw new NotImplementedException(); }
        public static void RunAndTestRiverSimulation(int numopp, ulong deadmask, bool bbChecked, int pocketopp, ulong flopmask, ulong turnmask, ulong rivermask, uint myhandvalue, int turnopp, int flopopp, LossesTally tally) { throw new NotImplementedException(); }
        public static Rank GetPocketRank(int opponents, ulong pocket) { throw new NotImplementedException(); }
        public static Rank GetFlopHandsToBeat(ulong dead, ulong board) { throw new NotImplementedException(); }
        public static Rank GetTurnHandsToBeat(ulong dead, ulong board) { throw new NotImplementedException(); }
        public static Rank GetRiverHandsToBeat(ulong dead, ulong board) { throw new NotImplementedException(); }
    }
}

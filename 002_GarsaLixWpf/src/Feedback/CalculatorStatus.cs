/*
 * Copies a PokerCalculator's values into plain settable properties so they can go into a feedback
 * report. FromCalculator copies each field, rebuilds Folds as a new dictionary and converts
 * Statistics through SimulationResultsStatus. A null calculator gives null. An exception while
 * copying gives an otherwise empty status that carries only that exception, so the caller never
 * sees the throw.
 */
#region
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Resources;
using System.Xml.Serialization;
using GarsaLix;
using GarsaLix.Integration;
#endregion

namespace GarsaLix.Wpf.Feedback
{
    public class CalculatorStatus
    {
        #region Constructors

        public static CalculatorStatus FromCalculator(PokerCalculator calculator)
        {
            if (calculator == null)
            {
                return null;
            }
            try
            {
                var retval = new CalculatorStatus();
                retval.NumberOfOpponents = calculator.NumberOfOpponents;
                retval.BBNoOptionFold = calculator.BBNoOptionFold;
                retval.CompletedState = calculator.CompletedState;
                // Builds a separate dictionary from the keys, so later changes to the calculator's
                // Folds do not alter the snapshot.
                retval.Folds = calculator.Folds.Keys.ToDictionary(k => k, k => calculator.Folds[k]);
                retval.HandsToBeat = calculator.HandsToBeat;
                retval.InputState = calculator.InputState;
                retval.Name = calculator.Name;
                retval.PocketRank = calculator.PocketRank;
                retval.PotSize = calculator.PotSize;
                retval.State = calculator.State;
                retval.Statistics = SimulationResultsStatus.FromSimulationResults(calculator.Statistics);
                retval.ToCall = calculator.ToCall;
                return retval;
            }
            catch (Exception ex)
            {
                // The partly filled instance is discarded in favour of a fresh one, so none of its
                // values survive.
                var retval = new CalculatorStatus();
                retval.CalculatorStatusLoadException = ex;
                return retval;
            }
        }

        #endregion

        /// <summary>
        /// Null after a successful copy; set only on the failure path.
        /// </summary>
        public Exception CalculatorStatusLoadException { get; set; }
        public int NumberOfOpponents { get; set; }
        public bool BBNoOptionFold { get; set; }
        public IDictionary<StreetState, int> Folds { get; set; }
        public Rank? HandsToBeat { get; set; }
        public StreetState InputState { get; set; }
        public string Name { get; set; }
        public Rank? PocketRank { get; set; }
        public decimal? PotSize { get; set; }
        public StreetState State { get; set; }
        public SimulationResultsStatus Statistics { get; set; }
        public StreetState CompletedState { get; set; }
        public decimal? ToCall { get; set; }
    }
}

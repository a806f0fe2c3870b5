/*
 * Copies the equity and seven hand-type probabilities of a SimulationResults into a plain object
 * for feedback.
 */
using System;
using GarsaLix.Simulation;

namespace GarsaLix.Wpf.Feedback
{
	public class SimulationResultsStatus
	{
		public static SimulationResultsStatus FromSimulationResults(SimulationResults results)
		{
			// Null in gives null out; otherwise all eight values are copied and none is computed.
			if (null == results)
				return null;

			return new SimulationResultsStatus()
			{
				Equity = results.Equity,
				TwoPair = results.TwoPair,
				Trips = results.Trips,
				Straight = results.Straight,
				Flush = results.Flush,
				FullHouse = results.FullHouse,
				Quads = results.Quads,
				StraightFlush = results.StraightFlush,
			};
		}

		public Probability? Equity { get; set; }
		public Probability? TwoPair { get; set; }
		public Probability? Trips { get; set; }
		public Probability? Straight { get; set; }
		public Probability? Flush { get; set; }
		public Probability? FullHouse { get; set; }
		public Probability? Quads { get; set; }
		public Probability? StraightFlush { get; set; }
	}
}

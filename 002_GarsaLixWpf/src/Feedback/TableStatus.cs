/*
 * Copies the state of a PokerTable into a plain object for feedback reports. A null table gives
 * null. If reading any property throws, the result holds only that exception and every other
 * property is left at its default. Players and Profiles go through Copy() before conversion, and
 * the calculator is converted by CalculatorStatus.FromCalculator.
 */
namespace GarsaLix.Wpf.Feedback
{
    using GarsaLix.Integration;
    using GarsaLix.Linq;
    using System;
    using System.Linq;

    public class TableStatus
    {
        public static TableStatus FromTable(PokerTable table)
        {
            if (table == null)
                return null;

            try
            {
                return new TableStatus()
                {
                    Name = table.Name,
                    Calculator = CalculatorStatus.FromCalculator(table.Calculator),
                    Handle = table.Handle,
                    Id = table.Id,
                    IsLicenseRequired = table.IsLicenseRequired,
                    IsParseAvailable = table.IsParseAvailable,
                    IsParseEnabled = table.IsParseEnabled,
                    IsRealMoney = table.IsRealMoney,
                    IsTournament = table.IsTournament,
                    Players = PokerPlayerStatusCollection.FromPokerPlayers(table.Players.Copy()),
                    Profiles = PlayerProfileStatusCollection.FromPlayerProfiles(table.Profiles.Copy()),
                    SeatCount = table.Seats.Count(),
                };
            }
            catch (Exception ex)
            {
                // A snapshot that failed to load is told apart from a good one by this property
                // not being null.
                return new TableStatus() { TableStatusLoadException = ex };
            }
        }

        public Exception TableStatusLoadException { get; set; }
        public string Name { get; set; }
        public CalculatorStatus Calculator { get; set; }
        public IntPtr Handle { get; set; }
        public string Id { get; set; }
        public bool IsLicenseRequired { get; set; }
        public bool IsParseAvailable { get; set; }
        public bool IsParseEnabled { get; set; }
        public bool IsRealMoney { get; set; }
        public bool IsTournament { get; set; }
        public PokerPlayerStatusCollection Players { get; set; }
        public PlayerProfileStatusCollection Profiles { get; set; }
        public int SeatCount { get; set; }
    }
}

namespace GarsaLix.Integration
{
    /// <summary>
    /// Betting limits: fixed, pot, and no (table stakes) limit.
    /// </summary>
    public enum BettingLimit
    {
        /// <summary>
        /// Explicit values keep each limit's number fixed even if the members are reordered.
        /// </summary>
        NoLimit = 0,
        PotLimit = 1,
        FixedLimit = 2
    }
}

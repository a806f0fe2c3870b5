namespace GarsaLix
{
    public enum StreetState
    {
        Mixed = -2,
        PrePocket = -1,
        /// <summary>
        /// Pocket starts at 0, so the streets run 0 to 4 in dealing order, and the special states
        /// are negative.
        /// </summary>
        Pocket,
        Flop,
        Turn,
        River,
        PostRiver,
        /// <summary>
        /// A line that names no street: the marker of a failed parse.
        /// </summary>
        Unknown = -3,
    }
}

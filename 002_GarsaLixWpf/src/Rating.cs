namespace GarsaLix.Wpf
{
    /// <summary>
    /// The band a probability falls in between two bounds (see ProbabilityToRatingConverter).
    /// </summary>
    public enum Rating
    {
        Low,
        Medium,
        High,
    }
}

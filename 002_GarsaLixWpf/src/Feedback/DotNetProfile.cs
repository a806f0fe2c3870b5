namespace GarsaLix.Wpf.Feedback
{
    /// <summary>
    /// The profile named by the registry key of an installed .NET version ("Client", "Full").
    /// </summary>
    public enum DotNetProfile
    {
        Unspecified,
        Client,
        Full,
    }
}

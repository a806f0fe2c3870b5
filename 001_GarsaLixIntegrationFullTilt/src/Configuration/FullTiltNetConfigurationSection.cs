/*
 * Empty subclass that gives the .NET client its own settings section type.
 */
namespace GarsaLix.Integration.FullTilt.Configuration
{
    public class FullTiltNetConfigurationSection : FullTiltConfigurationSection
    {
    }
}

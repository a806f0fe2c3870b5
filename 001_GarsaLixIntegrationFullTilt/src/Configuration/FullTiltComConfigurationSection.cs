/*
 * Empty subclass that gives the .com client its own settings section type.
 */
namespace GarsaLix.Integration.FullTilt.Configuration
{
    public class FullTiltComConfigurationSection : FullTiltConfigurationSection
    {
    }
}

/*
 * Settings section shared by both client variants, holding one flag stored under the key
 * "IsFirstTimeSeen".
 */
namespace GarsaLix.Integration.FullTilt.Configuration
{
    using System.Configuration;
    using System.Diagnostics;

    using GarsaLix.Configuration;

    public class FullTiltConfigurationSection : PluginConfigurationSection
    {
        /// <summary>
        /// When the key is absent, the flag reads as true.
        /// </summary>
        [ConfigurationProperty(
            "IsFirstTimeSeen",
            IsRequired = false,
            DefaultValue = "True")]
        [DebuggerNonUserCode]
        public bool IsFirstTimeSeen
        {
            get { return (bool)this["IsFirstTimeSeen"]; }
            set { this["IsFirstTimeSeen"] = value; }
        }
    }
}

/*
 * Room for the .com client. It passes its display and process names to the base room and sets
 * where its prefs live. It keeps its first-seen flag in a section of its own, so that flag is
 * tracked apart from the .NET client's.
 */
namespace GarsaLix.Integration.FullTilt
{
    using System;
    using System.Diagnostics;
    using System.IO;

    using GarsaLix.Configuration;
    using GarsaLix.Integration.FullTilt.Configuration;

    using Properties;

    internal class FullTiltPokerComRoom : FullTiltPokerRoom
    {
        public FullTiltPokerComRoom(FullTiltNetwork network, Process process)
            : base(network, process, "Full Tilt Poker", Resources.FullTiltComProcessName)
        {
        }

        protected override string GetAppDataDirectoryPath()
        {
            const Environment.SpecialFolder LocalAppData = Environment.SpecialFolder.LocalApplicationData;
            // Resolves to the FullTiltPoker folder under the current user's local application
            // data.
            return Path.Combine(Environment.GetFolderPath(LocalAppData), "FullTiltPoker");
        }

        public FullTiltComConfigurationSection Settings
        {
            // Looked up on each access rather than kept in a field.
            get { return HHSettingsManager.Default.CreateOrGetPluginSettings<FullTiltComConfigurationSection>(); }
        }

        protected override bool IsFirstTimeSeen
        {
            get { return this.Settings.IsFirstTimeSeen; }
            set { this.Settings.IsFirstTimeSeen = value; }
        }
    }
}

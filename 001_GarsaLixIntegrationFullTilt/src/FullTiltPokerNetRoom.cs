/*
 * Room for the .NET client, mirroring the .com room except for names, folder and settings section.
 * Its first-seen flag lives in a section typed for this client, so the two clients keep separate
 * values.
 */
namespace GarsaLix.Integration.FullTilt
{
    using System;
    using System.Diagnostics;
    using System.IO;

    using GarsaLix.Configuration;
    using GarsaLix.Integration.FullTilt.Configuration;

    using Properties;

    public class FullTiltPokerNetRoom : FullTiltPokerRoom
    {
        public FullTiltPokerNetRoom(FullTiltNetwork network, Process process)
            : base(network, process, "Full Tilt Poker.NET", Resources.FullTiltNetProcessName)
        {
        }

        protected override string GetAppDataDirectoryPath()
        {
            const Environment.SpecialFolder LocalAppData = Environment.SpecialFolder.LocalApplicationData;
            // Resolves to the FullTiltPoker.NET folder under the current user's local application
            // data.
            return Path.Combine(Environment.GetFolderPath(LocalAppData), "FullTiltPoker.NET");
        }

        public FullTiltNetConfigurationSection Settings
        {
            // Looked up on each access rather than kept in a field, so both accessors of
            // IsFirstTimeSeen go through this lookup.
            get { return HHSettingsManager.Default.CreateOrGetPluginSettings<FullTiltNetConfigurationSection>(); }
        }

        protected override bool IsFirstTimeSeen
        {
            get { return this.Settings.IsFirstTimeSeen; }
            set { this.Settings.IsFirstTimeSeen = value; }
        }
    }
}

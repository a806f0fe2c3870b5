/*
 * Declares the sounds configuration section. It holds on/off switches for the pocket, river and
 * win sounds, their two thresholds, a flag for loaded defaults, and one collection of enabled
 * sound files per sound. Each property reads and writes the section's value store under its
 * configuration name, so the attribute name and the indexer string must match exactly.
 */
using System;
using System.Configuration;
using System.Diagnostics;

namespace GarsaLix.Configuration
{
    public class SoundsSection : ConfigurationSection
    {
        /// <summary>
        /// The default is written as a string, and the configuration system converts it to the
        /// property's type, so an absent attribute reads as true.
        /// </summary>
        [ConfigurationProperty("SoundPocketIsEnabled", DefaultValue = "true", IsRequired = false)]
        [DebuggerNonUserCode]
        public Boolean SoundPocketIsEnabled
        {
            get { return (bool)this["SoundPocketIsEnabled"]; }
            set { this["SoundPocketIsEnabled"] = value; }
        }

        [ConfigurationProperty("SoundRiverIsEnabled", DefaultValue = "true", IsRequired = false)]
        [DebuggerNonUserCode]
        public Boolean SoundRiverIsEnabled
        {
            get { return (bool)this["SoundRiverIsEnabled"]; }
            set { this["SoundRiverIsEnabled"] = value; }
        }

        [ConfigurationProperty("SoundWinIsEnabled", DefaultValue = "true", IsRequired = false)]
        [DebuggerNonUserCode]
        public Boolean SoundWinIsEnabled
        {
            get { return (bool)this["SoundWinIsEnabled"]; }
            set { this["SoundWinIsEnabled"] = value; }
        }

        /// <summary>
        /// Set once the default sound files have been enabled, so files the user turns off later
        /// stay off.
        /// </summary>
        [ConfigurationProperty("AreDefaultsLoaded", DefaultValue = "false", IsRequired = false)]
        [DebuggerNonUserCode]
        public Boolean AreDefaultsLoaded
        {
            get { return (bool)this["AreDefaultsLoaded"]; }
            set { this["AreDefaultsLoaded"] = value; }
        }

        /// <summary>
        /// A pocket ranked this or better (1 is best, of the 169 starting hands) plays the pocket
        /// sound.
        /// </summary>
        [ConfigurationProperty("SoundPocketRanksMinimum", DefaultValue = "10", IsRequired = false)]
        [IntegerValidator(MinValue = 1, MaxValue = 169)]
        [DebuggerNonUserCode]
        public Int32 SoundPocketRanksMinimum
        {
            get { return (int)this["SoundPocketRanksMinimum"]; }
            // A value outside 1 to 169 fails the IntegerValidator, whether it is set here or read
            // from the file. That range matches the places PocketRanking.Build writes, where the
            // first hand of an order gets 1.
            set { this["SoundPocketRanksMinimum"] = value; }
        }

        /// <summary>
        /// A river equity of at least this percentage plays the river sound.
        /// </summary>
        [ConfigurationProperty("SoundRiverMinimum", DefaultValue = "90", IsRequired = false)]
        [IntegerValidator(MinValue = 0, MaxValue = 100)]
        [DebuggerNonUserCode]
        public Int32 SoundRiverMinimum
        {
            get { return (int)this["SoundRiverMinimum"]; }
            // As above, the IntegerValidator limits this value to 0 through 100.
            set { this["SoundRiverMinimum"] = value; }
        }

        /// <summary>
        /// No default is given because the configuration system supplies an empty collection when
        /// the element is absent from the file.
        /// </summary>
        [ConfigurationProperty("PocketSoundFiles", IsRequired = false)]
        public SoundFileElementCollection PocketSoundFiles
        {
            get { return (SoundFileElementCollection)this["PocketSoundFiles"]; }
        }

        [ConfigurationProperty("RiverSoundFiles", IsRequired = false)]
        public SoundFileElementCollection RiverSoundFiles
        {
            get { return (SoundFileElementCollection)this["RiverSoundFiles"]; }
        }

        [ConfigurationProperty("WinSoundFiles", IsRequired = false)]
        public SoundFileElementCollection WinSoundFiles
        {
            get { return (SoundFileElementCollection)this["WinSoundFiles"]; }
        }
    }
}

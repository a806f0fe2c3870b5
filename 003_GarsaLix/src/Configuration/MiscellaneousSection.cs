/*
 * Holds display and behaviour options loaded from a configuration section, with enum values
 * checked against their defined members and the background colour string checked by its own
 * validator. The display-choice getter repairs an unreadable stored value by writing the default
 * back. The session flag also pushes its value into ProfilingStatistics when assigned. Two
 * inverted attributes, HideHud and HidePlayerProfiles, are translated into ShowHud and
 * ShowPlayerProfiles while the section is read.
 */
using System;
using System.Configuration;

using GarsaLix.DataAccessLayer;

namespace GarsaLix.Configuration {
    public class MiscellaneousSection : ConfigurationSection {

        [ConfigurationProperty("ProbabilityDisplayChoice", DefaultValue = "Percentage")]
        [DefinedEnumValidator]
        public ProbabilityDisplayChoice ProbabilityDisplayChoice {
            get {
                // On a ConfigurationException the declared default is cast, assigned through the
                // setter so later reads succeed, and then returned.
                try {
                    return (ProbabilityDisplayChoice)this["ProbabilityDisplayChoice"]; 
                }
                catch (ConfigurationException) {
                    return this.ProbabilityDisplayChoice = (ProbabilityDisplayChoice)base.Properties["ProbabilityDisplayChoice"].DefaultValue;
                }
            }
            set { this["ProbabilityDisplayChoice"] = value; }
        }

        // Defines whether or not the HUD window will be displayed.
        [ConfigurationProperty("ShowHud", DefaultValue = "True")]
        public bool ShowHud {
            get { return (bool)this["ShowHud"]; }
            set { this["ShowHud"] = value; }
        }

        // Defines whether or not the plaer profiles windows will be displayed.
        [ConfigurationProperty("ShowPlayerProfiles", DefaultValue = "True")]
        public bool ShowPlayerProfiles {
            get { return (bool)this["ShowPlayerProfiles"]; }
            set { this["ShowPlayerProfiles"] = value; }
        }

        [ConfigurationProperty("UseCurrentSession", DefaultValue = "True")]
        public bool UseCurrentSession {
            get { return (bool)this["UseCurrentSession"]; }
            set {
                this["UseCurrentSession"] = value;
                // Keeps ProfilingStatistics in step with the setting whenever it is assigned
                // through this property.
                ProfilingStatistics.SetCurrent = value;
            }
        }

		[ConfigurationProperty("CardColorSet", DefaultValue = "TwoColor")]
		[DefinedEnumValidator]
		public ColorSet CardColorSet {
			get { return (ColorSet)this["CardColorSet"]; }
			set { this["CardColorSet"] = value; }
		}

		[ConfigurationProperty("WindowBackgroundColor", DefaultValue = "#FF408080")]
		[ColorStringValidator]
		public string WindowBackgroundColor {
			get { return (string)this["WindowBackgroundColor"]; }
			set { this["WindowBackgroundColor"] = value; }
		}

        /// <summary>
        /// Returning true marks the attribute as handled, so the section is not rejected for it.
        /// Each Hide value is inverted: HideHud="true" parses to true and gives ShowHud false,
        /// while an unparseable value such as "abc" fails TryParse and leaves the window shown. Any
        /// other unknown name falls through to the base result.
        /// </summary>
        protected override bool OnDeserializeUnrecognizedAttribute(string name, string value) {
            var result = base.OnDeserializeUnrecognizedAttribute(name, value);
            switch (name) {
                case "HidePlayerProfiles":
                    bool showPlayerProfiles;
                    ShowPlayerProfiles = !(Boolean.TryParse(value, out showPlayerProfiles)) || !showPlayerProfiles;
                    return true;
                case "HideHud":
                    bool showHud;
                    ShowHud = !(Boolean.TryParse(value, out showHud)) || !showHud;
                    return true;
            }
            return result;
        }

    }
}

/*
 * Exposes eight optional integer attributes of a configuration section as typed properties, paired
 * as a low and a high value for each of the pocket, flop, turn and river stages. Each property
 * reads and writes the base class's keyed store under the same string as its attribute name, so
 * the XML attribute, the ConfigurationProperty name and the indexer key must match. An absent
 * attribute takes the default given on its property, and a value outside 0 to 100 fails validation
 * when the section is loaded or set.
 */
using System;
using System.Configuration;
using System.Diagnostics;

namespace GarsaLix.Configuration
{
    public class EquityRankingsSection : ConfigurationSection
    {
        /// <summary>
        /// The default is written as a string and converted to Int32 from the property's type; with
        /// IsRequired false, an element that omits this attribute loads with 15 instead of failing.
        /// </summary>
        [ConfigurationProperty("PocketLow", DefaultValue = "15", IsRequired = false)]
        [IntegerValidator(MinValue = 0, MaxValue = 100)]
        [DebuggerNonUserCode]
        public Int32 PocketLow
        {
            // The stored value is boxed as Int32 because the property is declared with that type,
            // so a direct unboxing cast recovers it.
            get { return (int)this["PocketLow"]; }
            set { this["PocketLow"] = value; }
        }

        [ConfigurationProperty("PocketHigh", DefaultValue = "30", IsRequired = false)]
        [IntegerValidator(MinValue = 0, MaxValue = 100)]
        [DebuggerNonUserCode]
        public Int32 PocketHigh
        {
            get { return (int)this["PocketHigh"]; }
            set { this["PocketHigh"] = value; }
        }

        [ConfigurationProperty("FlopLow", DefaultValue = "20", IsRequired = false)]
        [IntegerValidator(MinValue = 0, MaxValue = 100)]
        [DebuggerNonUserCode]
        public Int32 FlopLow
        {
            get { return (int)this["FlopLow"]; }
            set { this["FlopLow"] = value; }
        }

        [ConfigurationProperty("FlopHigh", DefaultValue = "35", IsRequired = false)]
        [IntegerValidator(MinValue = 0, MaxValue = 100)]
        [DebuggerNonUserCode]
        public Int32 FlopHigh
        {
            get { return (int)this["FlopHigh"]; }
            set { this["FlopHigh"] = value; }
        }

        [ConfigurationProperty("TurnLow", DefaultValue = "25", IsRequired = false)]
        [IntegerValidator(MinValue = 0, MaxValue = 100)]
        [DebuggerNonUserCode]
        public Int32 TurnLow
        {
            get { return (int)this["TurnLow"]; }
            set { this["TurnLow"] = value; }
        }

        [ConfigurationProperty("TurnHigh", DefaultValue = "40", IsRequired = false)]
        [IntegerValidator(MinValue = 0, MaxValue = 100)]
        [DebuggerNonUserCode]
        public Int32 TurnHigh
        {
            get { return (int)this["TurnHigh"]; }
            set { this["TurnHigh"] = value; }
        }

        [ConfigurationProperty("RiverLow", DefaultValue = "50", IsRequired = false)]
        [IntegerValidator(MinValue = 0, MaxValue = 100)]
        [DebuggerNonUserCode]
        public Int32 RiverLow
        {
            get { return (int)this["RiverLow"]; }
            set { this["RiverLow"] = value; }
        }

        [ConfigurationProperty("RiverHigh", DefaultValue = "85", IsRequired = false)]
        [IntegerValidator(MinValue = 0, MaxValue = 100)]
        [DebuggerNonUserCode]
        public Int32 RiverHigh
        {
            get { return (int)this["RiverHigh"]; }
            set { this["RiverHigh"] = value; }
        }

    }
}

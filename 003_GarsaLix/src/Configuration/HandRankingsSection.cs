/*
 * Exposes two integer settings read from the application configuration file, each falling back to
 * its default when absent and rejected when outside 1 to 169, plus generic helpers that read or
 * write any property of the section by name.
 */
using System.Configuration;

using GarsaLix.DataAccessLayer;

namespace GarsaLix.Configuration {
    public class HandRankingsSection : ConfigurationSection {
        /// <summary>
        /// The stored object is cast directly, so T must be the property's declared type; asking
        /// for another type throws InvalidCastException.
        /// </summary>
        public T GetValue<T>(string name) {
            var v = this[name];
            return (T)v;
        }

        public void SetValue<T>(string name, T value) {
            this[name] = value;
        }

        [ConfigurationProperty("PocketRankLow", DefaultValue="85", IsRequired=false)]
        [IntegerValidator(MinValue = 1, MaxValue = 169)]
        public int PocketRankLow {
            get { return GetValue<int>("PocketRankLow"); }
            set { this["PocketRankLow"] = value; }
        }

        [ConfigurationProperty("PocketRankHigh", DefaultValue = "25", IsRequired = false)]
        [IntegerValidator(MinValue = 1, MaxValue = 169)]
        public int PocketRankHigh {
            get { return GetValue<int>("PocketRankHigh"); }
            set { this["PocketRankHigh"] = value; }
        }
    }
}

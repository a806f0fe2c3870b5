/*
 * Stores the saved left and top coordinates of the main and profile windows as doubles in a
 * configuration section, each defaulting to 0.0 when the file does not supply it. Getters go
 * through a generic helper that casts the stored object, and both helpers are public so callers
 * can read or write any property by name.
 */
using System.Configuration;

namespace GarsaLix.Configuration {
    public class WindowLocationsSection : ConfigurationSection {
        /// <summary>
        /// The cast unboxes directly, so T must be the exact declared type, here double; asking for
        /// float would throw InvalidCastException.
        /// </summary>
        public T GetValue<T>(string name) {
            var v = this[name];
            return (T)v;
        }

        public void SetValue<T>(string name, T value) {
            this[name] = value;
        }

        [ConfigurationProperty("MainWindowPositionLeft", DefaultValue = "0.0")]
        public double MainWindowPositionLeft {
            get { return GetValue<double>("MainWindowPositionLeft"); }
            set { this["MainWindowPositionLeft"] = value; }
        }

        [ConfigurationProperty("MainWindowPositionTop", DefaultValue = "0.0")]
        public double MainWindowPositionTop {
            get { return GetValue<double>("MainWindowPositionTop"); }
            set { this["MainWindowPositionTop"] = value; }
        }

        [ConfigurationProperty("ProfileWindowPositionLeft", DefaultValue = "0.0")]
        public double ProfileWindowPositionLeft {
            get { return GetValue<double>("ProfileWindowPositionLeft"); }
            set { this["ProfileWindowPositionLeft"] = value; }
        }

        [ConfigurationProperty("ProfileWindowPositionTop", DefaultValue = "0.0")]
        public double ProfileWindowPositionTop {
            get { return GetValue<double>("ProfileWindowPositionTop"); }
            set { this["ProfileWindowPositionTop"] = value; }
        }
    }
}

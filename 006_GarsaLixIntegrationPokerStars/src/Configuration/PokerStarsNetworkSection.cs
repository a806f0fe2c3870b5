using System.Configuration;
using System.Diagnostics;
using GarsaLix.Configuration;

namespace GarsaLix.Integration.PokerStars.Configuration
{
    /// <summary>
    /// Custom configuration section for the PokerStars network.
    /// </summary>
    public class PokerStarsNetworkSection : PluginConfigurationSection
    {
        const string PropertyName = "PokerStarsClients";

        /// <summary>
        /// Gets the clients.
        /// </summary>
        /// <value>
        /// The clients.
        /// </value>
        [ConfigurationProperty(PropertyName)]
        [DebuggerNonUserCode]
        public PokerStarsClientElementCollection PokerStarsClients
        {
            get
            {
                // Creates an empty collection on first access so callers never receive null.
                var clientCollection = (PokerStarsClientElementCollection)base[PropertyName];
                if (clientCollection == null)
                {
                    clientCollection = new PokerStarsClientElementCollection();
                    base[PropertyName] = clientCollection;
                }

                return clientCollection;
            }
        }
    }

    /// <summary>
    /// Represents a custom configuration element that represents
    /// a PokerStars client and associated settings.
    /// </summary>
    public class PokerStarsClientElement : ConfigurationElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PokerStarsClientElement"/> class.
        /// </summary>
        public PokerStarsClientElement()
        {
            // This constructor is needed for ConfigurationElementCollection<T>
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PokerStarsClientElement"/> class.
        /// </summary>
        /// <param name="clientId">The client id.</param>
        public PokerStarsClientElement(string clientId)
        {
            this.ClientId = clientId;
        }

        /// <summary>
        /// The client id off of which to match
        /// </summary>
        [ConfigurationProperty("ClientId", IsRequired = true, IsKey = true)]
        public string ClientId
        {
            get
            {
                return this["ClientId"] as string;
            }
            set
            {
                this["ClientId"] = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is first time seen.
        /// </summary>
        /// <value>
        /// 	<pre>True</pre> if this instance is first time seen; otherwise, <pre>false</pre>.
        /// </value>
        [ConfigurationProperty("IsFirstTimeSeen", DefaultValue = "True", IsRequired = false)]
        [DebuggerNonUserCode]
        public bool IsFirstTimeSeen
        {
            get
            {
                // A missing or non-boolean value reads as false, even though the declared default
                // is "True".
                var value = this["IsFirstTimeSeen"] as bool?;

                if (!value.HasValue)
                {
                    return false;
                }

                return value.GetValueOrDefault();
            }
            set
            {
                this["IsFirstTimeSeen"] = value;
            }
        }
    }
}

using System;
using GarsaLix.Integration;
using GarsaLix.Linq;

namespace GarsaLix.Wpf.Feedback {
    ///<summary>
    /// Provides a simple way to serialize the 'essential' parts of the network manager for debugging purposes.
    ///</summary>
    public class NetworkManagerStatus {
        /// <summary>
        /// Returns null for a null manager. A failure while copying is captured in
        /// NetworkManagerLoadException instead of being thrown, so a report can still be built.
        /// </summary>
        public static NetworkManagerStatus FromNetworkManager(PokerNetworkManager nm) {
            if (nm == null) { return null; }
            try {
                return new NetworkManagerStatus() {
                    Networks = nm.Networks.CopyTransform(NetworkStatus.FromNetwork),
                    Profiles = PlayerProfileStatusCollection.FromPlayerProfiles(nm.Profiles.Copy()),
                };
            } catch (Exception ex) {
                // Networks and Profiles stay null here; only the exception is set.
                return new NetworkManagerStatus() {
                    NetworkManagerLoadException = ex
                };
            }
        }

        ///<summary>
        /// Gets or sets the exception raised while reading the network manager.
        ///</summary>
        public Exception NetworkManagerLoadException { get; set; }
        
        /// <summary>
        /// Gets or sets an array of <see cref="NetworkStatus"/> elements.
        /// </summary>
        public NetworkStatus[] Networks { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="PlayerProfileStatusCollection"/>, which is a collection of <see cref="PlayerProfileStatus"/> elements.
        /// </summary>
        public PlayerProfileStatusCollection Profiles { get; set; }
    }
}

/*
 * Snapshots a poker network's name, rooms and enabled flag into a status object. A null network
 * gives null. Any exception thrown while reading the network is caught and stored in
 * NetworkStatusLoadException, so callers receive an object with default fields instead of a crash.
 */
namespace GarsaLix.Wpf.Feedback
{
    using System;
    using GarsaLix.Integration;
    using GarsaLix.Linq;

    public class NetworkStatus
    {
        public Exception NetworkStatusLoadException { get; set; }

        public string Name { get; set; }

        public RoomStatus[] Rooms { get; set; }

        public bool IsEnabled { get; set; }

        public static NetworkStatus FromNetwork(PokerNetwork network)
        {
            if (network == null) return null;
            try
            {
                NetworkStatus result = new NetworkStatus();
                result.Name = network.Name;
                // Each room is converted separately through RoomStatus.FromRoom.
                result.Rooms = network.Rooms.CopyTransform(RoomStatus.FromRoom);
                result.IsEnabled = network.IsEnabled;
                return result;
            }
            // Producing this metadata should *not* crash.
            catch (Exception e)
            {
                // A fresh object is built so that fields already set on the failed attempt are not
                // returned.
                NetworkStatus result = new NetworkStatus();
                result.NetworkStatusLoadException = e;
                return result;
            }
        }
    }
}

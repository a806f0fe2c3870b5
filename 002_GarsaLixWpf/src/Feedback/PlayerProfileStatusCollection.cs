/*
 * Collection of player profile statuses, built by converting each PlayerProfile through
 * PlayerProfileStatus.FromPlayerProfile.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GarsaLix.Integration;

namespace GarsaLix.Wpf.Feedback
{
    public class PlayerProfileStatusCollection : Collection<PlayerProfileStatus>
    {
        public PlayerProfileStatusCollection()
        {
        }

        public PlayerProfileStatusCollection(IList<PlayerProfileStatus> profileStatuses)
            : base(profileStatuses)
        {
        }

        public static PlayerProfileStatusCollection FromPlayerProfiles(IEnumerable<PlayerProfile> profiles)
        {
            // A null input gives null, not an empty collection. ToArray takes a snapshot, so later
            // changes to the source aren't seen.
            if (profiles == null)
                return null;
            return new PlayerProfileStatusCollection(profiles.Select(p => PlayerProfileStatus.FromPlayerProfile(p)).ToArray());
        }
    }
}

/*
 * Copies a player profile's name and hand count into a status object, returning null for a null
 * profile.
 */
namespace GarsaLix.Wpf.Feedback
{
    using GarsaLix.Integration;

    public class PlayerProfileStatus
    {
        public string Name { get; set; }

        public int HandCount { get; set; }

        public static PlayerProfileStatus FromPlayerProfile(PlayerProfile profile)
        {
            if (profile == null) return null;
            return new PlayerProfileStatus { Name = profile.Name, HandCount = profile.HandCount };
        }
    }
}

/*
 * Immutable key naming one player's statistics by player id, site and limit type, with value
 * equality and a matching hash so two keys with the same three values compare and hash alike.
 */
using System;

namespace GarsaLix.DataAccessLayer
{
    public class PlayerStatsId
    {
        public readonly String PlayerId;
        public readonly int SiteId;
        public readonly int LimitType;

        public PlayerStatsId(String playerId, int siteId, int limitType)
        {
            PlayerId = playerId;
            SiteId = siteId;
            LimitType = limitType;

        }
        public override bool Equals(object obj)
        {
            PlayerStatsId p = (PlayerStatsId)obj;

            return PlayerId == p.PlayerId && SiteId == p.SiteId && LimitType == p.LimitType;
        }
        public override int GetHashCode()
        {
            // The hash is 32 × the PlayerId hash + SiteId, then × 31 + LimitType; e.g. a hash of
            // 1, site 2 and limit 3 gives (32 + 2) × 31 + 3 = 1057.
            int result = PlayerId.GetHashCode();
            result = result + 31 * result + SiteId;
            result = 31 * result + LimitType;
            return result;
        }

        public override string ToString()
        {
            return string.Format(@"PlayerId: {0} SiteId: {1} LimitType: {2}", PlayerId, SiteId, LimitType);
        }
    }
}

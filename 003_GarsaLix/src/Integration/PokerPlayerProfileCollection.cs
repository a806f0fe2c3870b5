/*
 * Keeps an ordered, observable list of player profiles together with a dictionary index from
 * PlayerStatsId to profile, so a profile can be found by its id without scanning the list. Each
 * insert, remove, replace and clear override changes the index and the list together while holding
 * a lock on the dictionary. Ids must be unique: an insert whose id is already indexed throws
 * before the list is touched.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using GarsaLix.Collections;
using GarsaLix.DataAccessLayer;

namespace GarsaLix.Integration
{
    public class PokerPlayerProfileCollection : BlockingObservableCollection<PlayerProfile>
    {
        /// <summary>
        /// Holds the same profiles as Items, keyed by each profile's PlayerStatsId; the overrides
        /// below keep the two in step.
        /// </summary>
        private Dictionary<PlayerStatsId, PlayerProfile> _playersById;
        
        /// <exception cref="KeyNotFoundException"/>
        public PlayerProfile this[PlayerStatsId playerStatsId]
        {
            get
            {
                Contract.Requires<ArgumentNullException>(playerStatsId != null, "playerStatsId");
                
                // The dictionary indexer throws KeyNotFoundException when no profile with this id
                // has been added.
                PlayerProfile result = _playersById[playerStatsId];
                Contract.Assume(result != null);
                return result;
            }
        }
        
        public bool ContainsKey(PlayerStatsId playerStatsId)
        {
            return _playersById.ContainsKey(playerStatsId);
        }

        public bool TryGetValue(PlayerStatsId playerStatsId, out PlayerProfile player)
        {
            return _playersById.TryGetValue(playerStatsId, out player);
        }
        
        public System.Collections.Generic.ICollection<PlayerStatsId> PlayerStatIds
        {
            // Returns the dictionary's live key collection, so it shows later adds and removes
            // rather than a snapshot.
            get { return _playersById.Keys; }
        }

        public PokerPlayerProfileCollection()
            : base()
        {
            _playersById = new Dictionary<PlayerStatsId, PlayerProfile>();
        }
        
        #region PokerPlayerCollection Members

        protected override void InsertItem(int index, PlayerProfile item)
        {
            lock (_playersById)
            {
                // The index is updated first, so a duplicate id throws before base.InsertItem runs
                // and the list is left as it was.
                AttachItem(item);
                
                base.InsertItem(index, item);
            }
        }

        protected override void RemoveItem(int index)
        {
            Contract.Requires(index >= 0);
            Contract.Requires(index < Items.Count);
            
            lock (_playersById)
            {
                // The profile has to be read before base.RemoveItem shifts the list, because its
                // id is what gets removed from the index.
                PlayerProfile replacedItem = Items[index];
                Contract.Assert(replacedItem != null);
                DetachItem(replacedItem);

                base.RemoveItem(index);
            }
        }
        
        private void AttachItem(PlayerProfile item)
        {
            Contract.Requires<ArgumentNullException>(item != null, "item");
            
            if (_playersById.ContainsKey(item.PlayerStatsId))
                throw new ArgumentException("Duplicate Key");
                
            _playersById.Add(item.PlayerStatsId, item);
        }
        
        private void DetachItem(PlayerProfile item)
        {
            Contract.Requires<ArgumentNullException>(item != null, "item");
            
            _playersById.Remove(item.PlayerStatsId);
        }

        protected override void SetItem(int index, PlayerProfile item)
        {   Contract.Requires(index >= 0 && index < Items.Count);
            lock (_playersById)
            {
                PlayerProfile player = base.Items[index];
                // Detaching the old profile first lets a replacement that carries the same id pass
                // the duplicate check in AttachItem.
                DetachItem(player);
                AttachItem(item);
                
                base.SetItem(index, item);
            }
        }
        
        protected override void ClearItems()
        {
            lock (_playersById)
            {
                base.ClearItems();
                _playersById.Clear();
            }
        }
        
        #endregion
    }
}

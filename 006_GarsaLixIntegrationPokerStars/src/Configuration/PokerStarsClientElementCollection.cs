/*
 * Keeps per-client configuration elements keyed by each element's ClientId, and hands callers the
 * element for a key, creating and adding one the first time that key is asked for.
 */
using System;
using System.Configuration;
using GarsaLix.Configuration;

namespace GarsaLix.Integration.PokerStars.Configuration
{
    public  class PokerStarsClientElementCollection : ConfigurationElementCollection<String, PokerStarsClientElement>
    {
        protected override string GetElementKey(PokerStarsClientElement element)
        {
            return element.ClientId;
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new PokerStarsClientElement();
        }

        /// <summary>
        /// An existing element is returned as stored; otherwise a new element is built from the key
        /// and added before it is returned, so callers always get an element that belongs to the
        /// collection.
        /// </summary>
        public PokerStarsClientElement GetOrCreateElement(String key)
        {
            if (Contains(key))
            {
                return BaseGet(key) as PokerStarsClientElement;
            }
            var newEl = new PokerStarsClientElement(key);
            Add(newEl);
            return newEl;
        }
    }
}

using System;
using System.Diagnostics.Contracts;
using GarsaLix.Collections;

namespace GarsaLix.Integration
{
    public class ReadOnlyPokerPlayerCollection : BlockingReadOnlyObservableCollection<PokerPlayer>
    {
        /// <param name="list">The collection that should be read-only.</param>
        public ReadOnlyPokerPlayerCollection(PokerPlayerCollection list)
            : base(list)
        {
            Contract.Requires<ArgumentNullException>(list != null, "list");
        }
    }
}

using System;
using System.Diagnostics.Contracts;
using GarsaLix.Collections;

namespace GarsaLix.Integration
{
    public class ReadOnlyPokerTableCollection : BlockingReadOnlyObservableCollection<PokerTable>
    {
        /// <param name="list">The collection that should be read-only.</param>
        public ReadOnlyPokerTableCollection(PokerTableCollection list)
            : base(list)
        {
            Contract.Requires<ArgumentNullException>(list != null, "list");
        }
    }
}

using System;

namespace GarsaLix.Integration
{
    /// <summary>
    /// Reads a poker table window: its title and the dealer messages shown in its chat.
    /// "err" from GetTitle or GetDealerMessage means the window can no longer be read; null or an
    /// empty string from GetDealerMessage means there is no new message.
    /// </summary>
    public abstract class AutoRead
    {
        private IntPtr _handle;

        protected AutoRead(IntPtr handle)
        {
            _handle = handle;
        }

        /// <summary>
        /// Gets the handle of the table window that is read.
        /// </summary>
        public IntPtr Handle
        {
            get { return _handle; }
        }

        public abstract string GetTitle();
        public abstract bool Initialize();
        public abstract string GetDealerMessage();
    }
}

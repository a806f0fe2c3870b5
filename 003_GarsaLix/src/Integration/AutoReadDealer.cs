/*
 * Adapts an AutoRead source to the Dealer type. The constructor initializes the source once, and
 * Title and GetMessages read from it on demand. Dispose passes disposal on only when the source
 * implements IDisposable.
 */
namespace GarsaLix.Integration
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    public class AutoReadDealer : Dealer
    {
        private AutoRead ar;
        public AutoReadDealer(AutoRead ar)
        {
            Contract.Requires<ArgumentNullException>(ar != null, "ar");
            this.ar = ar;
            ar.Initialize();
        }
        public override string Title
        {
            get { return ar.GetTitle(); }
        }
        public override IEnumerable<string> GetMessages()
        {
            // Polls until the source returns "err". A null result is skipped and the source is
            // asked again, and every other string is yielded.
            while (true)
            {
                string line = this.ar.GetDealerMessage();
                if(line != null && line != "err")
                    yield return line;
                if(line == "err")
                    break;
            }
        }
        #region IDisposable Members
        public void Dispose()
        {
            if (ar is IDisposable)
                ((IDisposable)(object)ar).Dispose();
        }
        #endregion
    }
}

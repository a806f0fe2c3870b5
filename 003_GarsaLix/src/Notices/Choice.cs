/*
 * Pairs a displayable Inline message with the action to run when the choice is picked; Activate
 * calls that action.
 */
namespace GarsaLix.Notices
{
    using System;
    using System.Windows.Documents;
    using System.Diagnostics.Contracts;
    public class Choice
    {
        private Action _chosen;
        private Inline _message;
        public Choice(Inline message, Action action)
        {
            // Both arguments are required to be non-null, and a null is reported as
            // ArgumentNullException.
            Contract.Requires<ArgumentNullException>(message != null, "message");
            Contract.Requires<ArgumentNullException>(action != null, "action");
            this._message = message;
            this._chosen = action;
        }
        public void Activate()
        {
            this._chosen();
        }
        public Inline Message { get { return this._message; } }
    }
}

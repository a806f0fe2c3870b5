/*
 * A notice that carries a message and title plus a fixed, read-only list of choices given at
 * construction; the choices array must not be null.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.Diagnostics.Contracts;
using System.Windows.Documents;

namespace GarsaLix.Notices
{
    public class MultipleChoiceNotice : Notice
    {
        public MultipleChoiceNotice(Inline message, string title, params Choice[] choices)
            : base(message, title) 
        {
            Contract.Requires<ArgumentNullException>(choices != null, "choices");

            // The wrapper is read-only to consumers, but it wraps the caller's array rather than
            // copying it.
            _choices = new ReadOnlyCollection<Choice>(choices);
        }

        private ReadOnlyCollection<Choice> _choices;
        public ReadOnlyCollection<Choice> Choices { get { return _choices; } }
    }
}

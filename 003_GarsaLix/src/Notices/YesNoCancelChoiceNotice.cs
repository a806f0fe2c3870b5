/*
 * Builds a three-button notice with choices labelled Yes, No and Cancel, each running the matching
 * action. A null action is swapped for an empty lambda, so picking any choice always has something
 * to call.
 */
using System;
using System.Windows.Documents;

namespace GarsaLix.Notices
{
    public class YesNoCancelChoiceNotice : MultipleChoiceNotice
    {
        /// <summary>
        /// The choices are passed to the base in Yes, No, Cancel order.
        /// </summary>
        public YesNoCancelChoiceNotice(
            Inline message, string title,
            Action yesAction, Action noAction, Action cancelAction
            )
            : base(message, title,
                   new Choice(
                        new Run("Yes"),
                        yesAction ?? (() => { /*No operation*/})
                    ),
                   new Choice(
                        new Run("No"),
                        noAction ?? (() => { /*No operation*/})
                    ),
                   new Choice(
                        new Run("Cancel"),
                        cancelAction ?? (() => { /*No operation*/})
                    )
                  )
        {
        }
    }
}

/*
 * Builds a two-choice notice labelled Yes and No; a null action becomes an empty delegate, so that
 * choice just does nothing.
 */
using System;
using System.Windows.Documents;

namespace GarsaLix.Notices
{
  public class YesNoChoiceNotice : MultipleChoiceNotice
  {
    public YesNoChoiceNotice(Inline message, string title, Action yesAction, Action noAction)
      : base(message, title, new Choice[]
        {
          new Choice(new Run("Yes"), yesAction ?? delegate { }),
          new Choice(new Run("No"), noAction ?? delegate { }),
        })
    {

    }
  }
}

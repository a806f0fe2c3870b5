/*
 * A notice built with an empty text run and an empty string, both passed straight to the Notice
 * base constructor.
 */
using System.Diagnostics.Contracts;
using System.Windows.Documents;

namespace GarsaLix.Notices
{
    public class UnregisteredNotice : Notice 
    {
        public UnregisteredNotice() : base(new Run(), "") { }
    }
}

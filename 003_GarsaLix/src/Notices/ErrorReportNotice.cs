namespace GarsaLix.Notices
{
    using System;
    using System.Windows.Documents;
    /// <summary>
    /// A notice carrying an exception for the error report window; the message is the exception's.
    /// </summary>
    public class ErrorReportNotice : Notice
    {
        private Exception _exception;
        public Exception Exception { get { return this._exception; } }
        public ErrorReportNotice(Exception exception, string title)
            : base(new Run(exception.Message), title)
        {
            this._exception = exception;
        }
    }
}

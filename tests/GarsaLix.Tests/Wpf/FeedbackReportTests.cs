/*
 * Builds a report for a caught exception and checks the text the report gathers, and that Save
 * writes exactly that text. It also checks the per-field validation the report exposes through its
 * string indexer, which gives null for a field with no error.
 */
using System;
using System.IO;
using System.Reflection;
using GarsaLix.Wpf.Feedback;
using Xunit;

namespace GarsaLix.Tests.Wpf
{
    // The error report window's report, below the window: the message gathered for an exception,
    // its text as shown and saved, and the e-mail check behind the Send button.
    public class FeedbackReportTests
    {
        private static FeedbackMessage ExceptionMessage()
        {
            Exception caught;
            // The exception is really thrown and caught, so it carries a stack trace. The extra
            // Data entry is set so the test can check that such entries reach the report text.
            try { throw new InvalidOperationException("table went away"); }
            catch (Exception ex) { ex.Data["Caught By"] = "test"; caught = ex; }

            return new FeedbackMessage
            {
                ProductName = "GarsaLix Calculator",
                ProductVersion = new Version(1, 2),
                FeedbackType = FeedbackType.Exception,
                Exception = ExceptionDetails.FromException(caught),
                EnvironmentInfo = EnvironmentInformation.CreateStandard(),
            };
        }

        // FeedbackReport's constructor is internal to the exe (the report windows call it).
        private static FeedbackReport NewReport(FeedbackMessage message)
        {
            // NonPublic binding lets Activator find that constructor. A change to its signature
            // would show only at run time, as a MissingMethodException.
            return (FeedbackReport)Activator.CreateInstance(typeof(FeedbackReport),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { message }, null);
        }

        [Fact]
        public void ErrorReportDescribesTheExceptionAndIsSaved()
        {
            var report = NewReport(ExceptionMessage());

            string text = report.MachineInformation;
            Assert.Contains("ExceptionType=System.InvalidOperationException", text);
            Assert.Contains("table went away", text);
            Assert.Contains("Caught By", text);
            Assert.Contains("FeedbackType=Exception", text);
            Assert.Contains("CLRVersion=", text);
            // Unset user fields are left out of the report.
            Assert.DoesNotContain("UserMessage=<null>", text);
            Assert.DoesNotContain("ResponseEmail=<null>", text);

            // A Guid name keeps parallel runs from sharing a file. The finally block deletes the
            // file even when an assert fails.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "-error.log");
            try
            {
                report.Save(path);
                Assert.Equal(text, File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void OnlyABadEmailIsAnError()
        {
            var report = NewReport(ExceptionMessage());

            Assert.Null(report["UserEmail"]);
            // Setting the address trims the surrounding spaces, and a well-formed address gives no
            // error.
            report.UserEmail = "  player@example.com ";
            Assert.Equal("player@example.com", report.UserEmail);
            Assert.Null(report["UserEmail"]);
            // An address without an @ gives an error text, while the user message, left unset,
            // gives none.
            report.UserEmail = "player-at-example";
            Assert.NotNull(report["UserEmail"]);
            Assert.Null(report["UserMessage"]);
        }
    }
}

/*
 * Window that shows a feedback report built from a FeedbackMessage and binds that report as its
 * data. As soon as it opens, it writes the report to an error log. Sending disables both buttons
 * and shows the log path if the send fails; the window closes either way.
 */
#region
using System;
using System.IO;
using System.Windows;
using GarsaLix.Wpf.Feedback;
#endregion

namespace GarsaLix.Wpf
{
    /// <summary>
    /// Interaction logic for ErrorReportWindow.xaml
    /// </summary>
    public partial class ErrorReportWindow
    {
        /// <summary>
        /// The path is joined by plain concatenation, so the log lands inside the app data folder
        /// only when AppDataPath ends with a path separator.
        /// </summary>
        private static string _errorLogPath = PokerCalculator.AppDataPath + "error.log";
        private readonly FeedbackMessage _message;
        private readonly FeedbackReport _report;
        private readonly string _sendErrorManuallyText;

        public ErrorReportWindow(FeedbackMessage message)
        {
            _sendErrorManuallyText = "Failed to send because of permissions or network problems. Please manually send the error report to support@feedback.example located at: " + _errorLogPath;
            InitializeComponent();
            _message = message;
            DataContext = _report = new FeedbackReport(message);
            try
            {
                // The folder is created first so Save has somewhere to write. Only IOException is
                // caught, so the window still opens when the log can't be written for that reason.
                Directory.CreateDirectory(PokerCalculator.AppDataPath);
                _report.Save(_errorLogPath);
            }
            catch (IOException)
            {
            }
        }

        private void SendError_Click(object sender, EventArgs e)
        {
            string userEmail = _report["UserEmail"];
            if (userEmail != null)
            {
                MessageBox.Show(userEmail, "Garsalix", MessageBoxButton.OK);
                return;
            }
            // Both buttons are disabled before sending so neither can be clicked again while Send
            // runs.
            SendError.IsEnabled = false;
            DontSend.IsEnabled = false;
            try
            {
                _report.Send();
            }
            catch (Exception)
            {
                MessageBox.Show(_sendErrorManuallyText, "GarsaLix Failed To Send Report", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                Close();
            }
        }

        private void DontSend_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}

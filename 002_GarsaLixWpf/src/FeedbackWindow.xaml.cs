/*
 * Shows a FeedbackReport built from a FeedbackMessage as the window's data context and saves it to
 * feedback.log in the application data folder as soon as the window opens. The send button checks
 * the report and then sends it, falling back to the saved file on failure. The parameterless
 * constructor builds the standard message for the assembly that holds PokerCalculator.
 */
namespace GarsaLix.Wpf
{
    using GarsaLix.Wpf.Feedback;
    using System;
    using System.Windows;
    using System.IO;

    public partial class FeedbackWindow : Window
    {
        FeedbackMessage _message;
        FeedbackReport _report;

        public FeedbackWindow()
            : this(FeedbackMessage.CreateStandard(typeof(PokerCalculator).Assembly))
        {
            
        }

        public FeedbackWindow(FeedbackMessage message)
        {
            this.InitializeComponent();
            _message = message;
            this.DataContext = _report = new FeedbackReport(message);

            try
            {
                // The folder is created before Save writes into it. Only IOException is swallowed,
                // so other errors, such as UnauthorizedAccessException, escape the constructor.
                Directory.CreateDirectory(PokerCalculator.AppDataPath);
                _report.Save(_feedbackPath);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// The path is built by plain concatenation, so AppDataPath must end with a path separator.
        /// </summary>
        static string _feedbackPath = PokerCalculator.AppDataPath + "feedback.log";
        string _sendErrorManuallyText = @"Failed to send because of permissions or network problems. Please manually send your feedback to feedback@cardodds.example; it has been saved to: " + _feedbackPath;

        private void SendError_Click(object sender, EventArgs e)
        {
            // If the report yields a string for "UserEmail", that text is shown and nothing is
            // sent.
            if (_report["UserEmail"] is string output)
            {
                MessageBox.Show(output, "Garsalix");
            }
            else if (string.IsNullOrEmpty(_report.UserMessage))
            {
                MessageBox.Show(
@"Please let us know what you have to say;" + Environment.NewLine + 
@"we can't read minds, so a blank message" + Environment.NewLine + 
@"won't tell us much.", "Garsalix");
            }
            else
            {
                // Both buttons are disabled so that no second click arrives while Send runs.
                SendError.IsEnabled = false;
                DontSend.IsEnabled = false;

                try
                {
                    _report.Send();
                }
                catch (Exception)
                {
                    MessageBox.Show(_sendErrorManuallyText, "GarsaLix Failed To Send Feedback", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                finally
                {
                    // The window closes whether or not sending succeeded. After a failure this
                    // happens once the error box is dismissed.
                    this.Close();
                }
            } 
        }

        private void DontSend_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}

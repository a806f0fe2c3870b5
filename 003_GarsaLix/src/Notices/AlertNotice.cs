/*
 * Extends Notice with a MessageBoxImage chosen at construction, kept alongside the message and
 * title passed to the base and exposed read-only through Image.
 */
namespace GarsaLix.Notices
{
    using System.Windows;
    using System.Windows.Documents;
    using System.Diagnostics.Contracts;
    public class AlertNotice : Notice
    {
        private MessageBoxImage _image;
        public MessageBoxImage Image { get { return this._image; } }
        public AlertNotice(Inline message, string title, MessageBoxImage image)
            : base(message, title)
        {
            this._image = image;
        }
    }
}

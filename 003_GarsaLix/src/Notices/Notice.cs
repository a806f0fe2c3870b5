/*
 * Base for notices that carry a title and an inline message and can be closed only once. Close
 * moves IsClosed from false to true, which raises PropertyChanged for IsClosed and then the Closed
 * event. Later calls find the value unchanged and raise nothing, and nothing can set it back to
 * false.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Windows.Documents;
using GarsaLix.Integration;

namespace GarsaLix.Notices {
    public abstract class Notice : INotifyPropertyChanged {
        private string _title;
        private Inline _message;
        private bool _IsClosed;

        public event EventHandler Closed;

        protected Notice(Inline message, string title) {
            _message = message;
            _title = title;
        }

        public string Title { get { return _title; } }
        public Inline Message { get { return _message; } }

        public bool IsClosed {
            get { return _IsClosed; }
            private set {
                if (_IsClosed != value) {
                    _IsClosed = value;
                    OnPropertyChanged("IsClosed");

                    if (value) {
                        OnClosed(EventArgs.Empty);
                    }
                }
            }
        }
        public void Close() {
            IsClosed = true;
        }
        protected virtual void OnClosed(EventArgs e) {
            var h = Closed;
            if (h != null) h(this, e);
        }


        #region Implementation of PropertyChangedEventHandler
        protected void OnPropertyChanged(string propertyName) {
            // The name must be non-empty. The args object is fetched from
            // PropertyChangedHelper.Cache by name rather than built on each call.
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(propertyName));

            OnPropertyChanged(PropertyChangedHelper.Cache[propertyName]);
        }
        protected void OnPropertyChanged(PropertyChangedEventArgs e) {
            Contract.Requires<ArgumentNullException>(e != null);

            var h = PropertyChanged;
            if (h != null) h(this, e);
        }
        /// <summary>
        /// NonSerialized keeps subscribed handlers out of any serialized copy of the notice.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}

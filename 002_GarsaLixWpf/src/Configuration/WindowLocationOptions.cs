/*
 * Exposes the stored left and top positions of the main and profile windows as bindable properties
 * over a WindowLocationsSection. Every getter reads the section directly, and every setter writes
 * to it. A setter raises PropertyChanged only when the new value differs from the stored one. The
 * string overload of OnPropertyChanged looks up event args by property name and passes them to the
 * overload that raises the event.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using GarsaLix.Configuration;
using GarsaLix.Integration;

namespace GarsaLix.Wpf.Configuration
{
    public class WindowLocationOptions : INotifyPropertyChanged
    {
        /// <summary>
        /// Acts as the only backing store, so a change made to the section elsewhere shows through
        /// the getters but raises no event.
        /// </summary>
        private WindowLocationsSection _locations;

        /// <summary>
        /// The section is kept as given; each property dereferences it, so it must be non-null
        /// before any property is read or set.
        /// </summary>
        public WindowLocationOptions(WindowLocationsSection generalSection)
        {
            _locations = generalSection;
        }

        public Double MainWindowPositionLeft
        {
            get { return _locations.MainWindowPositionLeft; }
            set
            {
                // Setting 100.0 when 100.0 is stored raises nothing. NaN never compares equal, so
                // assigning NaN always writes and notifies.
                if (_locations.MainWindowPositionLeft != value)
                {
                    _locations.MainWindowPositionLeft = value;
                    OnPropertyChanged("MainWindowPositionLeft");
                }
            }
        }

        public Double MainWindowPositionTop
        {
            get { return _locations.MainWindowPositionTop; }
            set
            {
                if (_locations.MainWindowPositionTop != value)
                {
                    _locations.MainWindowPositionTop = value;
                    OnPropertyChanged("MainWindowPositionTop");
                }
            }
        }

        public Double ProfileWindowPositionLeft
        {
            get { return _locations.ProfileWindowPositionLeft; }
            set
            {
                if (_locations.ProfileWindowPositionLeft != value)
                {
                    _locations.ProfileWindowPositionLeft = value;
                    OnPropertyChanged("ProfileWindowPositionLeft");
                }
            }
        }

        public Double ProfileWindowPositionTop
        {
            get { return _locations.ProfileWindowPositionTop; }
            set
            {
                if (_locations.ProfileWindowPositionTop != value)
                {
                    _locations.ProfileWindowPositionTop = value;
                    OnPropertyChanged("ProfileWindowPositionTop");
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // Declares the precondition that the name is neither null nor empty.
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(propertyName));
            // The name is used as a key into PropertyChangedHelper.Cache, so it must match one of
            // the property names above.
            OnPropertyChanged(PropertyChangedHelper.Cache[propertyName]);
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            Contract.Requires<ArgumentNullException>(e != null);
            // The event field is null while there are no subscribers, so raising it without this
            // check would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}

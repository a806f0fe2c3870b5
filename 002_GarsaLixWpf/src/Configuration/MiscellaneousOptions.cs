/*
 * Exposes four display settings of a MiscellaneousSection as bindable properties that write
 * straight through to the section. Each setter compares with the section's current value and
 * raises PropertyChanged only on a real change, so assigning the current value raises nothing. The
 * event arguments come from PropertyChangedHelper.Cache by property name rather than being built
 * for each change.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using GarsaLix.Configuration;
using GarsaLix.Integration;

namespace GarsaLix.Wpf.Configuration
{
    /// <summary>
    /// Exposes the values held in a MiscellaneousSection and raises PropertyChanged when one of
    /// them changes.
    /// </summary>
    public class MiscellaneousOptions : INotifyPropertyChanged
    {
        /// <summary>
        /// The section is the only storage; changes made to it elsewhere show in the getters but
        /// raise no event.
        /// </summary>
        private MiscellaneousSection _section;

        public MiscellaneousOptions(MiscellaneousSection miscellaneousSection)
        {
            _section = miscellaneousSection;
        }

        public ProbabilityDisplayChoice ProbabilityDisplayChoice
        {
            get { return _section.ProbabilityDisplayChoice; }
            set
            {
                if (_section.ProbabilityDisplayChoice != value)
                {
                    _section.ProbabilityDisplayChoice = value;
                    OnPropertyChanged("ProbabilityDisplayChoice");
                }
            }
        }

        public bool ShowHud
        {
            get { return _section.ShowHud; }
            set
            {
                if (_section.ShowHud != value)
                {
                    _section.ShowHud = value;
                    OnPropertyChanged("ShowHud");
                }
            }
        }

        public bool ShowPlayerProfiles
        {
            get { return _section.ShowPlayerProfiles; }
            set
            {
                if (_section.ShowPlayerProfiles != value)
                {
                    _section.ShowPlayerProfiles = value;
                    OnPropertyChanged("ShowPlayerProfiles");
                }
            }
        }

        public String WindowBackgroundColor
        {
            get { return _section.WindowBackgroundColor; }
            set
            {
                // String != compares contents, so assigning an equal string raises nothing.
                if (_section.WindowBackgroundColor != value)
                {
                    _section.WindowBackgroundColor = value;
                    OnPropertyChanged("WindowBackgroundColor");
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The name must match the property's name exactly, since bindings listen by name.
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(propertyName));
            OnPropertyChanged(PropertyChangedHelper.Cache[propertyName]);
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            Contract.Requires<ArgumentNullException>(e != null);
            // The handler is copied first, so a subscriber leaving between the null check and the
            // call can't make it null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}

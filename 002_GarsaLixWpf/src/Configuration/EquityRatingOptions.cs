/*
 * Exposes the eight integer low/high bounds of an EquityRankingsSection to data binding, reading
 * and writing straight through to that section so it holds the only copy of each value. Every
 * setter compares before writing and raises PropertyChanged only on a real change, using event
 * args looked up by property name from a shared cache. A static list of preview cards is built
 * once per process and offered through an instance property, so all instances share it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;

using GarsaLix.Configuration;
using GarsaLix.Integration;

namespace GarsaLix.Wpf.Configuration
{
    public class EquityRatingOptions : INotifyPropertyChanged
    {
        public EquityRatingOptions(EquityRankingsSection ratingColorSection)
        {
            _section = ratingColorSection;
        }

        /// <summary>
        /// Backing store for all eight bound properties; the class keeps no copies, so changes made
        /// to the section elsewhere are read back here but raise no PropertyChanged.
        /// </summary>
        private EquityRankingsSection _section;

        public int PocketLow
        {
            get { return _section.PocketLow; }
            set
            {
                // Skipping equal values avoids a redundant notification, such as when a binding
                // writes back the value it just read; values are stored as given, with no tie to
                // PocketHigh.
                if (_section.PocketLow != value)
                {
                    _section.PocketLow = value;
                    OnPropertyChanged("PocketLow");
                }
            }
        }

        public int PocketHigh
        {
            get { return _section.PocketHigh; }
            set
            {
                if (_section.PocketHigh != value)
                {
                    _section.PocketHigh = value;
                    OnPropertyChanged("PocketHigh");
                }
            }
        }

        public int FlopLow
        {
            get { return _section.FlopLow; }
            set
            {
                if (_section.FlopLow != value)
                {
                    _section.FlopLow = value;
                    OnPropertyChanged("FlopLow");
                }
            }
        }

        public int FlopHigh
        {
            get { return _section.FlopHigh; }
            set
            {
                if (_section.FlopHigh != value)
                {
                    _section.FlopHigh = value;
                    OnPropertyChanged("FlopHigh");
                }
            }
        }

        public int TurnLow
        {
            get { return _section.TurnLow; }
            set
            {
                if (_section.TurnLow != value)
                {
                    _section.TurnLow = value;
                    OnPropertyChanged("TurnLow");
                }
            }
        }

        public int TurnHigh
        {
            get { return _section.TurnHigh; }
            set
            {
                if (_section.TurnHigh != value)
                {
                    _section.TurnHigh = value;
                    OnPropertyChanged("TurnHigh");
                }
            }
        }

        public int RiverLow
        {
            get { return _section.RiverLow; }
            set
            {
                if (_section.RiverLow != value)
                {
                    _section.RiverLow = value;
                    OnPropertyChanged("RiverLow");
                }
            }
        }

        public int RiverHigh
        {
            get { return _section.RiverHigh; }
            set
            {
                if (_section.RiverHigh != value)
                {
                    _section.RiverHigh = value;
                    OnPropertyChanged("RiverHigh");
                }
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static EquityRatingOptions()
        {
            // Runs once before the type is first used, so GetPreviewCards is evaluated a single
            // time and its result is shared by every instance.
            _previewCards = GetPreviewCards();
        }

        private static IEnumerable<DeckCard> _previewCards;

        private static IEnumerable<DeckCard> GetPreviewCards()
        {
            // Keeps every card whose face short name is "A" and maps each one to a DeckCard.
            // ToList materializes the result so the query is not rerun on each enumeration, and
            // the read-only wrapper stops callers from casting back to a list and changing it.
            return Card.Cards
                .Where(c => c.Face.ShortName == "A")
                .Select(c => DeckCard.FromCard(c))
                .ToList()
                .AsReadOnly();
        }

        public IEnumerable<DeckCard> PreviewCards
        {
            get { return _previewCards; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(propertyName));

            // Looks up event args for the name in PropertyChangedHelper.Cache and raises them
            // through the overload below; the contract rejects a null or empty name first.
            OnPropertyChanged(PropertyChangedHelper.Cache[propertyName]);
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            Contract.Requires<ArgumentNullException>(e != null, "e");

            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, e);
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }


}

/*
 * Wraps a Card with a visibility flag and an optional win probability, raising PropertyChanged
 * when either changes so bound views can update. Both setters are internal, so only code in the
 * same assembly changes them. ToCard and the explicit cast unwrap the Card, while FromCard builds
 * a fresh wrapper.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;

namespace GarsaLix
{
    public class DeckCard : INotifyPropertyChanged
    {
        #region Fields (3)

        private Card _card;
        private Boolean _hasValue;
        private Probability? _PercentWin;

        #endregion Fields

        #region Properties (3)

        public Card Card
        { get { return _card; } }

        public Boolean Visible
        {
            get { return _hasValue; }
            internal set
            {
                // Raising only on an actual change avoids notifying for a repeated assignment.
                if (_hasValue != value) {
                    _hasValue = value;
                    OnPropertyChanged("Visible");
                }
            }
        }

        public Probability? WinRate
        {
            get { return _PercentWin; }
            internal set
            {
                // Two nulls compare equal here, so clearing an already empty rate raises nothing.
                if (_PercentWin != value)
                {
                    _PercentWin = value;
                    OnPropertyChanged("WinRate");
                }
            }
        }

        #endregion Properties

        #region Explicits (2)

        public static Card ToCard(DeckCard deckCard)
        {
            // A null deckCard breaks this precondition and is reported as an
            // ArgumentNullException.
            Contract.Requires<ArgumentNullException>(deckCard != null, "deckCard");

            return deckCard._card;
        }

        public static DeckCard FromCard(Card card)
        {
            Contract.Requires<ArgumentNullException>(card != null, "card");

            // Each call makes a new wrapper, so two calls for one card give separate Visible and
            // WinRate state.
            return new DeckCard(card);
        }

        #endregion Explicits

        #region Operators (1)

        public static explicit operator Card(DeckCard deckCard)
        {
            Contract.Requires<ArgumentNullException>(deckCard != null, "deckCard");

            return deckCard._card;
        }

        #endregion Operators

        #region Constructors (1)

        public DeckCard(Card card)
        {
            Contract.Requires<ArgumentNullException>(card != null, "card");

            // Cards start visible.
            _hasValue = true;
            _card = card;
        }

        #endregion Constructors

        #region Events (1)

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Methods (1)

        private void OnPropertyChanged(String name)
        {
            // Nothing is raised while no handler is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(
                    this,
                    new PropertyChangedEventArgs(name)
                    );
            }
        }

        #endregion Methods
    }
}

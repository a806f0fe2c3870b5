/*
 * Wraps one ProfilingStatistics accumulator for a single player, site and limit key and exposes
 * its computed rates as bindable properties. The constructor and AddCurrentPlayerHand both end in
 * UpdateStats, which copies every value from the accumulator into the properties. Each internal
 * setter raises PropertyChanged only when the stored value really changes, so a full refresh
 * notifies only for the figures that moved. A profile with zero hands shows every rate and
 * LastHand as null.
 */
using System;
using System.ComponentModel;
using GarsaLix.DataAccessLayer;
using GarsaLix.DataTransfer;

namespace GarsaLix.Integration
{
    public class PlayerProfile : INotifyPropertyChanged
    {
        /// <summary>
        /// Source of every value UpdateStats copies; it is set once by the constructor and never
        /// replaced.
        /// </summary>
        private ProfilingStatistics _statistics;

        private PlayerStatsId _id;
        public PlayerStatsId PlayerStatsId { get { return _id; } }

        /// <summary>
        /// The player id part of the key, not a separately stored name.
        /// </summary>
        public string Name { get { return PlayerStatsId.PlayerId; } }

        private int _Hands;
        /// <summary>
        /// DisplayName gives binding-aware UI such as grids a header different from the property
        /// name; AF, AFq and LastHand carry none, so their property names are shown.
        /// </summary>
        [DisplayName("Hands")]
        public int HandCount
        {
            get { return _Hands; }
            internal set {
                // The comparison keeps UpdateStats, which rewrites every property on each call,
                // from raising events for unchanged values.
                if (_Hands != value) {
                    _Hands = value;
                    OnPropertyChanged("HandCount");
                }
            }
        }

        private float? _VPIP;
        [DisplayName("VPIP%")]
        public float? VPIP
        {
            get { return _VPIP; }
            internal set {
                // Nullable Equals treats null to null as no change and null to 0 as a change, and
                // float.Equals counts NaN equal to NaN, so a repeated NaN raises no event.
                if (!_VPIP.Equals(value)) {
                    _VPIP = value;
                    OnPropertyChanged("VPIP");
                }
            }
        }

        private float? _PFR;
        [DisplayName("PFR%")]
        public float? PFR
        {
            get { return _PFR; }
            internal set
            {
                if (!_PFR.Equals(value))
                {
                    _PFR = value;
                    OnPropertyChanged("PFR");
                }
            }
        }

        private float? _AF;
        public float? AF
        {
            get { return _AF; }
            internal set
            {
                if (!_AF.Equals(value))
                {
                    _AF = value;
                    OnPropertyChanged("AF");
                }
            }
        }

        private float? _AFq;
        public float? AFq
        {
            get { return _AFq; }
            internal set
            {
                if (!_AFq.Equals(value))
                {
                    _AFq = value;
                    OnPropertyChanged("AFq");
                }
            }
        }

        private float? _WSD;
        [DisplayName("WSD%")]
        public float? WSD
        {
            get { return _WSD; }
            internal set
            {
                if (!_WSD.Equals(value))
                {
                    _WSD = value;
                    OnPropertyChanged("WSD");
                }
            }
        }

        private float? _WSDW;
        [DisplayName("WSDW%")]
        public float? WSDW
        {
            get { return _WSDW; }
            internal set
            {
                if (!_WSDW.Equals(value))
                {
                    _WSDW = value;
                    OnPropertyChanged("WSDW");
                }
            }
        }

        private float? _Win;
        [DisplayName("Win%")]
        public float? Win
        {
            get { return _Win; }
            internal set
            {
                if (!_Win.Equals(value))
                {
                    _Win = value;
                    OnPropertyChanged("Win");
                }
            }
        }

        private string _LastHand;
        public string LastHand
        {
            get { return _LastHand; }
            internal set
            {
                // String inequality compares contents, so an equal string from a new hand raises
                // no event.
                if (_LastHand != value)
                {
                    _LastHand = value;
                    OnPropertyChanged("LastHand");
                }
            }
        }

        public PlayerProfile(PlayerStatsId id, ProfilingStatistics statistics)
        {
            this._id = id;
            this._statistics = statistics;
            // Both fields must be assigned first because UpdateStats reads _statistics; no handler
            // can be attached yet, so these first assignments notify nobody.
            UpdateStats();
        }

        public void UpdateStats()
        {
            // HandCount is refreshed first because the zero test below decides whether the Get
            // methods on the accumulator are called at all.
            this.HandCount = _statistics.HandCount;
            if (HandCount == 0)
            {
                VPIP = null;
                PFR = null;
                AF = null;
                AFq = null;
                WSD = null;
                WSDW = null;
                Win = null;
                LastHand = null;
                return;
            }
            VPIP = _statistics.GetVPIP();
            PFR = _statistics.GetPFR();
            AF = _statistics.GetAF();
            AFq = _statistics.GetAFq();
            WSD = _statistics.GetWSD();
            WSDW = _statistics.GetWSDW();
            Win = _statistics.GetWin();
            LastHand = _statistics.LastHand;
        }

        internal void AddCurrentPlayerHand(Player playerHand)
        {
            // The hand goes into the accumulator before the refresh, so the properties and their
            // events reflect it.
            this._statistics.AddCurrentPlayerHand(playerHand);
            UpdateStats();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed by another thread between the
            // check and the call cannot cause a null invocation.
            var h = PropertyChanged;
            if (h != null)
                h(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

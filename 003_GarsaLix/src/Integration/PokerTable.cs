namespace GarsaLix.Integration
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.Contracts;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Threading;

    using GarsaLix.Collections;
    using GarsaLix.DataAccessLayer;
    using GarsaLix.DataTransfer;

    /// <summary>
    /// Represents a poker table containing a collection of seats.
    /// The seats represents a players position in the table.
    /// </summary>
    [DebuggerDisplay("Name={_name}")]
    public abstract class PokerTable : INotifyPropertyChanged, IDisposable
    {
        #region Events

        /// <summary>
        /// Backing delegate for UserWon, changed only through the compare-and-swap loops in the
        /// accessors below.
        /// </summary>
        private EventHandler _userWonHandler;

        /// <summary>
        /// Happens when the user has won the active hand
        /// </summary>
        public event EventHandler UserWon
        {
            add
            {
                // Lock-free subscribe: build the combined delegate from a snapshot and publish it
                // only if no other thread changed the field meanwhile; otherwise retry with the
                // newer value.
                EventHandler _userWon;
                EventHandler _userWon2;
                _userWon = _userWonHandler;
                do
                {
                    _userWon2 = _userWon;
                    _userWon = Interlocked.CompareExchange(ref _userWonHandler, (EventHandler)Delegate.Combine(_userWon2, value), _userWon);
                } while (_userWon != _userWon2);
            }
            remove
            {
                // Same retry loop as add; removing a handler that was never added leaves the
                // delegate unchanged.
                EventHandler _userWon;
                EventHandler _userWon2;
                _userWon = _userWonHandler;
                do
                {
                    _userWon2 = _userWon;
                    _userWon = Interlocked.CompareExchange(ref _userWonHandler, (EventHandler)Delegate.Remove(_userWon2, value), _userWon);
                }
                while (_userWon != _userWon2);
            }
        }

        /// <summary>
        /// Raises the user won event
        /// </summary>
        protected void OnUserWon()
        {
            this.OnUserWon(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the user won event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected void OnUserWon(EventArgs e)
        {
            // Read the handler into a local once so a concurrent unsubscribe between the null
            // check and the call cannot cause a null invocation.
            var ep0 = this._userWonHandler;
            if (ep0 != null) ep0(this, e);
        }

        #endregion // Events

        /// <summary>
        /// Maps the limit text to a BettingLimit. A null text throws; text naming no limit falls
        /// back to NoLimit.
        /// </summary>
        internal static BettingLimit GetBettingLimit(string limitText)
        {
            // Order matters: "No Limit" and "Pot Limit" both contain "Limit", so they must be
            // tested before the plain "Limit" check. The match is case-sensitive.
            if (limitText.Contains("No Limit"))
            {
                return BettingLimit.NoLimit;
            }
            else if (limitText.Contains("Pot Limit"))
            {
                return BettingLimit.PotLimit;
            }
            else if (limitText.Contains("Limit"))
            {
                return BettingLimit.FixedLimit;
            }
            else
            {
                return BettingLimit.NoLimit;
            }
        }

        /// <summary>
        /// Get Holdem_Limit_Type based on several facts
        /// </summary>
        /// <param name="limitText">text describing the limit type</param>
        /// <param name="isring">true if is a ring game</param>
        /// <param name="isplay">true if is play money</param>
        /// <returns></returns>
        internal static int GetLimitType(string limitText, bool isplay, bool isring)
        {
            // Note the argument order is isplay, then isring.
            var result = GetLimitType(GetBettingLimit(limitText), isplay, isring);
            return result;
        }


        /// <summary>
        /// Gets Holdem_Limit_Type based on several facts
        /// </summary>
        /// <param name="limit">Describes the betting limits for a game</param>
        /// <param name="isring">true if is a ring game</param>
        /// <param name="isplay">true if is play money</param>
        /// <returns>Holdem_Limit_Type</returns>
        public static int GetLimitType(BettingLimit limit, bool isplay, bool isring)
        {
            switch (limit)
            {
                case BettingLimit.NoLimit:
                    if (!isplay && isring)
                    {
                        return 0;
                    }
                    if (!isplay && !isring)
                    {
                        return 3;
                    }
                    if (isplay && isring)
                    {
                        return 6;
                    }
                    if (isplay && !isring)
                    {
                        return 9;
                    }
                    // The four checks above cover every combination of the two flags; this return
                    // only satisfies the compiler.
                    return 0;
                case BettingLimit.PotLimit:
                    if (!isplay && isring)
                    {
                        return 1;
                    }
                    if (!isplay && !isring)
                    {
                        return 4;
                    }
                    if (isplay && isring)
                    {
                        return 7;
                    }
                    if (isplay && !isring)
                    {
                        return 10;
                    }
                    return 0;
                case BettingLimit.FixedLimit:
                    if (!isplay && isring)
                    {
                        return 2;
                    }
                    if (!isplay && !isring)
                    {
                        return 5;
                    }
                    if (isplay && isring)
                    {
                        return 8;
                    }
                    if (isplay && !isring)
                    {
                        return 11;
                    }
                    return 0;
                default:
                    // Undefined enum values map to 0, the same code as no-limit real-money ring.
                    return 0;
            }
        }

        #region Poker

        /// <summary>
        /// Update player stats from handAggregate
        /// </summary>
        /// <param name="handAgg">hand agg with player stats to be updated</param>
        protected void UpdateStats(HandAggregate handAgg)
        {
            Contract.Requires<ArgumentNullException>(handAgg != null, "handAgg");

            // The aggregate is saved before any profile work, and is saved even when it has no
            // players or no hand.
            Provider.SaveHandAggregate(handAgg);

            var players = handAgg.PlayersHand;
            var hand = handAgg.Hand;
            if (players != null && hand != null)
            {
                foreach (var player in players.Values)
                {
                    PlayerId playerId = player.Id;
                    // Profiles are keyed by player, site and the hand's limit type, so one player
                    // keeps a separate profile per limit type.
                    PlayerStatsId stats = new
                        PlayerStatsId(playerId.Playerid, playerId.Siteid, hand.Limittype);

                    // The lock covers the contains check and the add together, so two threads
                    // cannot both create a profile for the same key.
                    using (this.ProfileList.GetLock())
                    {
                        if (!this.ProfileList.ContainsKey(stats))
                        {
                            // A new profile starts from an empty player list; AddCurrentPlayerHand
                            // is called only for profiles that already existed.
                            IList<Player> playerss = new List<Player>();
                            ProfilingStatistics pstats = new ProfilingStatistics(playerss);
                            this.ProfileList.Add(new PlayerProfile(stats, pstats));
                        }
                        else
                        {
                            this.ProfileList[stats].AddCurrentPlayerHand(player);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the data provider
        /// </summary>
        protected NHibernateDataProvider Provider { get { return _provider; } }

        /// <summary>
        /// Gets the player profile list
        /// </summary>
        protected PokerPlayerProfileCollection ProfileList { get { return this._profileList; } }

        /// <summary>
        /// Gets the seats list
        /// </summary>
        protected Collections.BlockingObservableCollection<Seat> SeatList { get { return this._seats; } }

        /// <summary>
        /// Gets the seats read-only collection
        /// </summary>
        public BlockingReadOnlyObservableCollection<Seat> Seats { get { return this._roSeats; } }

        /// <summary>
        /// Gets the player profiles read-only collection
        /// </summary>
        public ReadOnlyPlayerProfileCollection Profiles { get { return this._profiles; } }

        /// <summary>
        /// Set seats corresponding to locations
        /// </summary>
        /// <param name="seatLocations">Seat locations list</param>
        protected void SetSeatLocations(IList<PointF> seatLocations, bool updateLocations = false)
        {
            // Held for the whole rebuild so readers never see a partly filled seat list.
            using (this.SeatList.GetLock())
            {
                // A different seat count discards all seats; the new Seat objects carry no player
                // profile. A null list throws here.
                if (seatLocations.Count != this.SeatList.Count)
                {
                    this.SeatList.Clear();
                    foreach (Seat seat in from l in seatLocations select new Seat() { Location = l })
                    {
                        this.SeatList.Add(seat);
                    }
                }
                else if (updateLocations)
                {
                    for (int i = 0; i < this.SeatList.Count; i++)
                    {
                        this.SeatList[i].Location = seatLocations[i];
                    }
                }
            }
        }

        /// <summary>
        /// Gets the PlayerProfile of an exixtent player or create one otherwise
        /// </summary>
        /// <param name="handAgg">Hand aggregate containing the hand where pschema plays</param>
        /// <param name="pschema">Player schema</param>
        /// <returns>Player profile instance</returns>
        protected PlayerProfile GetOrCreatePlayerProfile(HandAggregate handAgg, Player pschema)
        {
            // Lookup and creation are delegated to the room's network manager rather than the
            // local profile list.
            PlayerProfile profile = this.Room.Network.Manager.GetOrCreatePlayerProfile(handAgg, pschema);
            return profile;
        }

        /// <summary>
        /// Rotates a seat index so the user's seat becomes 0. Example: position 2, mySeatNum 5,
        /// totalSeats 9 gives 2 - 5 + 9 = 6. Only one wrap is applied, so both inputs are expected
        /// in 0..totalSeats-1.
        /// </summary>
        static int NormalizeSeat(int position, int mySeatNum, int totalSeats)
        {
            int newSeat = position - mySeatNum;

            if (newSeat < 0)
                newSeat += totalSeats;

            return newSeat;
        }

        /// <summary>
        /// Rebuilds the profile list in normalized seat order and assigns each seat its profile or
        /// null.
        /// </summary>
        protected void UpdateSeats(IDictionary<Player, PlayerProfile> profiles, int mySeatNum)
        {
            // The seat count comes from Seats, so SetSeatLocations must have run first; SeatList
            // is indexed up to this count.
            var totalSeats = this.Seats.Count;

            // Normalize the profiles list: Normalize such that users position is 0.
            var normProfiles = profiles.ToDictionary(
                p => NormalizeSeat(p.Key.Position, mySeatNum, totalSeats),
                p => p.Value);

            using (this.ProfileList.GetLock())
            {
                // Cleared and refilled under one lock, so the list never mixes profiles from two
                // updates.
                this.ProfileList.Clear();
                for (int i = 0; i < totalSeats; i++)
                {
                    PlayerProfile profile;
                    // Profiles whose normalized seat is outside 0..totalSeats-1 are never placed.
                    if (normProfiles.TryGetValue(i, out profile))
                    {
                        this.ProfileList.Add(profile);
                    }
                    else
                    {
                        // Empty seats get null, clearing any profile left from a previous update.
                        profile = null;
                    }
                    this.SeatList[i].PlayerProfile = profile;
                }
            }
        }

        #endregion

        #region Poker table

        /// <summary>
        /// Initialized at declaration, which runs before the constructor body, so the Name setter
        /// there can already write Calculator.Name.
        /// </summary>
        private PokerCalculator _calculator = new PokerCalculator();


        /// <summary>
        /// Initializes an instance of PokerTable class
        /// </summary>
        /// <param name="room">Room where the table is opened</param>
        /// <param name="isRealMoney">Is this a real money match?</param>
        /// <param name="isTournament">Is this a tournament match?</param>
        /// <param name="tableName">Table name</param>
        /// <param name="id">table id</param>
        /// <param name="userName">User name</param>
        protected PokerTable(PokerRoom room, bool isRealMoney, bool isTournament, string tableName, string id, string userName)
        {
            this._room = room;
            // The provider is captured once; room and its Network.Manager must be non-null here.
            this._provider = room.Network.Manager.Provider;

            this._playerList = new PokerPlayerCollection();
            this._players = new ReadOnlyPokerPlayerCollection(this._playerList);

            this._profileList = new PokerPlayerProfileCollection();
            this._profiles = new ReadOnlyPlayerProfileCollection(this._profileList);

            this._seats = new BlockingObservableCollection<Seat>();
            this._roSeats = new BlockingReadOnlyObservableCollection<Seat>(this._seats);

            // Assigning through the setters enforces the non-empty contracts and raises
            // PropertyChanged, though nothing can be subscribed yet.
            this.Name = tableName;
            this.Id = id;
            this._userName = userName;
            this._isRealMoney = isRealMoney;
            this._IsTournament = isTournament;
        }

        /// <summary>
        /// Gets the handle of the window where the table is opened
        /// </summary>
        public System.IntPtr Handle { get { return _handle; } protected set { if (_handle != value) { _handle = value; OnPropertyChanged("Handle"); } } }

        /// <summary>
        /// Gets the room where the table is opened
        /// </summary>
        public PokerRoom Room { get { return this._room; } }

        #region Properties

        /// <summary>
        /// Indicate if is a real money match
        /// </summary>
        public bool IsRealMoney { get { return this._isRealMoney; } }

        /// <summary>
        /// Indicate if is a tournament match
        /// </summary>
        public bool IsTournament { get { return this._IsTournament; } }

        /// <summary>
        /// Gets the current nick name
        /// </summary>
        public string UserName { get { return _userName; } protected set { Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(value)); if (_userName != value) { _userName = value; OnPropertyChanged("UserName"); } } }

        /// <summary>
        /// Indicates if parse is possible for this table
        /// </summary>
        public bool IsParseAvailable { get { return _isParseAvailable; } protected set { if (_isParseAvailable != value) { _isParseAvailable = value; OnPropertyChanged("IsParseAvailable"); OnPropertyChanged("IsParseEnabled"); } } }

        /// <summary>
        /// Indicates if parse is allow or not for this table
        /// </summary>
        public virtual bool IsParseEnabled { get { return _isParseEnabled; } set { if (_isParseEnabled != value) { _isParseEnabled = value; OnPropertyChanged("IsParseEnabled"); } } }

        /// <summary>
        /// Gets the calculator associated with the table
        /// </summary>
        public PokerCalculator Calculator { get { return this._calculator; } }

        /// <summary>
        /// Gets the player list
        /// </summary>
        protected PokerPlayerCollection PlayerList { get { return this._playerList; } }

        /// <summary>
        /// Gets the player list
        /// </summary>
        public ReadOnlyPokerPlayerCollection Players { get { return this._players; } }

        #endregion // Properties

        /// <summary>
        /// Post to calculator
        /// </summary>
        /// <param name="c"></param>
        /// <param name="dealerstate"></param>
        protected void putDealerCards(string c, StreetState dealerstate)
        {
            // Dealer cards must be a non-empty string.
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(c));
            Calculator.Dealt.putDealerCards(c, dealerstate);
        }

        /// <summary>
        /// Gets a value indicating if the license is required to Parse
        /// </summary>
        public bool IsLicenseRequired { get { return this._licenseRequired; } protected set { if (this._licenseRequired != value) { this._licenseRequired = value; this.OnPropertyChanged("IsLicenseRequired"); } } }

        #region Property changed

        private PropertyChangedEventHandler _propertyChangedHandler;

        /// <summary>
        /// Happens when a property value change
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler _propertyChanged;
                PropertyChangedEventHandler _propertyChanged2;
                _propertyChanged = _propertyChangedHandler;
                do
                {
                    _propertyChanged2 = _propertyChanged;
                    // Same compare-and-swap retry loop as the UserWon accessors.
                    _propertyChanged = Interlocked.CompareExchange(ref _propertyChangedHandler, (PropertyChangedEventHandler)Delegate.Combine(_propertyChanged2, value), _propertyChanged);
                } while (_propertyChanged != _propertyChanged2);
            }
            remove
            {
                PropertyChangedEventHandler _propertyChanged;
                PropertyChangedEventHandler _propertyChanged2;
                _propertyChanged = _propertyChangedHandler;
                do
                {
                    _propertyChanged2 = _propertyChanged;
                    _propertyChanged = Interlocked.CompareExchange(ref _propertyChangedHandler, (PropertyChangedEventHandler)Delegate.Remove(_propertyChanged2, value), _propertyChanged);
                }
                while (_propertyChanged != _propertyChanged2);
            }
        }

        /// <summary>
        /// Raises the property changing event
        /// </summary>
        /// <param name="propertyName">Name of the property which is changing</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // An empty name is rejected, so this cannot raise the all-properties-changed
            // notification.
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(propertyName));
            // Local copy guards against a concurrent unsubscribe between the check and the call.
            var ep0 = this._propertyChangedHandler;
            if (ep0 != null) ep0(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Gets the status message
        /// </summary>
        public string StatusMessage { get { return this._statusMessage; } protected set { if (this._statusMessage != value) { this._statusMessage = value; this.OnPropertyChanged("StatusMessage"); } } }

        /// <summary>
        /// Gets the name of the table
        /// </summary>
        public string Name { get { return this._name; } protected set { Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(value)); if (this._name != value) { this._name = value; this.Calculator.Name = value; this.OnPropertyChanged("Name"); } } }

        /// <summary>
        /// Gets an identification of the table
        /// </summary>
        public string Id { get { return this._id; } protected set { Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(value)); if (this._id != value) { this._id = value; this.OnPropertyChanged("Id"); } } }

        /// <summary>
        /// Overrides ToString method
        /// </summary>
        /// <returns>string representation of the instance</returns>
        public override string ToString()
        {
            return this._name;
        }

        #region IDisposable implementation

        /// <summary>
        /// Release managed resources
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops.
            if (!this.disposed)
            {
                this.disposed = true;
                if (disposing)
                {
                    // Assigning through the properties raises PropertyChanged, so bound views see
                    // parsing turned off. IsParseEnabled is virtual, so an override runs here.
                    this.IsParseAvailable = false;
                    this.IsParseEnabled = false;
                }
            }
        }

        /// <summary>
        /// Release managed resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion // IDisposable implementation

        #region Memebers

        private PokerPlayerProfileCollection _profileList;
        private ReadOnlyPlayerProfileCollection _profiles;
        private NHibernateDataProvider _provider;
        private BlockingObservableCollection<Seat> _seats;
        private BlockingReadOnlyObservableCollection<Seat> _roSeats;

        private string _name;
        private string _id;
        private bool _isRealMoney;
        private bool _IsTournament;
        private string _userName;
        private bool _isParseAvailable;
        private bool _isParseEnabled;
        private PokerPlayerCollection _playerList;
        private ReadOnlyPokerPlayerCollection _players;
        private bool _licenseRequired;
        private string _statusMessage;
        private IntPtr _handle;
        private PokerRoom _room;

        private bool disposed;

        #endregion // Members

        #endregion // Poker table
    }
}

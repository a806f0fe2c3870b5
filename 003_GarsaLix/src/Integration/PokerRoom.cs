namespace GarsaLix.Integration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Windows;
    using GarsaLix.Collections;
    using GarsaLix.Linq;
    using GarsaLix.Notices;

    /// <summary>
    /// Base class for all poker room integration implementations.
    /// </summary>
    public abstract class PokerRoom : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// User-friendly name of this room. This is generally used in user interface.
        /// </summary>
        private string _name;
        private string _userName;
        private PokerPrefs _prefs;
        private PokerNetwork _network;
        private PokerTableCollection _playerTables;
        private ReadOnlyPokerTableCollection _readOnlyPlayerTables;
        private Process _process;

        protected PokerRoom( PokerNetwork network, Process process, string name )
        {
            Contract.Requires<ArgumentNullException>( network != null, "network" );
            Contract.Requires<ArgumentNullException>( process != null, "process" );
            Contract.Requires<ArgumentException>( !String.IsNullOrEmpty( name ) );

            _network = network;
            _process = process;
            _playerTables = new PokerTableCollection();
            // The read-only wrapper is built once over _playerTables, so Tables always hands out
            // the same instance.
            _readOnlyPlayerTables = new ReadOnlyPokerTableCollection( _playerTables );
            _name = name;
            // Both managers are taken from the network only here; their setters are private and
            // not used anywhere else, so they keep these values for the life of the room.
            LicenseManager = network.LicenseManager;
            NoticeManager = network.NoticeManager;
        }

        /// <summary>
        /// Gets the poker room process or null if there is not one.
        /// </summary>
        public Process Process
        {
            get { return _process; }
        }

        /// <summary>
        /// Network that this poker room is a part of.
        /// </summary>
        public PokerNetwork Network
        {
            get { return _network; }
        }

        protected PokerTableCollection PlayerTableList
        {
            get { return _playerTables; }
        }

        /// <summary>
        /// Gets all tables attached to this room.
        /// </summary>
        public ReadOnlyPokerTableCollection Tables
        {
            get { return _readOnlyPlayerTables; }
        }

        /// <summary>
        /// Gets the preferences interface for this room.
        /// </summary>
        protected PokerPrefs Preferences
        {
            get { return _prefs; }
        }

        protected GarsaLix.Licensing.LicenseManager LicenseManager { get; private set; }
        protected NoticeManager NoticeManager { get; private set; }

        /// <summary>
        /// Gets or sets the user-friendly name of the poker room.
        /// </summary>
        public string Name
        {
            get { return _name; }

            protected set
            {
                Contract.Requires<ArgumentException>( !String.IsNullOrEmpty( value ) );

                if ( _name != value )
                {
                    _name = value;
                    OnPropertyChanged( "Name" );
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the currently logged in user has logged on to the poker room.
        /// </summary>
        public bool IsLoggedOn
        {
            // Null (the value before UserName is first set) and an empty string both count as
            // logged off.
            get { return !String.IsNullOrEmpty( _userName ); }
        }

        /// <summary>
        /// Gets the name of the currently logged on user or an empty string if no user is logged on.
        /// </summary>
        /// <remarks>
        /// Setting this to an empty string will log off the user if a user is already logged on.
        /// </remarks>
        public string UserName
        {
            get
            {
                // This holds null until the setter first runs; after that it is never null.
                return _userName;
            }

            protected set
            {
                // Null is turned into an empty string, so setting null after an empty string
                // counts as no change and raises no events.
                value = value ?? "";

                if ( _userName != value )
                {
                    // The logout hook runs while _userName still holds the old name. Switching
                    // straight from one user to another therefore calls OnUserLogout and then
                    // OnUserLogon, while setting an empty string only logs out.
                    if ( !String.IsNullOrEmpty( _userName ) )
                        OnUserLogout();
                    _userName = value;
                    if ( !String.IsNullOrEmpty( value ) )
                        OnUserLogon( value );
                    // Events are raised after the hooks, so handlers see preferences already
                    // loaded. IsLoggedOn is raised on every name change, even when it stays true.
                    OnPropertyChanged( "UserName" );
                    OnPropertyChanged( "IsLoggedOn" );
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is the first time HH has seen the user of this room.
        /// </summary>
        protected abstract bool IsFirstTimeSeen { get; set; }

        /// <summary>
        /// When overridden in a derived class, gets the path of the poker room's application data directory.
        /// </summary>
        protected abstract string GetAppDataDirectoryPath();

        /// <summary>
        /// When overridden in a derived class, performs work required when a new user logs on to the
        /// poker room.
        /// </summary>
        /// <param name="userName">The name of the new user</param>
        protected virtual void OnUserLogon( String userName )
        {
            Contract.Requires<ArgumentException>( !String.IsNullOrEmpty( userName ) );

            // Preferences are fetched again on every logon, replacing the previous user's. Logout
            // does not clear them.
            _prefs = GetPokerPrefs();

            if ( IsFirstTimeSeen )
            {
                _prefs.AutoConfigureSettings();
                // The flag is cleared only after AutoConfigureSettings returns, so if it throws,
                // the next logon tries again.
                IsFirstTimeSeen = false;
            }
        }

        /// <summary>
        /// When overridden in a derived class, performs work required when a user logs off from the
        /// poker room.
        /// </summary>
        protected virtual void OnUserLogout()
        {
        }

        /// <summary>
        /// When overridden in a derived class, gets the poker room's preferences interface.
        /// </summary>
        /// <returns>The poker room's preferences interface or null if the interface hasn't been established yet.</returns>
        protected abstract PokerPrefs GetPokerPrefs();

        /// <summary>
        /// This method causes the PropertyChanged event to be raised. PropertyChangedEventArgs with the specified
        /// property name are passed to the event handler. This method will
        /// throw an ArgumentException if the property name is null or empty.
        /// </summary>
        /// <param name="propertyName">The name of the changed property</param>
        protected void OnPropertyChanged( String propertyName )
        {
            Contract.Requires<ArgumentException>( !String.IsNullOrEmpty( propertyName ) );

            // We use a helper to get a cached version of a PropertyChangedEventArgs class, since this
            // OnPropertyChanged methods is usually called quite frequently. We don't need the normal lifetime
            // management of a new instance, since the args are immutable.

            OnPropertyChanged( PropertyChangedHelper.Cache[ propertyName ] );
        }

        /// <summary>
        /// This method causes the PropertyChanged event to be raised.
        /// </summary>
        /// <param name="e">The PropertyChangedEventArgs to pass to the event handler</param>
        protected void OnPropertyChanged( PropertyChangedEventArgs e )
        {
            Contract.Requires<ArgumentNullException>( e != null, "e" );

            // Copying the handler to a local means an unsubscribe between the null check and the
            // call cannot cause a NullReferenceException.
            PropertyChangedEventHandler ph = PropertyChanged;

            if ( ph != null )
                ph( this, e );
        }

        /// <summary>
        /// Notify any clients of changes to a property.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

#pragma warning disable 1591

        private Boolean disposed;

        protected virtual void Dispose( Boolean disposing )
        {
            if ( !disposed )
            {
                // The flag is set before any work, so a repeated or re-entrant Dispose does
                // nothing.
                disposed = true;

                if ( disposing )
                {
                    PokerTable[] tables;

                    using ( _playerTables.GetLock() )
                    {
                        // The tables are copied and cleared under the lock, so anyone who takes
                        // the lock afterwards sees an empty collection. Each table is then
                        // disposed from the copy.
                        tables = _playerTables.ToArray();
                        _playerTables.Clear();

                        foreach ( PokerTable t in tables )
                        {
                            t.Dispose();
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose( true );
        }

        protected virtual void OnClose()
        {
        }

        public void Close()
        {
            // OnClose runs before Dispose so derived classes still see their tables. A second
            // Close runs OnClose again, but its Dispose does nothing.
            OnClose();
            Dispose();
        }

        public Dictionary<string, string> GetConfigDumps()
        {
            // Preferences outlive a logout, so this check keeps a previous user's settings from
            // being returned. The method returns null when no one is logged on or no preferences
            // exist.
            if ( IsLoggedOn )
            {
                PokerPrefs Prefs = Preferences;

                if ( Prefs != null )
                    return Prefs.GetConfigDumps();
            }

            return null;
        }
    }
#pragma warning restore 1591
}

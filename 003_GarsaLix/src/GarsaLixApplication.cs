/*
 * Hosts the application's shared services and tracks which poker table is being auto-read. A MEF
 * container is built over a plugin catalog, and LoadExtensions composes the PokerNetworkManager
 * and this instance into it. Tables are gathered by flattening networks, rooms and tables, and
 * hooks on that collection start auto-read on the first table when none is active. The active
 * table's calculator becomes ActiveCalculator, both are pushed to the SoundManager, and the card
 * dealing methods act on that calculator. Dispose releases the container and, only when this
 * instance built the catalog from a directory path, the catalog as well.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Reflection;
using System.Collections.Generic;

using GarsaLix.Integration;
using GarsaLix.Collections;
using GarsaLix.Linq;
using GarsaLix.Configuration;
using GarsaLix.DataAccessLayer;
using GarsaLix.Notices;
using GarsaLix.Licensing;
using GarsaLix.DataTransfer;
using LicenseManager = GarsaLix.Licensing.LicenseManager;

namespace GarsaLix
{
    /// <summary>
    /// Being non-discoverable, the catalog never creates this type itself; the instance is added to
    /// the container explicitly by LoadExtensions.
    /// </summary>
    [PartNotDiscoverable]
    [Export]
    public sealed class GarsaLixApplication : INotifyPropertyChanged, IDisposable 
    {
        private CompositionContainer _container;
        private PokerTable _activeTable;
        private BlockingReadOnlyObservableCollection<PokerTable> _tables;
        private PokerCalculator _calculator;
        private PokerCalculator _customCalculator;
        private SoundManager _soundManager;
        private BlockingReadOnlyObservableCollection<PlayerProfile> _ActiveProfiles;
        private ReadOnlyPlayerProfileCollection _SessionProfiles;
 
        /// <summary>
        /// Uses the folder that holds the entry assembly as the plugin directory.
        /// </summary>
        public GarsaLixApplication()
            : this(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location))
        {
            
        }

        public GarsaLixApplication(string pluginsDirectoryPath)
            : this (new DirectoryCatalog(pluginsDirectoryPath))
        {
            // This catalog is created here and so is owned by this instance, which Dispose
            // releases; a catalog passed in by a caller is left alone.
            disposeCatalog = true;
        }

        public GarsaLixApplication(ComposablePartCatalog catalog)
            : this(catalog, LicenseManager.DefaultManager)
        {
            
        }

        public GarsaLixApplication(ComposablePartCatalog catalog, LicenseManager licenseManager)
        {
            // The data provider is only built on the first read of Provider, and the settings are
            // saved just before it is built.
            _provider = new Lazy<NHibernateDataProvider>(() => {
                HHSettingsManager.Default.Save();
                return new NHibernateDataProvider();
            }, false);
            _nm = new NoticeManager();
            PokerNetworkManager = new PokerNetworkManager();
            _catalog = catalog;
            _container = new CompositionContainer(_catalog);
            LicenseManager = licenseManager;
            // Collects the profiles of every table in every room of every network, passed through
            // Unique so a profile seen at several tables is listed once.
            _ActiveProfiles = PokerNetworkManager.Networks
                .Flatten(n => n.Rooms)
                .Flatten(r => r.Tables)
                .Flatten(t => t.Profiles)
                .Unique()
                ;
            _SessionProfiles = PokerNetworkManager.Profiles;
            _soundManager = new SoundManager(HHSettingsManager.Default.Sounds);
            // The same flattened table collection drives auto-read: AttachTable and DetachTable
            // are hooked to it.
            _tables = PokerNetworkManager.Networks.Flatten(n => n.Rooms).Flatten(r => r.Tables);
            _tables.Hook(AttachTable, DetachTable);
            _customCalculator = new PokerCalculator();
            // Must come after the SoundManager is created, because the ActiveCalculator setter
            // writes to it; this also keeps ActiveCalculator non-null before any table is chosen.
            ActiveCalculator = _customCalculator;
            ProfilingStatistics.SetCurrent = HHSettingsManager.Default.Miscellaneous.UseCurrentSession;
        }

        public void LoadExtensions() 
        {
            try 
            {
                // Composing this batch fills the [Import] members and publishes the [Export]
                // members of both parts.
                CompositionBatch batch = new CompositionBatch();
                batch.AddPart(this.PokerNetworkManager);
                batch.AddPart(this);
                this._container.Compose(batch);
            } 
            catch (Exception ex) 
            {
                // Composition failures are reported as notices and are not rethrown, so the
                // application keeps running without the extensions.
                NoticeManager.AddErrorReport(ex);
            }
        }

        /// <summary>
        /// Loads asynchronously to allow for real time profile updates
        /// </summary>
        public void BeginLoadExtensions() 
        {
            // The delegate's BeginInvoke runs LoadExtensions on a thread-pool thread; its own
            // try/catch handles failures.
            Action act = new Action(LoadExtensions);
            act.BeginInvoke(null, null);
        }

        public PokerTable ActiveTable 
        {
            get { return this._activeTable; }
            set 
            {
                // Only acts on a real change. Clearing the table switches to a fresh, empty
                // calculator rather than the custom one built in the constructor.
                if (this._activeTable != value)
                {
                    this._activeTable = value;
                    if (value != null)
                    {
                        ActiveCalculator = value.Calculator;
                    }
                    else
                    {
                        ActiveCalculator = new PokerCalculator();
                    }
                    _soundManager.Table = value;
                    OnPropertyChanged("ActiveTable");
                }
            }
        }

        public PokerCalculator ActiveCalculator 
        {
            get { return this._calculator; }
            set 
            {
                if (this._calculator != value) 
                {
                    this._calculator = value;
                    _soundManager.Calculator = value;
                    OnPropertyChanged("ActiveCalculator");
                }
            }
        }

        private readonly object syncObject = new Object();

        /// <summary>
        /// The added table is not used directly: ActivateAutoRead only picks a table when none is
        /// active, and then it picks the first in the collection.
        /// </summary>
        private void AttachTable(PokerTable table)
        {
            lock (syncObject) 
            {
                if (this.IsAutoReadEnabled)
                {
                    this.ActivateAutoRead();
                }
            }
        }

        private void DetachTable(PokerTable table)
        {
            lock (syncObject) 
            {
                // Only a removed table that was being parsed matters: it is stopped, which clears
                // ActiveTable, and another table is then chosen.
                if (table.IsParseEnabled)
                {
                    this.DeactivateAutoRead(table);
                    this.ActivateAutoRead();
                }
            }
        }

        private void ActivateAutoRead()
        {
            // Example: with no active table and tables A and B present, A is activated; with a
            // table already active, nothing changes.
            if (this._activeTable == null)
            {
                PokerTable readTable = this._tables.FirstOrDefault();

                if (readTable != null)
                {
                    this.ActivateAutoRead(readTable);
                }
                else
                {
                    this.DeactivateAutoRead();
                }
            }
        }

        private void DeactivateAutoRead()
        {
            PokerTable activeTable = this._activeTable;

            if (activeTable != null)
            {
                this.DeactivateAutoRead(activeTable);
            }
        }

        private void ActivateAutoRead(PokerTable table)
        {
            // A real-money table without a licence that allows it is not activated; a yes/no
            // notice offers registration instead.
            if (table.IsRealMoney && !this.LicenseManager.License.IsRealMoneyAllowed)
            {
                this.NoticeManager.AddYesNoChoice(
                    "You need to register to enable real money tables.\n\nWould you like to register now?",
                    () => Process.Start("http://www.register-site.example/register.html"),
                    null);
            }
            else
            {
                // For a table not yet parsing, this removes any existing handler so the
                // subscription below is attached once, and it nulls ActiveTable so the assignment
                // below is seen as a change.
                if (!table.IsParseEnabled)
                {
                    this.DeactivateAutoRead(table);
                }
                table.PropertyChanged += OnParsingUnavailable;
                // NOTE: the order of these two lines is important, DO NOT SWITCH.
                this.ActiveTable = table;
                table.IsParseEnabled = true;
            }
        }

        private void DeactivateAutoRead(PokerTable table)
        {
            // Stops parsing and clears ActiveTable, which also gives ActiveCalculator a new empty
            // calculator and sets the sound manager's table to null.
            table.PropertyChanged -= OnParsingUnavailable;
            table.IsParseEnabled = false;
            this.ActiveTable = null;
        }

        private void OnParsingUnavailable(object sender, PropertyChangedEventArgs e)
        {
            // Any change of IsParseAvailable, whatever its new value, ends auto-read for that
            // table.
            if (e.PropertyName == "IsParseAvailable")
            {
                this.DeactivateAutoRead((PokerTable)sender);
            }
        }

        public bool IsAutoParseAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Defaults to on, so tables are auto-read as soon as they appear.
        /// </summary>
        private bool _isAutoReadEnabled = true;

        public bool IsAutoReadEnabled 
        {
            get { return this._isAutoReadEnabled; }
            set 
            {
                if (this._isAutoReadEnabled != value)
                {
                    // Listeners are notified before auto-read is switched, and the switch runs
                    // under the same lock as the table hooks.
                    this._isAutoReadEnabled = value;
                    OnPropertyChanged("IsAutoReadEnabled");

                    lock (syncObject) 
                    {
                        if (value)
                        {
                            this.ActivateAutoRead();
                        }
                        else
                        {
                            this.DeactivateAutoRead();
                        }
                    }
                }
            }
        }

        public bool CanDealCard()
        {
            // A card can be dealt until the calculator's dealt set reports it is full.
            return !ActiveCalculator.Dealt.IsFull;
        }

        public void DealCard(Card card)
        {
            ActiveCalculator.Dealt.Add(card);
        }

        public bool CanUndealCard(Card card)
        {
            // A null card, or one not among the dealt cards, cannot be undealt.
            return card != null && ActiveCalculator.Dealt.Dealt.Contains(card);
        }

        /// <summary>
        /// Exported to plugins; reading it builds the data provider if it does not exist yet.
        /// </summary>
        [Export]
        public NHibernateDataProvider Provider
        {
            get { return this._provider.Value; }
        }

        public void UndealCard(Card card)
        {
            ActiveCalculator.Dealt.Remove(card);
        }

        public bool CanResetGame()
        {
            return true;
        }

        public void ResetGame()
        {
            // Resets the current calculator only; the active table and parse state are unchanged.
            this.ActiveCalculator.Reset();
        }

        private void OnPropertyChanged(string propertyName)
        {
            // The handler is checked because raising an event with no subscribers would throw.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void Dispose()
        {
            // The container is disposed before the catalog it was built from.
            this._container.Dispose();
            if (this.disposeCatalog)
            {
                this._catalog.Dispose();
            }
        }

        public BlockingReadOnlyObservableCollection<PlayerProfile> ActiveProfiles
        {
            get { return _ActiveProfiles; }
        }

        public ReadOnlyPlayerProfileCollection SessionProfiles
        {
            get { return _SessionProfiles; }
        }

        /// <summary>
        /// Gets the <see cref="NoticeManager"/>.
        /// </summary>
        [Export]
        public NoticeManager NoticeManager
        {
            get { return this._nm; }
        }

        /// <summary>
        /// Gets or sets the <see cref="LicenseManager"/>.
        /// </summary>
        [Export]
        public LicenseManager LicenseManager { 
            get { return this._licenseManager; }
            set 
            {   // If the value is null then set it to the default license manager.
                // The property never holds null: a null value falls back to the default manager.
                // Then only a real change raises the notification.
                value = value ?? GarsaLix.Licensing.LicenseManager.DefaultManager;
                if (this._licenseManager != value)
                {
                    this._licenseManager = value;
                    OnPropertyChanged("LicenseManager");
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="AssemblyInfo"/>.
        /// </summary>
        public AssemblyInfo AssemblyInfo
        {
            get { return this._assemblyInfo; }
        }

        /// <summary>
        /// Gets the <see cref="SoundManager"/>.
        /// </summary>
        [Export]
        public SoundManager SoundManager
        {
            get { return this._soundManager; }
        }

        /// <summary>
        /// Assigned in the constructor and also marked for import, so LoadExtensions' composition
        /// can supply it.
        /// </summary>
        [Import]
        public PokerNetworkManager PokerNetworkManager { get; private set; }

        private readonly AssemblyInfo _assemblyInfo = new AssemblyInfo();
        /// <summary>
        /// Set only by the directory-path constructor; it decides whether Dispose also releases the
        /// catalog.
        /// </summary>
        private bool disposeCatalog;
        private ComposablePartCatalog _catalog;
        /// <summary>
        /// This initial value is replaced in the constructor through the LicenseManager property.
        /// </summary>
        private LicenseManager _licenseManager = LicenseManager.DefaultManager;
        private Lazy<NHibernateDataProvider> _provider;
        private NoticeManager _nm;
    }
}

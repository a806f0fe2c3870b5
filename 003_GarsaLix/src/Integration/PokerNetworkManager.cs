/*
 * Keeps the set of PokerNetwork plugins supplied by MEF and a keyed collection of player profiles.
 * On each composition or recomposition, the ImportMany setter diffs the new plugin array against
 * the observable network collection. The collection's change events then attach added networks, by
 * giving them this manager and enabling them, and disable and dispose removed ones. Profiles are
 * created lazily, under the profile list's lock, from hands returned by the imported
 * NHibernateDataProvider. Because of PartNotDiscoverable, catalogs do not find this class on their
 * own, so it must be added to a container explicitly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using System.ComponentModel;
using System.Timers;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;

using GarsaLix.Collections;
using GarsaLix.DataAccessLayer;
using GarsaLix.DataTransfer;

namespace GarsaLix.Integration
{
	[PartNotDiscoverable]
	[Export]
	public sealed class PokerNetworkManager : INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// Changed only by the plugin setter, under its lock; its change events drive attach and
		/// detach.
		/// </summary>
		private BlockingObservableCollection<PokerNetwork> _networks;
		private BlockingReadOnlyObservableCollection<PokerNetwork> _roNetworks;
		private ReadOnlyPlayerProfileCollection _profiles;
		private PokerPlayerProfileCollection _profileList;
		private bool _disposed;

		/// <summary>
		/// Guards _plugins; the setter takes this lock before the network collection's lock.
		/// </summary>
		object sync = new object();

		PokerNetwork[] _plugins;
		[ImportMany(typeof(PokerNetwork), AllowRecomposition = true)]
		PokerNetwork[] PokerNetworkPlugins
		{
			get { lock(sync) return _plugins; }
			set
			{
				lock (sync)
				{
					_plugins = value;
					using (_networks.GetLock())
					{
						// Except has set semantics, so duplicates count once: current {A,B} and
						// new {B,C} remove A and add C, while B stays attached and keeps its
						// state.
						var toRemove = _networks.Except(value).ToArray();
						var toAdd = value.Except(_networks).ToArray();
						// Each Remove and Add raises CollectionChanged, so DetachNetwork and
						// AttachNetwork run here while both locks are held.
						foreach (PokerNetwork n in toRemove) _networks.Remove(n);
						foreach (PokerNetwork n in toAdd) _networks.Add(n);
					}
				}
			}
		}

		#region plugin directory settings
		static string GetDefaultPluginPath()
		{
			Assembly assem = Assembly.GetEntryAssembly();
			string filePath = assem.Location;
			string dirName = Path.GetDirectoryName(filePath);
			return dirName;
		}
		#endregion

		public PokerNetworkManager()
		{
			_networks = new BlockingObservableCollection<PokerNetwork>();
			// The handler is subscribed before any import can arrive, so every network the setter
			// adds is attached.
			_networks.CollectionChanged += Networks_CollectionChanged;
			_roNetworks = new BlockingReadOnlyObservableCollection<PokerNetwork>(_networks);

			_profileList = new PokerPlayerProfileCollection();
			_profiles = new ReadOnlyPlayerProfileCollection(_profileList);
		}

		public BlockingReadOnlyObservableCollection<PokerNetwork> Networks
		{
			get { return _roNetworks; }
		}

		private void Networks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (PokerNetwork n in e.NewItems.Cast<PokerNetwork>())
						AttachNetwork(n);
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach (PokerNetwork n in e.OldItems.Cast<PokerNetwork>())
						DetachNetwork(n);
					break;
				case NotifyCollectionChangedAction.Replace:
					foreach (PokerNetwork n in e.OldItems.Cast<PokerNetwork>())
						DetachNetwork(n);
					foreach (PokerNetwork n in e.NewItems.Cast<PokerNetwork>())
						AttachNetwork(n);
					break;
				case NotifyCollectionChangedAction.Move:
				// Move changes no membership, and Reset carries no item lists, so these actions
				// attach and detach nothing.
				case NotifyCollectionChangedAction.Reset:
				default:
					break;
			}
		}

		private void AttachNetwork(PokerNetwork network)
		{
			network.Manager = this;
			network.IsEnabled = true; // set this after attaching event handlers etc
		}

		void DetachNetwork(PokerNetwork network)
		{
			// The network is disabled before it is disposed; networks without IDisposable are only
			// disabled.
			network.IsEnabled = false;
			IDisposable idisposable = network as IDisposable;

			if (idisposable != null) idisposable.Dispose();
		}

		void OnPropertyChanged(string name)
		{
			var h = PropertyChanged;
			if (h != null) h(this, new PropertyChangedEventArgs(name));
		}


		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			// Only sets the flag; repeated calls do nothing further.
			if (!_disposed)
			{
				_disposed = true;
			}
		}
		#endregion

		#region nhibernate
		internal PlayerProfile GetOrCreatePlayerProfile(HandAggregate handAgg, Player pschema)
		{
			// The key combines the player's id with the hand's site and limit type, so one player
			// at two sites or limits gets two profiles.
			PlayerProfile pp = GetOrCreatePlayerProfile(new PlayerStatsId(
				pschema.Id.Playerid, handAgg.Hand.Id.Siteid, handAgg.Hand.Limittype));
			return pp;
		}

		internal PlayerProfile GetOrCreatePlayerProfile(PlayerStatsId psi)
		{
			PlayerProfile profileData;
			// Lookup, creation and insertion share one lock hold, so two callers with the same key
			// get the same profile; any database query in CreateProfile runs while other lookups
			// wait.
			using (_profileList.GetLock())
			{
				if (!_profileList.TryGetValue(psi, out profileData))
				{
					profileData = CreateProfile(psi);
					_profileList.Add(profileData);
				}
				return profileData;
			}
		}

		public ReadOnlyPlayerProfileCollection Profiles { get { return _profiles; } }

		[Import(AllowRecomposition = true)]
		internal NHibernateDataProvider Provider { get; private set; }

		private PlayerProfile CreateProfile(PlayerStatsId psi)
		{
			var players = GetPlayerList(psi);
			var stats = new ProfilingStatistics(players);
			// The PlayerProfile constructor already runs UpdateStats, so the profile holds its
			// values before it is added to the list.
			PlayerProfile profile = new PlayerProfile(psi, stats);
			return profile;
		}

		private IEnumerable<string> GetUserNames()
		{
			// Walks networks, then rooms, then tables, collecting each table's UserName without
			// duplicates; it reads the live collections on every call.
			return Networks.SelectMany(n => n.Rooms).SelectMany(r => r.Tables).Select(t => t.UserName).Distinct();
		}

		private IList<DataTransfer.Player> GetPlayerList(PlayerStatsId psi)
		{
			// so this is a sketchy hack
			// we're caching the results of queries for specific playernames
			// therefore, if we log in to a table with a name we have already queried for,
			// we won't get updated stats for that name
			if (GetUserNames().Contains(psi.PlayerId)) return new List<DataTransfer.Player>();
			// An id equal to a user name at any open table gets an empty list instead of a query;
			// every other id is queried with the full key.
			return Provider.GetPlayerHands(psi.PlayerId, psi.SiteId, psi.LimitType);
		}

		#endregion nhibernate
	}
}

/*
 * Chooses sound files to play in response to poker game events. It listens to the calculator's
 * rank and state changes, its statistics' equity changes and the table's UserWon event, then
 * raises PlaySound with the path of one existing configured file. Pocket and river sounds must
 * pass their enabled flag and a minimum threshold, and the shared _soundPlayedForState mark limits
 * them to one per street state. The handlers move whenever Calculator or Table is reassigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GarsaLix.Configuration;
using System.IO;
using System.Linq;
using GarsaLix.Properties;
using GarsaLix.Linq;
using GarsaLix.Integration;

namespace GarsaLix
{
	public class SoundManager
	{
		#region Fields (4) 

		private PokerCalculator _Calculator;
		/// <summary>
		/// The street state whose pocket or river sound has played: at most one per street state.
		/// A State change clears it unless the sound already played for the new state (the
		/// simulation can publish before the State notification arrives); win sounds ignore it.
		/// </summary>
		private StreetState? _soundPlayedForState;
		private SoundsSection _SoundSettings;
		private PokerTable _Table;

		#endregion Fields 

		#region Constructors (2) 

		public SoundManager(SoundsSection soundSettings)
			: this(soundSettings, null)
		{
		}

		public SoundManager(SoundsSection soundSettings, PokerCalculator calculator)
		{
			this.Calculator = calculator;
			_SoundSettings = soundSettings;
		}

		#endregion Constructors 

		#region Properties (2) 

		public PokerCalculator Calculator
		{
			get
			{
				return _Calculator;
			}
			set
			{
				// Detaching from the old calculator before the swap stops it from still triggering
				// sounds; assigning null only detaches.
				if (_Calculator != value)
				{
					if (_Calculator != null)
					{
						_Calculator.PropertyChanged -= new PropertyChangedEventHandler(Calculator_PropertyChanged);
						_Calculator.Statistics.PropertyChanged -= new PropertyChangedEventHandler(Statistics_PropertyChanged);
					}
					_Calculator = value;
					if (value != null)
					{
						value.PropertyChanged += new PropertyChangedEventHandler(Calculator_PropertyChanged);
						value.Statistics.PropertyChanged += new PropertyChangedEventHandler(Statistics_PropertyChanged);
					}
				}
			}
		}

		public PokerTable Table
		{
			get
			{
				return _Table;
			}
			set
			{
				if (_Table != value)
				{
					if (_Table != null)
					{
						_Table.UserWon -= new EventHandler(Table_UserWon);
					}
					_Table = value;
					if (value != null)
					{
						value.UserWon += new EventHandler(Table_UserWon);
					}
				}
			}
		}

		#endregion Properties 

		#region Events (1) 

		// Event declarations
		public event EventHandler<PlaySoundEventArgs> PlaySound;

		#endregion Events 

		#region Methods (9) 

		private void Calculator_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "PocketRank": OnPocketRankChanged(); break;
				case "State": OnStateChanged(); break;
				default: break;
			}
		}

		private void Statistics_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Equity": OnEquityChanged(); break;
				default: break;
			}
		}

		private void OnPocketRankChanged()
		{
			if (_soundPlayedForState == null && Calculator.State == StreetState.Pocket)
				if (_SoundSettings.SoundPocketIsEnabled)
				{
					Rank? rank = this.Calculator.PocketRank;
					// A null rank makes the comparison null, and null >= 0 is false, so nothing
					// plays until a rank exists; the minimum setting is compared as a Rank built
					// with 169.
					if (rank?.CompareTo(new Rank(_SoundSettings.SoundPocketRanksMinimum, 169)) >= 0)
					{
						// The mark is set even if no file turns out to exist, so this state is not
						// retried.
						_soundPlayedForState = StreetState.Pocket;
						OnPlaySound(_SoundSettings.PocketSoundFiles.Cast<SoundFileElement>());
					}
				}

		}

		private void OnStateChanged()
		{
			if (_soundPlayedForState != Calculator.State)
				_soundPlayedForState = null;
			// Both checks are rerun under the new state, so a rank or equity published earlier can
			// still trigger its sound.
			OnPocketRankChanged();
			OnEquityChanged();
		}


		private void OnWin()
		{
			if (_SoundSettings.SoundWinIsEnabled)
				OnPlaySound(_SoundSettings.WinSoundFiles.Cast<SoundFileElement>());
		}


		private void OnEquityChanged()
		{
			if (_soundPlayedForState == null && _SoundSettings.SoundRiverIsEnabled)
				if (Calculator.State == StreetState.River)
				{
					Probability? equity = Calculator.Statistics.Equity;
					// The river minimum is compared as Probability(minimum, 100); a null equity
					// fails the >= 0 test and plays nothing.
					if (equity?.CompareTo(new Probability(_SoundSettings.SoundRiverMinimum, 100)) >= 0)
					{
						_soundPlayedForState = StreetState.River;
						OnPlaySound(_SoundSettings.RiverSoundFiles.Cast<SoundFileElement>());
					}
				}
		}

		private void OnPlaySound(IEnumerable<SoundFileElement> soundFiles)
		{
			// Configured files missing on disk are dropped before Shuffle reorders the rest and
			// the first is taken; with none left, no event is raised.
			var soundFile = 
				soundFiles
					.Where(f => File.Exists(f.Path))
					.Shuffle()
					.FirstOrDefault();

			if (soundFile != null)
				OnPlaySound(new PlaySoundEventArgs(soundFile.Path));
		}

		private void OnPlaySound(PlaySoundEventArgs e)
		{
			if (PlaySound != null)
				PlaySound(this, e);
		}

		/// <summary>
		/// Each UserWon from the current table reaches OnWin, gated only by the win-enabled
		/// setting.
		/// </summary>
		private void Table_UserWon(object sender, EventArgs e)
		{
			OnWin();
		}

		#endregion Methods 
	}
}

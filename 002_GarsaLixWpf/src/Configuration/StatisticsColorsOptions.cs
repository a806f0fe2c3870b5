/*
 * Exposes two integer settings of a HandRankingsSection as bindable properties, reading and
 * writing them directly on the section and raising PropertyChanged only when a value actually
 * changes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using GarsaLix.Configuration;
using GarsaLix.Integration;

namespace GarsaLix.Wpf.Configuration
{
	public class StatisticsColorsOptions : INotifyPropertyChanged
	{
		public StatisticsColorsOptions(HandRankingsSection ratingColorSection)
		{
			_section = ratingColorSection;
		}

		HandRankingsSection _section;

		public Int32 PocketRankLow
		{
			get { return _section.PocketRankLow; }
			set
			{
				// Skipping equal values keeps bound views from reacting to no-op writes.
				if (_section.PocketRankLow != value) {
					_section.PocketRankLow = value;
					OnPropertyChanged("PocketRankLow");
				}
			}
		}

		public Int32 PocketRankHigh
		{
			get { return _section.PocketRankHigh; }
			set
			{
				if (_section.PocketRankHigh != value) {
					_section.PocketRankHigh = value;
					OnPropertyChanged("PocketRankHigh");
				}
			}
		}

		protected void OnPropertyChanged(string propertyName)
		{
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(propertyName));
			// Event args come from a shared cache keyed by property name, so repeated
			// notifications reuse one instance per name.
			OnPropertyChanged(PropertyChangedHelper.Cache[propertyName]);
		}

		protected void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			Contract.Requires<ArgumentNullException>(e != null, "e");
			var handler = PropertyChanged;
			if (handler != null) handler(this, e);
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}

/*
 * Wraps an HHSettingsManager and builds a WPF-facing options object over each of its sections, all
 * of them once in the constructor. The properties only return those objects, and Save passes
 * straight through to the wrapped manager. Sound options combine the .wav files found in a Sounds
 * folder beside the entry assembly with the stored sound settings. Default lazily wraps
 * HHSettingsManager.Default.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using GarsaLix;
using GarsaLix.Collections;
using GarsaLix.Configuration;
using GarsaLix.Linq;
using GarsaLix.Licensing;
using Microsoft.Win32;

namespace GarsaLix.Wpf.Configuration
{
	public class WpfSettingsManager
	{
		public WpfSettingsManager(HHSettingsManager settings)
		{
			_settings = settings;
			_misc = new MiscellaneousOptions(settings.Miscellaneous);
			_cardColors = new EquityRatingOptions(settings.EquityRankings);
			_statistics = new StatisticsColorsOptions(settings.StatisticsColors);
			_windowLocations = new WindowLocationOptions(settings.WindowLocations);
			IEnumerable<string> files;
			try
			{
				string location = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
				string folder = Path.Combine(location, "Sounds");
				// A missing folder throws DirectoryNotFoundException, which is an IOException, so
				// that case yields an empty file list; UnauthorizedAccessException is not an
				// IOException and still propagates.
				files = Directory.GetFiles(folder, "*.wav");
			}
			catch (IOException)
			{
				// If this function fails, let it fail silently.
				// If there are no files to find, it is not the caller's fault.
				files = Enumerable.Empty<string>();
			}
			_sounds = new SoundOptions(files, settings.Sounds);
		}
		public static WpfSettingsManager Default
		{
			get
			{
				// Built on first access, which App_Exit may trigger through its Save call.
				if (_default == null)
				{
					_default = new WpfSettingsManager(HHSettingsManager.Default);
				}
				return _default;
			}
		}
		public MiscellaneousOptions Miscellaneous
		{
			get
			{
				return _misc;
			}
		}
		public SoundOptions Sounds
		{
			get
			{
				return _sounds;
			}
		}
		/// <summary>
		/// Saving goes only through the wrapped manager; none of the option objects is saved on its
		/// own here.
		/// </summary>
		public void Save()
		{
			_settings.Save();
		}
		public EquityRatingOptions EquityRankings
		{
			get
			{
				return _cardColors;
			}
		}
		public StatisticsColorsOptions StatisticsColors
		{
			get
			{
				return _statistics;
			}
		}
		public WindowLocationOptions WindowLocations
		{
			get
			{
				return _windowLocations;
			}
		}

		private HHSettingsManager _settings;

		private MiscellaneousOptions _misc;
		private EquityRatingOptions _cardColors;
		private StatisticsColorsOptions _statistics;
		private WindowLocationOptions _windowLocations;
		private SoundOptions _sounds;

		private static WpfSettingsManager _default;
	}
}

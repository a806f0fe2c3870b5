/*
 * Loads and saves user settings through System.Configuration, treating a user.config file in the
 * app data folder as a standalone configuration. FromFile copies that file to a temp path,
 * rewrites section type names there and opens the temp copy. All edits go to the temp copy until
 * Save writes it and copies it back. The section accessors derive a section name from the type
 * name and add an empty section when none exists. The plugin variant replaces a generic plugin
 * section with the requested subtype and keeps its XML.
 */
using System;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace GarsaLix.Configuration
{
	public class HHSettingsManager
	{
		public static HHSettingsManager Default
		{
			get 
			{
				// Created on first use and then shared.
				if (_default == null)
				{
					var fileName = Path.Combine(PokerCalculator.AppDataPath, "user.config");
					_default = FromFile(fileName);
				}
				return _default;
			}
		}
		public string SavePath
		{
			get { return _savePath; }
		}

		#region Private Members
		private static HHSettingsManager _default;
		#endregion

		#region Factories

		public static HHSettingsManager FromFile(string filename)
		{
			var savePath = Path.Combine(PokerCalculator.AppDataPath, "user.config");
			var tempPath = Path.GetTempFileName();
			// With no saved settings, the empty temp file is deleted, so LoadConfigurationFromFile
			// is given a path with no file.
			if (File.Exists(savePath))
			{
				try
				{
					File.Copy(savePath, tempPath, true);
					StripVersions(tempPath);
				}
				catch (FileNotFoundException)
				{
					// Odd, but still seeing these exceptions in the wild
					File.Delete(tempPath);
				}
				catch (IOException)
				{
					//We're not handling because this is only an ApplicationScoped copy.
				}
			}
			else
			{
				File.Delete(tempPath);
			}
			var config = LoadConfigurationFromFile(tempPath);

			var settingsManager = new HHSettingsManager(config, savePath);
			
			return settingsManager;
		}

		private static System.Configuration.Configuration LoadConfigurationFromFile(string filepath)
		{
			var map = new ConfigurationFileMap();
			// Mapping the file as the machine configuration opens it as the root of the hierarchy
			// instead of layering it over the application's own .config.
			map.MachineConfigFilename = filepath;
			var config = ConfigurationManager.OpenMappedMachineConfiguration(map);
			return config;
		}

		private static void StripVersions(string filePath)
		{
			var doc = XDocument.Load(filePath);
			var sections = doc.XPathSelectElements("/configuration/configSections/section");
			var toRemove = new List<XNode>();
			foreach (var element in sections)
			{
				// Every section element must carry a type attribute, or Value is read on null.
				var type = element.Attribute("type").Value;
				if (type.Contains("GarsaLix.Integration.PokerStars.Configuration") ||
					type.Contains("GarsaLix.Integration.FullTilt.Configuration"))
				{
					toRemove.Add(element);
				}
				else
				{
					// A type written as type name, assembly, then Version, Culture and
					// PublicKeyToken parts keeps only its first two parts, e.g. "X.FooSection, X".
					// The type needs at least one comma-plus-space separator, or Join with a count
					// of 2 throws.
					var typeParts = Regex.Split(type, @",\s+");
					var newType = String.Join(", ", typeParts, 0, 2);
					element.SetAttributeValue("type", newType);
				}
			}
			// Removal waits until the loop ends so the tree isn't changed while the XPath results
			// are being enumerated.
			foreach (var node in toRemove)
			{
				node.Remove();
			}
			doc.Save(filePath);
		}
		#endregion
		
		#region .ctor
		private HHSettingsManager(System.Configuration.Configuration config, string filename)
		{
			this._config = config;
			_savePath = filename;
		}

		#endregion

		#region Public Properties

		public EquityRankingsSection EquityRankings
		{
			get { return CreateOrGetSection<EquityRankingsSection>(); }
		}

		public SoundsSection Sounds
		{
			get { return CreateOrGetSection<SoundsSection>(); }
		}

		public MiscellaneousSection Miscellaneous
		{
			get { return CreateOrGetSection<MiscellaneousSection>(); }
		}

		public WindowLocationsSection WindowLocations
		{
			get { return CreateOrGetSection<WindowLocationsSection>(); }
		}

		/// <summary>
		/// The section is named HandRankings, since the name comes from the type and not from this
		/// property.
		/// </summary>
		public HandRankingsSection StatisticsColors
		{
			get { return CreateOrGetSection<HandRankingsSection>(); }
		}
		
		#endregion

		#region Public Methods

		public T CreateOrGetSection<T>() where T : ConfigurationSection, new()
		{
			// EquityRankingsSection becomes the section name "EquityRankings".
			var sectionName = typeof(T).Name;
			if (sectionName.EndsWith("Section", StringComparison.Ordinal))
				sectionName = sectionName.Remove(sectionName.Length - "Section".Length);
			var result = CreateOrGetSection<T>(sectionName);
			return result;
		}

		/// <summary>
		/// Synchronized locks on the instance, so this method, the plugin lookup and Save never
		/// interleave on one manager.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public T CreateOrGetSection<T>(string sectionName) where T : ConfigurationSection, new()
		{
			T result = (T)_config.GetSection(sectionName);
			if (result == null)
			{
				result = new T();
				// Lets the new section be defined at the local-user level when saved.
				result.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
				_config.Sections.Add(sectionName, result);
			}
			return result;
		}

		public T CreateOrGetPluginSettings<T>() where T : PluginConfigurationSection, new()
		{
			var sectionName = typeof(T).Name;
			if (sectionName.EndsWith("Section", StringComparison.Ordinal))
				sectionName = sectionName.Remove(sectionName.Length - "Section".Length);
			var result = CreateOrGetPluginSettings<T>(sectionName);
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public T CreateOrGetPluginSettings<T>(string sectionName) where T : PluginConfigurationSection, new()
		{
			// If an earlier call already stored a T under this name, the cast below succeeds and
			// the section is returned as it is.
			PluginConfigurationSection plugin = CreateOrGetSection<PluginConfigurationSection>(sectionName);
			T result = plugin as T;
			if(result == null)
			{
				result = new T();
				result.SectionInformation.Type = plugin.SectionInformation.Type;
				// This is a bit fiddly, but ConfigurationSection APIs don't permit instantiating an existing type
				result.SectionInformation.SetRawXml(plugin.SectionInformation.GetRawXml());
				// The generic section is removed first because Add rejects a name that is already
				// present.
				_config.Sections.Remove(sectionName);
				_config.Sections.Add(sectionName, result);
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Save()
		{
			// Writes the temp file at _config.FilePath, then copies it over the save path and
			// creates the folder when it is missing.
			_config.Save(ConfigurationSaveMode.Minimal, true);
			var directory = Path.GetDirectoryName(_savePath);
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			File.Copy(_config.FilePath, _savePath, true);
		}

		#endregion

		private System.Configuration.Configuration _config;
		private string _savePath;
	}
}

/*
 * Presents a sound configuration section as bindable options. The constructor wraps one shared
 * list of available sound file paths three times, once each for pocket, river and win sounds, and
 * ties each copy to that event's collection of enabled files in the section. If the section says
 * defaults are not loaded yet, reflection finds the DefaultFile attributes on the three list
 * properties and enables the matching files. The two rank thresholds raise PropertyChanged only
 * when their value changes, while the three on/off switches write straight to the section and
 * raise nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;
using System.IO;
using GarsaLix.Configuration;

namespace GarsaLix.Wpf.Configuration
{
    public class SoundOptions : INotifyPropertyChanged
    {
        #region Fields

        private SoundsSection _soundsSection;
        private ReadOnlyCollection<SoundFile> _PocketSoundFiles;
        private ReadOnlyCollection<SoundFile> _RiverSoundFiles;
        private ReadOnlyCollection<SoundFile> _WinSoundFiles;

        #endregion

        public SoundOptions(IEnumerable<string> soundFiles, SoundsSection sounds)
        {
            _soundsSection = sounds;

            // Each list gets its own SoundFile objects over the same paths, and each set is tied
            // to a different enabled collection in the section.
            _PocketSoundFiles = Wrap(soundFiles, sounds.PocketSoundFiles);
            _RiverSoundFiles = Wrap(soundFiles, sounds.RiverSoundFiles);
            _WinSoundFiles = Wrap(soundFiles, sounds.WinSoundFiles);

            // This call must come after the three assignments, because LoadDefaults reads the
            // lists back through the public properties.
            if (!sounds.AreDefaultsLoaded)
            {
                LoadDefaults();
            }
        }

        private ReadOnlyCollection<SoundFile> Wrap(IEnumerable<string> soundFiles, ConfigurationElementCollection<string, SoundFileElement> enabledSoundFiles)
        {
            // ToList builds the wrappers once, in the order of soundFiles, so every read of a
            // property returns the same objects.
            return soundFiles.Select(f => new SoundFile(f, enabledSoundFiles)).ToList().AsReadOnly();
        }

        [DefaultFile("WannaTurnUpTheHeat.wav")]
        public ReadOnlyCollection<SoundFile> PocketSoundFiles
        {
            get { return _PocketSoundFiles; }
        }

        [DefaultFile("FireItUp.wav")]
        public ReadOnlyCollection<SoundFile> RiverSoundFiles
        {
            get
            {
                return _RiverSoundFiles;
            }
        }

        /// <summary>
        /// Both attributes apply, so a first load enables both of these files for wins.
        /// </summary>
        [DefaultFile("CelebrateWin.wav")]
        [DefaultFile("ThankYouComeAgain.wav")]        
        public ReadOnlyCollection<SoundFile> WinSoundFiles
        {
            get
            {
                return _WinSoundFiles;
            }
        }


        /// <summary>
        /// Compares only the file name part, exactly and case-sensitively: a path ending in
        /// "FireItUp.wav" matches "FireItUp.wav", but one ending in "fireitup.wav" does not. Of
        /// several matches, the first one is returned.
        /// </summary>
        private bool TryFindFile(IEnumerable<string> files, string filename, out string match)
        {
            var found = files.Where(f => Path.GetFileName(f) == filename);

            match = found.FirstOrDefault();

            return match != null;
        }

        private void LoadDefaults()
        {
            var properties = GetType().GetProperties();
            // Only the three list properties pass this filter, so the int and bool properties are
            // never inspected for attributes.
            var defaultFileProperties = properties.Where(p => p.PropertyType == typeof(ReadOnlyCollection<SoundFile>));

            // Pairs every file with every default name on its property and ignores case, so
            // "sounds\celebratewin.wav" matches "CelebrateWin.wav". If the same name appears in
            // two paths, both are enabled.
            var defaultAttributedProperties = from p in defaultFileProperties
                                              let files = (IEnumerable<SoundFile>) p.GetValue(this, null)
                                              let defaults = p.GetCustomAttributes<DefaultFileAttribute>().ToArray()
                                              from f in files
                                              from d in defaults
                                              where string.Equals(Path.GetFileName(f.Filename), d.Filename, StringComparison.InvariantCultureIgnoreCase)
                                              select f;

            foreach (var file in defaultAttributedProperties)
            {
                file.IsEnabled = true;
            }

            // The flag is set last, so a later load of this section does not enable again files
            // the user has turned off.
            _soundsSection.AreDefaultsLoaded = true;
        }

        public int SoundPocketRanksMinimum
        {
            get
            {
                return _soundsSection.SoundPocketRanksMinimum;
            }
            set
            {
                // Setting the same value again raises no PropertyChanged.
                if (_soundsSection.SoundPocketRanksMinimum != value)
                {
                    _soundsSection.SoundPocketRanksMinimum = value;
                    OnPropertyChanged("SoundPocketRanksMinimum");
                }
            }
        }

        public int SoundRiverMinimum
        {
            get
            {
                return _soundsSection.SoundRiverMinimum;
            }
            set
            {
                if (_soundsSection.SoundRiverMinimum != value)
                {
                    _soundsSection.SoundRiverMinimum = value;
                    OnPropertyChanged("SoundRiverMinimum");
                }
            }
        }

        public bool SoundPocketIsEnabled
        {
            get
            {
                return _soundsSection.SoundPocketIsEnabled;
            }
            set
            {
                // Unlike the thresholds, this setter raises no change notification.
                _soundsSection.SoundPocketIsEnabled = value;
            }
        }

        public bool SoundRiverIsEnabled
        {
            get
            {
                return _soundsSection.SoundRiverIsEnabled;
            }
            set
            {
                _soundsSection.SoundRiverIsEnabled = value;
            }
        }

        public bool SoundWinIsEnabled
        {
            get
            {
                return _soundsSection.SoundWinIsEnabled;
            }
            set
            {
                _soundsSection.SoundWinIsEnabled = value;
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copying to a local keeps a handler removed between the check and the call from
            // causing a null invocation.
            var changed = PropertyChanged;

            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

    }
}

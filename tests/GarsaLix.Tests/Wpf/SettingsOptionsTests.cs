/*
 * Drives the option wrappers that the settings tabs bind to, each over a fresh configuration
 * section. Each setter must write through to its section and raise PropertyChanged with its own
 * name. SoundOptions, on first load, enables the default sounds among the files it is given and
 * records in the section that it has done so. That record means a later wrapper keeps off any
 * default the user turned off.
 */
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Linq;
using GarsaLix.Configuration;
using GarsaLix.Wpf.Configuration;
using Xunit;

namespace GarsaLix.Tests.Wpf
{
    // What the option tabs bind: the wrappers over the user.config sections.
    public class SettingsOptionsTests
    {
        [Fact]
        public void TabOptionsWriteTheSectionsAndNotifyTheirBindings()
        {
            var equity = new EquityRankingsSection();
            var ranks = new HandRankingsSection();
            var misc = new MiscellaneousSection();
            var changed = new List<string>();
            PropertyChangedEventHandler record = (s, e) => changed.Add(e.PropertyName);

            var equityOptions = new EquityRatingOptions(equity);
            var rankOptions = new StatisticsColorsOptions(ranks);
            var miscOptions = new MiscellaneousOptions(misc);
            ((INotifyPropertyChanged)equityOptions).PropertyChanged += record;
            ((INotifyPropertyChanged)rankOptions).PropertyChanged += record;
            // One handler for all three wrappers lets the list record the order across them.
            miscOptions.PropertyChanged += record;

            equityOptions.TurnHigh = 55;
            rankOptions.PocketRankLow = 100;
            miscOptions.ProbabilityDisplayChoice = ProbabilityDisplayChoice.Odds;
            miscOptions.WindowBackgroundColor = "#FFFF0000";
            miscOptions.ShowHud = false;

            Assert.Equal(55, equity.TurnHigh);
            Assert.Equal(100, ranks.PocketRankLow);
            Assert.Equal(ProbabilityDisplayChoice.Odds, misc.ProbabilityDisplayChoice);
            Assert.Equal("#FFFF0000", misc.WindowBackgroundColor);
            Assert.False(misc.ShowHud);
            // Exactly one name per set, in the order set. A setter that raised twice, or not at
            // all, fails here.
            Assert.Equal(new[] { "TurnHigh", "PocketRankLow", "ProbabilityDisplayChoice", "WindowBackgroundColor", "ShowHud" }, changed);
        }

        [Fact]
        public void DefaultSoundsAreEnabledOnce()
        {
            var sounds = new SoundsSection();
            // As WpfSettingsManager finds them in the exe's Sounds folder.
            var files = new[] { "WannaTurnUpTheHeat.wav", "FireItUp.wav", "CelebrateWin.wav", "ThankYouComeAgain.wav", "Other.wav" }
                .Select(f => Path.Combine(Path.Combine("GarsaLix", "Sounds"), f)).ToArray();

            // Building the options loads the defaults into the empty section. That gives one
            // pocket sound, one river sound and two win sounds; "Other.wav" is never enabled.
            var options = new SoundOptions(files, sounds);

            Assert.True(sounds.AreDefaultsLoaded);
            Assert.Equal(new[] { files[0] }, options.PocketSoundFiles.Where(f => f.IsEnabled).Select(f => f.Filename));
            Assert.Equal(new[] { files[1] }, options.RiverSoundFiles.Where(f => f.IsEnabled).Select(f => f.Filename));
            Assert.Equal(new[] { files[2], files[3] }, options.WinSoundFiles.Where(f => f.IsEnabled).Select(f => f.Filename));
            // The section stores the path as given, and the first win default comes first.
            Assert.Equal(files[2], sounds.WinSoundFiles[0].Path);

            // A default the user turned off stays off.
            options.WinSoundFiles[3].IsEnabled = false;
            // A second wrapper over the same section does not enable the defaults again: file 3
            // stays off, and file 2 stays on.
            var again = new SoundOptions(files, sounds);
            Assert.False(again.WinSoundFiles[3].IsEnabled);
            Assert.True(again.WinSoundFiles[2].IsEnabled);
        }
    }
}

/*
 * Checks the HHSettingsManager sections. It reads each section's defaults, changes a value in
 * each, and saves to user.config under the app-data path. It then reads the file into a separate
 * instance with FromFile. The constructor runs CalculatorTestEnvironment.Ensure before each test.
 */
using System.IO;
using GarsaLix.Configuration;
using Xunit;

namespace GarsaLix.Tests.Calculator
{
    /// <summary>
    /// xUnit runs the tests of one named collection one after another, so tests sharing the
    /// calculator environment don't overlap.
    /// </summary>
    [Collection("Calculator")]
    public class SettingsTests
    {
        public SettingsTests()
        {
            CalculatorTestEnvironment.Ensure();
        }

        [Fact]
        public void DefaultSections_LoadDefaults_SaveToUserConfig_AndLoadBack()
        {
            var settings = HHSettingsManager.Default;
            Assert.Equal(Path.Combine(PokerCalculator.AppDataPath, "user.config"), settings.SavePath);
            Assert.Equal(15, settings.EquityRankings.PocketLow);
            Assert.Equal(85, settings.StatisticsColors.PocketRankLow);
            Assert.Equal("#FF408080", settings.Miscellaneous.WindowBackgroundColor);
            Assert.Equal(0.0, settings.WindowLocations.MainWindowPositionLeft);
            Assert.True(settings.Sounds.SoundPocketIsEnabled);
            // Sound defaults start unloaded and the win list starts empty, so the later count of 1
            // comes from this test's Add.
            Assert.False(settings.Sounds.AreDefaultsLoaded);
            Assert.Equal(0, settings.Sounds.WinSoundFiles.Count);

            settings.EquityRankings.PocketLow = 20;
            settings.StatisticsColors.PocketRankLow = 90;
            settings.Miscellaneous.WindowBackgroundColor = "Red";
            settings.WindowLocations.MainWindowPositionLeft = 12.5;
            settings.Sounds.SoundRiverMinimum = 75;
            settings.Sounds.AreDefaultsLoaded = true;
            settings.Sounds.WinSoundFiles.Add(new SoundFileElement("win.wav"));
            // Adding and then removing by path leaves the pocket list empty; the loaded count of 0
            // shows the removal reached the file.
            settings.Sounds.PocketSoundFiles.Add(new SoundFileElement("pocket.wav"));
            settings.Sounds.PocketSoundFiles.Remove("pocket.wav");
            settings.Save();
            Assert.True(File.Exists(settings.SavePath));

            // A separate instance read from SavePath, so each assert below checks the file and not
            // the object in memory.
            var loaded = HHSettingsManager.FromFile(settings.SavePath);
            Assert.Equal(20, loaded.EquityRankings.PocketLow);
            Assert.Equal(90, loaded.StatisticsColors.PocketRankLow);
            Assert.Equal("Red", loaded.Miscellaneous.WindowBackgroundColor);
            Assert.Equal(12.5, loaded.WindowLocations.MainWindowPositionLeft);
            Assert.Equal(75, loaded.Sounds.SoundRiverMinimum);
            Assert.True(loaded.Sounds.AreDefaultsLoaded);
            Assert.Equal(1, loaded.Sounds.WinSoundFiles.Count);
            Assert.Equal("win.wav", loaded.Sounds.WinSoundFiles[0].Path);
            // Contains takes a path string, like Remove above.
            Assert.True(loaded.Sounds.WinSoundFiles.Contains("win.wav"));
            Assert.Equal(0, loaded.Sounds.PocketSoundFiles.Count);
        }
    }
}

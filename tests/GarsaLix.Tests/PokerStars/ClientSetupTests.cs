using System;
using System.IO;
using System.Linq;
using GarsaLix.Integration.PokerStars;
using GarsaLix.Tests.Calculator;
using Xunit;

namespace GarsaLix.Tests.PokerStars
{
    // The client's prefs (user.ini in its data folder), as the first-run setup edits them while the
    // client is closed. Here the client has no image file name, so it is not started again.
    // Dumps save the program's settings first: with the calculator's tests, in their data folder.
    [Collection("Calculator")]
    public class ClientSetupTests : IDisposable
    {
        readonly PokerStarsSite _site = new PokerStarsSite();

        public ClientSetupTests()
        {
            CalculatorTestEnvironment.Ensure();
        }

        public void Dispose()
        {
            _site.Dispose();
        }

        [Fact]
        public void HandHistoriesAreTurnedOnAndThePasswordIsMaskedInDumps()
        {
            string ini = _site.Write("user.ini", "[Options]", "SaveMyHands=0", "DealerChat=0", "Locale=3", "PWD=secret", "[Layout]", "X=1");
            var prefs = new PSPrefsManager(_site.Folder, _site.Room, "John Smith");

            prefs.Process_Exited();

            string[] lines = File.ReadAllLines(ini);
            Assert.Contains("SaveMyHands=1", lines);
            Assert.Contains("DealerChat=2", lines);
            Assert.Contains("Locale=0", lines);
            // The new key goes into [Options], not after the last section.
            string path = lines.Single(l => l.StartsWith("SaveMyHandsPath=")).Substring("SaveMyHandsPath=".Length);
            Assert.True(Array.IndexOf(lines, "SaveMyHandsPath=" + path) < Array.IndexOf(lines, "[Layout]"));
            Assert.StartsWith(_site.Folder, path);
            Assert.StartsWith(path, prefs.GetHistoryPath());
            Assert.EndsWith("JohnSmith", prefs.GetHistoryPath());

            string dump = prefs.GetConfigDumps()["user.ini"];
            Assert.Contains("PWD=********", dump);
            Assert.DoesNotContain("secret", dump);
        }

        [Fact]
        public void WithoutUserIniTheSetupWritesNothingAndDoesNotFail()
        {
            var prefs = new PSPrefsManager(_site.Folder, _site.Room, "hero");

            prefs.Process_Exited();

            Assert.False(File.Exists(Path.Combine(_site.Folder, "user.ini")));
        }
    }
}

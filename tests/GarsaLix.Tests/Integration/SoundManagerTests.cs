using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GarsaLix.Configuration;
using Xunit;

namespace GarsaLix.Tests.Integration
{
    public class SoundManagerTests : IDisposable
    {
        readonly string _pocketFile = Path.GetTempFileName();
        readonly string _riverFile = Path.GetTempFileName();
        readonly string _winFile = Path.GetTempFileName();
        readonly SoundsSection _settings = new SoundsSection();
        readonly List<string> _played = new List<string>();

        public SoundManagerTests()
        {
            _settings.PocketSoundFiles.Add(new SoundFileElement(_pocketFile));
            _settings.RiverSoundFiles.Add(new SoundFileElement(_riverFile));
            _settings.WinSoundFiles.Add(new SoundFileElement(_winFile));
            _settings.SoundPocketRanksMinimum = 10;
            _settings.SoundRiverMinimum = 90;
        }

        public void Dispose()
        {
            File.Delete(_pocketFile);
            File.Delete(_riverFile);
            File.Delete(_winFile);
        }

        // Deals the cards into a new calculator watched by a SoundManager and waits until the
        // simulation has set what the sounds are decided on.
        string[] PlayedFor(Func<PokerCalculator, bool> done, params string[] cardsByStreet)
        {
            var calculator = new PokerCalculator();
            var sounds = new SoundManager(_settings, calculator);
            sounds.PlaySound += (s, e) => { lock (_played) _played.Add(e.Filename); };
            var streets = new[] { StreetState.Pocket, StreetState.Flop, StreetState.Turn, StreetState.River };
            for (int i = 0; i < cardsByStreet.Length; i++)
                calculator.Dealt.putDealerCards(cardsByStreet[i], streets[i]);
            for (int i = 0; i < 300 && !done(calculator); i++)
                Thread.Sleep(100);
            Assert.True(done(calculator));
            Thread.Sleep(200);
            lock (_played)
            {
                var played = _played.ToArray();
                _played.Clear();
                return played;
            }
        }

        string[] PlayedForPocket(string cards)
        {
            return PlayedFor(c => c.PocketRank.HasValue, cards);
        }

        string[] PlayedForRiver(string pocket, string board)
        {
            var b = board.Split(' ');
            return PlayedFor(c => c.Statistics.Equity.HasValue, pocket, b[0] + " " + b[1] + " " + b[2], b[3], b[4]);
        }

        [Fact]
        public void PocketSoundForARankAtOrAboveTheMinimumWhenEnabled()
        {
            Assert.Equal(new[] { _pocketFile }, PlayedForPocket("Ah Ad"));
            Assert.Empty(PlayedForPocket("7c 2d"));
            _settings.SoundPocketIsEnabled = false;
            Assert.Empty(PlayedForPocket("Ah Ad"));
        }

        [Fact]
        public void RiverSoundForAnEquityAtOrAboveTheMinimumWhenEnabled()
        {
            Assert.Equal(new[] { _riverFile }, PlayedForRiver("Ah Ad", "Ac As 2d 7h 9c"));
            Assert.Empty(PlayedForRiver("7c 2d", "Ah Kh Qh Jh 9s"));
            _settings.SoundRiverIsEnabled = false;
            Assert.Empty(PlayedForRiver("Ah Ad", "Ac As 2d 7h 9c"));
        }

        [Fact]
        public void WinSoundWhenTheUserWinsAtTheActiveTableWhenEnabled()
        {
            using (var site = new TestPokerSite(null))
            {
                var table = site.OpenTable("Alpha", "me");
                var sounds = new SoundManager(_settings) { Table = table };
                sounds.PlaySound += (s, e) => _played.Add(e.Filename);

                table.Win();
                Assert.Equal(new[] { _winFile }, _played);

                _played.Clear();
                _settings.SoundWinIsEnabled = false;
                table.Win();
                Assert.Empty(_played);
            }
        }
    }
}

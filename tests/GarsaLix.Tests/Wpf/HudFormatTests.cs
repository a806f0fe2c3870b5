using System;
using System.Globalization;
using System.Reflection;
using GarsaLix.Wpf;
using Xunit;

namespace GarsaLix.Tests.Wpf
{
    // The HUD label's text is HudDisplayConverter's format through these two formatters.
    public class HudFormatTests
    {
        private const string HudFormat = "{0:12}: ({1:N0}) {2:P0}/{3:P0}/{4:N1}/{5:P0}";

        [Fact]
        public void HudTextTruncatesTheNameAndShowsRatesAsPercentages()
        {
            // PercentageFormatter is internal to the exe.
            var percentages = (IFormatProvider)Activator.CreateInstance(
                typeof(StringTruncationFormatter).Assembly.GetType("GarsaLix.Wpf.PercentageFormatter"),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { CultureInfo.InvariantCulture }, null);
            var formatter = new StringTruncationFormatter(percentages);

            string text = string.Format(formatter, HudFormat, "Bartholomew_the_Great", 1234, 0.25f, 0.18f, 2.5f, 0.4f);
            Assert.Equal("Bartholomew_: (1,234) 25/18/2.5/40", text);

            // A player with no hands yet has no rates.
            text = string.Format(formatter, HudFormat, "Bob", 0, null, null, null, null);
            Assert.Equal("Bob: (0) ///", text);
        }
    }
}

/*
 * Checks that Probability and Rank format, parse and compare as expected, and that they survive
 * both XmlSerializer and TypeDescriptor string conversion. Each test formats values against fixed
 * text and parses text back. It then sends a Holder through XmlRoundTrip and the type's converter,
 * and checks that chances and possibilities come back unreduced.
 */
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using Xunit;

namespace GarsaLix.Tests.Calculator
{
    public class ProbabilityAndRankTests
    {
        /// <summary>
        /// Holds one value of each type so one XmlSerializer covers both; the fields are public so
        /// the serializer writes and reads them.
        /// </summary>
        public class Holder
        {
            public Probability Probability;
            public Rank Rank;
        }

        /// <summary>
        /// Serializes to an in-memory string and deserializes a new Holder from that text, so the
        /// result carries only what the XML held.
        /// </summary>
        private static Holder XmlRoundTrip(Holder value)
        {
            var serializer = new XmlSerializer(typeof(Holder));
            var writer = new StringWriter();
            serializer.Serialize(writer, value);
            return (Holder)serializer.Deserialize(new StringReader(writer.ToString()));
        }

        [Fact]
        public void Probability_FormatsParsesAndRoundTrips()
        {
            var culture = CultureInfo.InvariantCulture;
            var quarter = new Probability(1, 4);
            Assert.Equal("1/4", quarter.ToString("F", culture));
            // "O" writes odds against: 4 - 1 = 3 against, 1 for, giving 3:1; for 2/5 that is 5 - 2
            // = 3 against 2, and the lowercase "o" on the next line gives the same form.
            Assert.Equal("3:1", quarter.ToString("O", culture));
            Assert.Equal("3:2", new Probability(2, 5).ToString("o", culture));
            // As the expected text shows, the custom pattern puts chances where "c" stands and
            // possibilities where "t" stands.
            Assert.Equal("1 of 4", quarter.ToString("c of t", culture));
            // Zero possibilities formats as "--" rather than as a ratio.
            Assert.Equal("--", new Probability(0, 0).ToString("F", culture));

            var parsed = Probability.Parse("3/12");
            // "3/12" equals 1/4, so equality compares the ratio, yet the next line shows
            // Possibilities keeps 12 rather than a reduced value.
            Assert.Equal(quarter, parsed);
            Assert.Equal(12, parsed.Possibilities);
            Probability bad;
            // Chances above possibilities are rejected.
            Assert.False(Probability.TryParse("5/4", out bad));
            // Parse accepts only the slash form, not the odds form that "O" writes, and throws
            // where TryParse returns false.
            Assert.Throws<System.FormatException>(() => Probability.Parse("1:4"));

            var back = XmlRoundTrip(new Holder { Probability = new Probability(3, 12), Rank = new Rank(1, 2) });
            Assert.Equal(3, back.Probability.Chances);
            Assert.Equal(12, back.Probability.Possibilities);

            // The converter's invariant text keeps the unreduced 3/12.
            var converter = TypeDescriptor.GetConverter(typeof(Probability));
            Assert.Equal("3/12", converter.ConvertToInvariantString(new Probability(3, 12)));
            var converted = (Probability)converter.ConvertFromInvariantString("3/12");
            Assert.Equal(12, converted.Possibilities);
        }

        [Fact]
        public void Rank_FormatsParsesAndRoundTrips()
        {
            // en-US puts a comma group separator in N0 output, which the converter step below
            // depends on.
            var culture = CultureInfo.GetCultureInfo("en-US");
            var rank = new Rank(12, 1081);
            // N0 is applied to both numbers, so only 1081 gets a separator.
            Assert.Equal("12/1,081", rank.ToString("N0", culture));
            // Spaces around both numbers are accepted, and 12/1081 equals 24/2162 by ratio.
            Assert.Equal(new Rank(24, 2162), Rank.Parse(" 12 / 1081 "));
            Rank bad;
            Assert.False(Rank.TryParse("12", out bad));
            // A better rank is the smaller share: 1/169 sorts above 10/169.
            Assert.True(new Rank(1, 169) > new Rank(10, 169));

            // Written as plain integers, so ReadXml can parse it back.
            var back = XmlRoundTrip(new Holder { Probability = new Probability(1, 2), Rank = rank });
            Assert.Equal(12, back.Rank.Chances);
            Assert.Equal(1081, back.Rank.Possibilities);

            // Through the converter, as the default N0 form shows it, group separator included.
            var converter = TypeDescriptor.GetConverter(typeof(Rank));
            // The culture is passed both ways so "1,081" is written and then parsed with the same
            // group separator.
            var text = converter.ConvertToString(null, culture, rank);
            Assert.Equal("12/1,081", text);
            var converted = (Rank)converter.ConvertFromString(null, culture, text);
            Assert.Equal(12, converted.Chances);
            Assert.Equal(1081, converted.Possibilities);
        }
    }
}

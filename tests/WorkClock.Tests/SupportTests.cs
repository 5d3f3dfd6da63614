/*
 * Each test writes a value through a support class and reads it back. The classes covered are
 * URLReader's buy link, several RegSettings values and Logger's appended lines. The registry test
 * expects CreateRegEntries to leave always-on-top false.
 */
using System;
using System.Globalization;
using System.IO;
using ALib;
using Xunit;

namespace WorkClock.Tests
{
    public class SupportTests
    {
        [Fact]
        public void BuyUrlWrittenIsReadBackAndOtherIdsGiveNull()
        {
            URLReader.WriteBuyUrl("http://localhost/buy");
            Assert.Equal("http://localhost/buy", URLReader.GetUrl("BUYLNK"));
            // The id lookup is case-sensitive: "buylnk" finds nothing.
            Assert.Null(URLReader.GetUrl("buylnk"));
            // update.url is not shipped.
            Assert.Null(URLReader.GetUrl("UPDATE"));
        }

        [Fact]
        public void RegistrySettingsReadBackWhatWasSet()
        {
            RegSettings.CreateRegEntries();
            Assert.False(RegSettings.IsAlwaysOnTop());
            RegSettings.SetAlwaysOnTop(true);
            Assert.True(RegSettings.IsAlwaysOnTop());

            RegSettings.SetPreferredCulture(new CultureInfo("de-DE"));
            Assert.Equal("de-DE", RegSettings.GetPreferredCulture().Name);
            // A name that is not a valid culture must make GetPreferredCulture fall back to "en".
            RegSettings.SetRegistryValue("Culture", "no-such-culture-name");
            Assert.Equal("en", RegSettings.GetPreferredCulture().Name);

            RegSettings.SetPreferredSkin("Blue");
            Assert.Equal("Blue", RegSettings.GetPreferredSkin());

            // The date has no fractional seconds, so an exact round trip is expected.
            DateTime time = new DateTime(2021, 2, 3, 4, 5, 6);
            RegSettings.SetSecondTrialKey(time);
            Assert.Equal(time, RegSettings.GetSecondTrialDate());
        }

        [Fact]
        public void LoggerAppendsALinePerPrintAndCreatesTheFile()
        {
            string file = DatabaseTests.TempFile("app.log");
            Logger logger = new Logger(file);
            logger.Print("first");
            Assert.True(File.Exists(file));
            logger.Print("second");

            string[] lines = File.ReadAllLines(file);
            Assert.Equal(2, lines.Length);
            // Only the ":  message" ending is checked; whatever prefix Logger writes before it is
            // not.
            Assert.EndsWith(":  first", lines[0]);
            Assert.EndsWith(":  second", lines[1]);
        }
    }
}

/*
 * Tests the IDataErrorInfo rules of PresetPrescaler and UserTimes. Each test sets the text of one
 * column, reads the indexer for that column, and compares the result with the localized message of
 * the expected id, or with null when the value passes. The constructor resets the language and the
 * static decimal point, time unit and counter. xUnit builds a new instance for each test, so a
 * test that changes these values does not carry them into the next test.
 */
using System.Globalization;
using Infrastructure.BusinessEntities;
using Infrastructure.Constants;
using Infrastructure.Services;
using Xunit;

// The rules read static state (MelvadexConstants, LocalizedStrings), so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VersaCountXP.Tests
{
    /// <summary>
    /// The range, decimal and time-unit rules that the programming view's text boxes are
    /// validated by.
    /// </summary>
    public class BusinessEntitiesTests
    {
        public BusinessEntitiesTests()
        {
            // This runs first because Message reads every expected text through LocalizedStrings
            // in en-US.
            LocalizedStrings.CreateLanguageManager();
            LocalizedStrings.CurrentLanguage = new CultureInfo("en-US");
            // Decimal point 1, time unit 1 and counter 0 are the baseline for the plain range
            // tests; the decimal and hour tests override them in their own bodies.
            MelvadexConstants.CurrentDecimalPoint = 1;
            MelvadexConstants.CurrentTimeUnit = 1;
            MelvadexConstants.CurrentCounter = 0;
        }

        /// <summary>
        /// A missing resource fails here, so it cannot pass for an expected null result.
        /// </summary>
        internal static string Message(string id)
        {
            string text = LocalizedStrings.GetResourceValues(id);
            Assert.False(string.IsNullOrEmpty(text), id + " has no text");
            return text;
        }

        /// <summary>
        /// The cast reaches the error indexer even when it is implemented explicitly; the indexer
        /// gives the error text for a column, or null when the column is valid.
        /// </summary>
        private static string Check(PresetPrescaler row, string column)
        {
            return ((System.ComponentModel.IDataErrorInfo)row)[column];
        }

        /// <summary>
        /// Preset0 accepts blank text and six digits of either sign. Going one past 999999 gives
        /// MSG65, and text that is not a number gives MSG35.
        /// </summary>
        [Theory]
        [InlineData("", null)]
        [InlineData("999999", null)]
        [InlineData("-999999", null)]
        [InlineData("1000000", "IDS_Melvadex_MSG65")]
        [InlineData("12a", "IDS_Melvadex_MSG35")]
        public void PresetRangeAndLength(string preset, string expectedId)
        {
            var row = new PresetPrescaler { Preset0 = preset };
            Assert.Equal(expectedId == null ? null : Message(expectedId), Check(row, "Preset0"));
        }

        /// <summary>
        /// The same bad text gives MSG36 on Preset1 and MSG37 on Preset2, so the message follows
        /// the column.
        /// </summary>
        [Fact]
        public void EachPresetHasItsOwnRangeMessage()
        {
            var row = new PresetPrescaler { Preset1 = "x", Preset2 = "x" };
            Assert.Equal(Message("IDS_Melvadex_MSG36"), Check(row, "Preset1"));
            Assert.Equal(Message("IDS_Melvadex_MSG37"), Check(row, "Preset2"));
        }

        /// <summary>
        /// At counter 0, decimal point 3 accepts 12.34 but rejects 12.3 with MSG53, and decimal
        /// point 2 rejects 12 with MSG53. At counter 2, decimal point 3 gives MSG54 for 12.3, so
        /// the counter and the decimal point together pick the rule.
        /// </summary>
        [Theory]
        [InlineData(3, 0, "12.34", null)]
        [InlineData(3, 0, "12.3", "IDS_Melvadex_MSG53")]
        [InlineData(2, 0, "12", "IDS_Melvadex_MSG53")]
        [InlineData(3, 2, "12.3", "IDS_Melvadex_MSG54")]
        public void PresetDecimalsFollowTheDecimalPointPerCounter(int decimalPoint, int counter, string preset, string expectedId)
        {
            MelvadexConstants.CurrentDecimalPoint = decimalPoint;
            MelvadexConstants.CurrentCounter = counter;
            var row = new PresetPrescaler { Preset1 = preset };
            Assert.Equal(expectedId == null ? null : Message(expectedId), Check(row, "Preset1"));
        }

        /// <summary>
        /// In the hour unit a preset must be three two-digit fields: 99:59:59 passes, while an hour
        /// of 100, a minute or second of 60, single digits or a letter all give MSG55.
        /// </summary>
        [Theory]
        [InlineData("99:59:59", null)]
        [InlineData("100:00:00", "IDS_Melvadex_MSG55")]
        [InlineData("12:60:00", "IDS_Melvadex_MSG55")]
        [InlineData("12:00:60", "IDS_Melvadex_MSG55")]
        [InlineData("1:2:3", "IDS_Melvadex_MSG55")]
        [InlineData("12:34:5x", "IDS_Melvadex_MSG55")]
        public void PresetInTheHourUnitIsATime(string preset, string expectedId)
        {
            MelvadexConstants.CurrentTimeUnit = MelvadexConstants.TimeUnitHIndex;
            var row = new PresetPrescaler { Preset2 = preset };
            Assert.Equal(expectedId == null ? null : Message(expectedId), Check(row, "Preset2"));
        }

        /// <summary>
        /// Blank text and 0.0001 pass. Zero, 100 and words give MSG38, and a fifth decimal, as in
        /// 1.23456, gives MSG66.
        /// </summary>
        [Theory]
        [InlineData("", null)]
        [InlineData("0.0001", null)]
        [InlineData("0", "IDS_Melvadex_MSG38")]
        [InlineData("100", "IDS_Melvadex_MSG38")]
        [InlineData("1.23456", "IDS_Melvadex_MSG66")]
        [InlineData("one", "IDS_Melvadex_MSG38")]
        public void PrescalerRangeAndDecimals(string prescaler, string expectedId)
        {
            var row = new PresetPrescaler { Prescaler = prescaler };
            Assert.Equal(expectedId == null ? null : Message(expectedId), Check(row, "Prescaler"));
        }

        /// <summary>
        /// In these cases 599.99 passes and 600 gives MSG50, -1 gives MSG51, text gives MSG52, and
        /// a third decimal gives MSG67. A comma entry such as 12,5 also passes under en-US.
        /// </summary>
        [Theory]
        [InlineData("UserTime1", "", null)]
        [InlineData("UserTime1", "599.99", null)]
        [InlineData("UserTime2", "12,5", null)]
        [InlineData("UserTime1", "600", "IDS_Melvadex_MSG50")]
        [InlineData("UserTime2", "-1", "IDS_Melvadex_MSG51")]
        [InlineData("UserTime3", "abc", "IDS_Melvadex_MSG52")]
        [InlineData("UserTime3", "1.234", "IDS_Melvadex_MSG67")]
        public void UserTimeRangeAndDecimals(string column, string value, string expectedId)
        {
            var row = new UserTimes();
            // Reflection lets one theory cover all three user times. A misspelt column name makes
            // GetProperty return null, and then SetValue throws.
            typeof(UserTimes).GetProperty(column).SetValue(row, value);
            Assert.Equal(expectedId == null ? null : Message(expectedId), ((System.ComponentModel.IDataErrorInfo)row)[column]);
        }
    }
}

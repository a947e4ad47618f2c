/*
 * Checks MiveRa's Date, Time and Duration values: parsing and formatting in the user's date
 * format, the yyyymmdd integer form, what counts as empty, 24- and 12-hour times, and duration
 * text. The culture and Time.Format are static, shared settings, so each test that changes one
 * restores it in finally.
 */
using System;
using System.Globalization;
using MiveRa;
using MiveRa.BLL;
using MiveRa.UI;
using Xunit;

namespace BugTracker.Tests.MiveRa
{
    public class DateTimeTest
    {
        [Fact]
        public void DateParsesAndFormatsInUserFormat()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The invariant culture makes the month come out as Jul whatever the machine's culture
            // is.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // The time of day is dropped, so the value equals the plain date.
                Date d = new Date(new DateTime(2023, 7, 4, 13, 5, 0));
                Assert.Equal(new Date(2023, 7, 4), d);
                Assert.Equal("Jul-04-2023", d.ToString());
                Assert.Equal(d, Date.Parse("Jul-04-2023"));
                // ISO text is not in the user format, so Parse returns an empty date rather than
                // throwing.
                Assert.True(Date.Parse("2023-07-04").IsEmpty);
                // 2023 × 10000 + 7 × 100 + 4 = 20230704.
                Assert.Equal(20230704, d.ToIntValue());
                Assert.Equal(d, Date.Parse(20230704L));
                // Month 13 throws instead of giving an empty date.
                Assert.Throws<ArgumentOutOfRangeException>(() => Date.Parse(20231304L));
                Assert.True(new Date(DateTime.MinValue).IsEmpty);
                Assert.Equal("", Date.EmptyDate.ToString());
                // A DateTime in the year 1800 also prints as empty, not only MinValue.
                Assert.Equal("", Date.ToString(new DateTime(1800, 1, 1, 10, 0, 0)));

                Condition c = new Condition();
                c.ConditionMetaData = new MetaData(1, "DueDate", "DueDate", EnumDataType.Date, EnumListType.Bug, false);
                // CanConvert on a Date field accepts only text in the user format.
                Assert.True(c.CanConvert("Jul-04-2023"));
                Assert.False(c.CanConvert("nonsense"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TimeFormatsIn24And12Hours()
        {
            // 13 × 60 + 5 = 785 minutes.
            Assert.Equal(13 * 60 + 5, Time.Parse("13:05").TotalMinutes);
            Assert.Equal("13:05", new Time(13, 5, 0).ToString());
            // Midnight prints as empty.
            Assert.Equal("", new Time(0, 0, 0).ToString());
            // 25 × 60 = 1500 minutes is 25 hours, and Hours gives 1, so it wraps past a day.
            Assert.Equal(1, new Time(25 * 60).Hours);
            Time.Format = Time.EnumTimeFormat.HOUR_12;
            try
            {
                Assert.Equal("01:05 PM", new Time(13, 5, 0).ToString());
                // In 12-hour form hour 0 prints as 12 AM and noon as 12 PM.
                Assert.Equal("12:30 AM", new Time(0, 30, 0).ToString());
                Assert.Equal("12:00 PM", new Time(12, 0, 0).ToString());
            }
            finally
            {
                Time.Format = Time.EnumTimeFormat.HOUR_24;
            }
        }

        [Theory]
        [InlineData(1565, "1d 2h 5m")]
        [InlineData(0, "0m")]
        [InlineData(60, "1h 0m")]
        public void DurationFormatsDaysHoursMinutes(long minutes, string expected)
        {
            // 1565 = 1440 + 120 + 5, giving 1d 2h 5m. Minutes are always printed, while zero days
            // are left out.
            Assert.Equal(expected, new Duration(minutes).ToString());
        }
    }
}

/*
 * Checks the begin and end dates that ExportRangeHelper.GetExportDateRange derives from the shared
 * configuration for each export range setting. Each test writes settings straight into the
 * configuration singleton. xUnit builds a fresh instance for every test, so the constructor saves
 * three settings and turns the last-month rule off before the test, and Dispose writes them back
 * after it.
 */
using System;
using JALLELIX.Common;
using JALLELIX.Common.Helpers;
using Xunit;

namespace JALLELIX.Tests
{
    /// <summary>
    /// The export period of the automatic export for each setting.
    /// </summary>
    public class ExportRangeHelperTests : IDisposable
    {
        private readonly JallelixConf conf = JallelixConf.Configuration;
        private readonly string range;
        private readonly bool lastMonth;
        private readonly int oneDay;

        public ExportRangeHelperTests()
        {
            range = conf.AutomatExportRange;
            lastMonth = conf.IsAutomatReportsExportLastMonth;
            oneDay = conf.OneDayOfMonth;
            // Off by default, so only the range setting decides Begin; the last test turns it back
            // on.
            conf.IsAutomatReportsExportLastMonth = false;
        }

        public void Dispose()
        {
            conf.AutomatExportRange = range;
            conf.IsAutomatReportsExportLastMonth = lastMonth;
            conf.OneDayOfMonth = oneDay;
        }

        [Theory]
        [InlineData("bieżący dzień", 0, 0)]
        [InlineData("bieżący i poprzedni dzień", -1, 0)]
        [InlineData("poprzedni dzień", -1, -1)]
        [InlineData("ostatni tydzień", -7, 0)]
        [InlineData("nieznany zakres", 0, 0)]
        public void RangeFollowsTheSetting(string setting, int beginDays, int endDays)
        {
            conf.AutomatExportRange = setting;
            ExportRange result = ExportRangeHelper.GetExportDateRange();
            // Only the date parts are compared, so a time of day in Begin or End does not fail the
            // test; an unknown setting gives today for both ends.
            Assert.Equal(DateTime.Today.AddDays(beginDays), result.Begin.Date);
            Assert.Equal(DateTime.Today.AddDays(endDays), result.End.Date);
        }

        [Fact]
        public void XDaysGoesBackByReportExportNumDays()
        {
            conf.AutomatExportRange = "x poprzednich dni";
            conf.ReportExportNumDays = 3;
            Assert.Equal(DateTime.Today.AddDays(-3), ExportRangeHelper.GetExportDateRange().Begin.Date);
        }

        [Fact]
        public void OnTheConfiguredDayTheRangeStartsWithThePreviousMonth()
        {
            conf.IsAutomatReportsExportLastMonth = true;
            conf.OneDayOfMonth = DateTime.Today.Day;
            conf.AutomatExportRange = "poprzedni dzień";
            ExportRange result = ExportRangeHelper.GetExportDateRange();
            // OneDayOfMonth is today's day, so the rule fires whenever the test runs: on 15 March,
            // Begin is exactly midnight of 1 February, while End stays today.
            Assert.Equal(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1), result.Begin);
            Assert.Equal(DateTime.Today, result.End.Date);
        }
    }
}

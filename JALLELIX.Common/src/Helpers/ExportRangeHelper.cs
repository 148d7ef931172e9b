/*
 * Computes the date range for an automatic export from the current local time and the
 * configuration. Begin and End both start at now, and then either the last-month rule or the
 * AutomatExportRange text moves them.
 */
namespace JALLELIX.Common.Helpers
{
    using System;

    public static class ExportRangeHelper
    {
        /// <summary>
        /// Wyznacza przedział czasu dla eksportu automatycznego.
        /// </summary>
        public static ExportRange GetExportDateRange()
        {
            var now = DateTime.Now;
            var range = new ExportRange { Begin = now, End = now };
            // With the last-month option on, on the configured first or second day of the month,
            // Begin becomes midnight on the 1st of the previous month. For example, on the 3rd
            // with OneDayOfMonth 3, the range runs from the 1st of last month to now.
            if (JallelixConf.Configuration.IsAutomatReportsExportLastMonth && (now.Day == JallelixConf.Configuration.OneDayOfMonth || now.Day == JallelixConf.Configuration.TwoDayOfMonth))
                range.Begin = new DateTime(now.Year, now.Month, 1).AddMonths(-1);
            else
            {
                // Matching is on exact text, so an unknown value leaves both ends at now, the same
                // as the current-day case. All cases here keep now's time of day.
                switch (JallelixConf.Configuration.AutomatExportRange)
                {
                    case "bieżący i poprzedni dzień":
                        range.Begin = now.AddDays(-1);
                        break;
                    case "poprzedni dzień":
                        range.Begin = now.AddDays(-1);
                        range.End = now.AddDays(-1);
                        break;
                    case "ostatni tydzień":
                        range.Begin = now.AddDays(-7);
                        break;
                    case "x poprzednich dni":
                        range.Begin = now.AddDays(-1 * JallelixConf.Configuration.ReportExportNumDays);
                        break;
                    case "bieżący dzień":
                        break;
                }
            }
            return range;
        }
    }
}

/*
 * Holds the begin and end moments of an export date range.
 */
namespace JALLELIX.Common.Helpers
{
    using System;

    public class ExportRange
    {
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
    }
}

/*
 * Column settings per field, read by FieldFormatter and JallelixSerializer: text length, decimal
 * scale, date with time, zero and -99999 substitutions, and exclusion from export.
 */
namespace JALLELIX.Common.Types
{
    using System;

    public class FieldAttribute : Attribute
    {
        public int Length { get; set; }
        public int Prec { get; set; }
        public int Scale { get; set; }
        public bool Required { get; set; }
        public bool DateWithTime { get; set; }
        public bool ReplaceZeroToEmptyString { get; set; }
        public bool ReplaceMinus99999To0 { get; set; }
        public bool IsNonExported { get; set; }
    }
}

/*
 * Converts single field values between objects and pipe-separated text columns. FormatToString
 * chooses a rule by the value's exact runtime type and the FieldAttribute settings. FormatToObject
 * parses a column back by the target field's declared type. Empty maps to nothing in both
 * directions: empty text becomes null, and a null or empty value becomes empty text.
 */
namespace JALLELIX.Common.Serialization
{
    using JALLELIX.Common.Types;
    using System;
    using System.Data.SqlTypes;
    using System.Globalization;
    using System.Reflection;

    public static class FieldFormatter
    {
        public static string FormatToString(object value, FieldAttribute attr)
        {
            // Numbers are written with '.' as the decimal point and no group separator.
            CultureInfo ci = new CultureInfo("pl-PL");
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";
            if (value == null || value.ToString() == string.Empty)
                return string.Empty;
            if (value.GetType() == typeof(System.String))
            {
                // Strings are cut to attr.Length first, then trimmed, then carriage returns are
                // turned into spaces, so the result can be shorter than Length.
                if (value.ToString().Length > attr.Length)
                {
                    return value.ToString().Substring(0, attr.Length).Trim().Replace("\r\n", " ").Replace("\r", " ");
                }
                else
                {
                    return value.ToString().Trim().Replace("\r\n", " ").Replace("\r", " ");
                }
            }
            if (value.GetType() == typeof(System.Decimal))
            {
                if ((decimal)value == 0 && attr.ReplaceZeroToEmptyString)
                    return string.Empty;
                if ((decimal)value == -99999 && attr.ReplaceMinus99999To0)
                    return "0";
                else
                {
                    // Scale 2 gives the format "#,##0.00", and with the empty group separator
                    // 1234.5 prints as "1234.50".
                    string formatString = "#," + new string('#', attr.Scale) + "0." + new string('0', attr.Scale);
                    return ((decimal)value).ToString(formatString, ci);
                }
            }
            if (value.GetType() == typeof(System.DateTime))
            {
                // MinValue and SQL Server's empty date 1900-01-01 both give an empty column.
                if ((DateTime)value == DateTime.MinValue || (DateTime)value == new DateTime(1900, 1, 1))
                    return string.Empty;
                if (attr.DateWithTime)
                    return ((DateTime)value).ToString("yyy-MM-dd HH:mm");
                return ((DateTime)value).ToString("yyy-MM-dd");
            }
            if (value.GetType() == typeof(System.Int32))
            {
                if ((int)value == 0 && attr.ReplaceZeroToEmptyString)
                    return string.Empty;
                return ((int)value).ToString();
            }
            if (value.GetType() == typeof(System.Int64))
            {
                if ((long)value == 0 && attr.ReplaceZeroToEmptyString)
                    return string.Empty;
                return ((long)value).ToString();
            }
            // Any other runtime type, such as bool, yields an empty column.
            return string.Empty;
        }

        public static object FormatToObject(string value, FieldInfo field)
        {
            System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";
            // Decimals parse with '.' as the separator, while dates and ints use the current
            // culture.
            if (value == string.Empty)
                return null;
            if (field.FieldType == typeof(System.String))
            {
                return value;
            }
            if (field.FieldType == typeof(System.Decimal))
            {
                return Convert.ToDecimal(value, provider);
            }
            if (field.FieldType == typeof(System.DateTime))
            {
                return Convert.ToDateTime(value);
            }
            if (field.FieldType == typeof(System.Int32))
            {
                return Convert.ToInt32(value);
            }
            // Field types without a branch here, including long, come back as null.
            return null;
        }
    }
}

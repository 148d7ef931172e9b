/*
 * Converts raw employee ID text to a non-negative Int64: null and blank text give 0, and negative
 * or unparsable text throws FormatException.
 */
using System;
using System.Globalization;

namespace JALLELIX.Common.Helpers
{
    public static class EmployeeIdHelper
    {
        public static long ParseEmployeeId(string raw)
        {
            string trimmed = (raw ?? "0").Trim();
            if (trimmed.Length == 0)
            {
                return 0L;
            }

            // One leading plus sign is dropped; a lone "+" leaves empty text, which TryParse
            // rejects.
            if (trimmed[0] == '+') trimmed = trimmed.Substring(1);
            if (trimmed.Length > 0 && trimmed[0] == '-') throw new FormatException("ID_PRAC nie może być ujemne.");

            long val;
            if (!Int64.TryParse(trimmed, NumberStyles.Integer, CultureInfo.InvariantCulture, out val))
            {
                throw new FormatException("ID_PRAC poza zakresem Int64: '" + raw + "'");
            }

            return val;
        }
    }
}

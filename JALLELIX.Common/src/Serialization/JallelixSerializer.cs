/*
 * Writes objects as text lines in which every column, the last included, ends with '|': a header
 * line of field names and a values line of formatted values. Both walk public fields in GetFields
 * order and skip the same IsNonExported fields, so each value lines up under its name.
 */
namespace JALLELIX.Common.Serialization
{
    using JALLELIX.Common.Types;
    using System;
    using System.Reflection;

    public static class JallelixSerializer
    {
        public static string GetHeaderLine(Type type)
        {
            string header = string.Empty;
            foreach (FieldInfo field in type.GetFields())
            {
                // Each public field needs a FieldAttribute here, and its IsNonExported flag drops
                // the column. For example, exported fields A and B give "A|B|".
                FieldAttribute att = (FieldAttribute)Attribute.GetCustomAttribute(field, typeof(FieldAttribute));
                if (att.IsNonExported) continue;
                header += field.Name + "|";
            }
            return header;
        }

        public static string GetSumLine(Type type)
        {
            string header = string.Empty;

            // Only types named RPS_SUM or SAL_SUM get a field-name line; any other type yields an
            // empty string.
            if (type.Name == "RPS_SUM" || type.Name == "SAL_SUM")
            {
                foreach (FieldInfo field in type.GetFields())
                {
                    FieldAttribute att = (FieldAttribute)Attribute.GetCustomAttribute(field, typeof(FieldAttribute));
                    if (att.IsNonExported) continue;
                    header += field.Name + "|";
                }
            }

            return header;
        }

        public static string GetValuesLine(object item)
        {
            string valuesLine = string.Empty;
            // This overload reads the fields of the runtime type, while the generic one reads
            // those of T, so a subclass instance can give different columns.
            foreach (FieldInfo field in item.GetType().GetFields())
            {
                object val = field.GetValue(item);
                FieldAttribute att = (FieldAttribute)Attribute.GetCustomAttribute(field, typeof(FieldAttribute));
                if (att.IsNonExported) continue;
                valuesLine += FieldFormatter.FormatToString(val, att);
                valuesLine += "|";
            }
            return valuesLine;
        }

        public static string GetHeaderLine<T>()
        {
            return GetHeaderLine(typeof(T));
        }

        public static string GetValuesLine<T>(object item)
        {
            // item must be a T, or the cast throws.
            return GetValuesLine<T>((T)item);
        }

        /// <summary>
        /// Like the object overload this skips IsNonExported fields, so columns match the header.
        /// </summary>
        public static string GetValuesLine<T>(T item)
        {
            string valuesLine = string.Empty;
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                object val = field.GetValue(item);
                FieldAttribute att = (FieldAttribute)Attribute.GetCustomAttribute(field, typeof(FieldAttribute));
                if (att.IsNonExported) continue;
                valuesLine += FieldFormatter.FormatToString(val, att);
                valuesLine += "|";
            }
            return valuesLine;
        }
    }
}

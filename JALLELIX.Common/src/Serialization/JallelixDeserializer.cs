/*
 * Rebuilds objects from pipe-separated lines. GetValues fills one T from one line, and
 * ConvertDataToDocument uses it to build a header and an item list inside a new T.
 */
namespace JALLELIX.Common.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    public static class JallelixDeserializer<T>
    {
        public static T GetValues(string line)
        {
            string[] separator = { "|" };
            // Empty pieces are kept so each column stays in its position. The trailing '|' that
            // JallelixSerializer writes adds one extra piece that no field uses.
            string[] linePieces = line.Split(separator, StringSplitOptions.None);

            Type type = typeof(T);
            T item = (T)type.GetConstructor(Type.EmptyTypes).Invoke(new object[] { });
            int index = 0;
            // Pieces map to public fields in GetFields order, so properties are not filled, and T
            // needs a public parameterless constructor.
            foreach (FieldInfo fieldInfo in type.GetFields())
            {
                try
                {
                    fieldInfo.SetValue(item, FieldFormatter.FormatToObject(linePieces[index], fieldInfo));
                }
                catch (Exception)
                {
                    throw new Exception(string.Format("Error reading field, name: {0}, value: {1}", fieldInfo.Name, linePieces[index]));
                }
                index++;
            }
            return item;
        }

        public static T ConvertDataToDocument<H, I>(List<object> orderData)
        {
            Type type = typeof(T);
            // Utworzenie nowego obiektu na podstawie typu.
            T item = (T)type.GetConstructor(Type.EmptyTypes).Invoke(new object[] { });
            H header = default(H);
            List<I> items = new List<I>();
            int lineNumber = 0;

            foreach (object line in orderData)
            {
                // Entry 1 is the header, entries 0 and 2 are skipped, and entries from 3 on are
                // items, so five entries give one header and two items.
                if (lineNumber == 1)
                    header = JallelixDeserializer<H>.GetValues((string)line);
                else if (lineNumber != 0 && lineNumber != 2)
                    items.Add(JallelixDeserializer<I>.GetValues((string)line));

                lineNumber++;
            }
            // T must declare public fields named Header and Items, and Items must accept a
            // List<I>.
            type.GetField("Header").SetValue(item, header);
            type.GetField("Items").SetValue(item, items);

            return item;
        }
    }
}

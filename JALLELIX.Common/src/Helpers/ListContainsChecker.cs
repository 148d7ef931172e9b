/*
 * Tests whether a list holds an object equal to x by comparing public field values through
 * reflection. Contains checks types, walks the list and stops at the first item for which
 * CompareFields finds every field of x equal.
 */
namespace JALLELIX.Common.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    public class ListContainsChecker
    {
        public static bool Contains<T>(ref List<object> list, object x)
        {
            if (!(x is T))
                throw new ArgumentException("Object is not a declared type");
            
            foreach (var item in list)
            {
                // Items after the first match are never reached, so their types are not checked.
                // An empty list returns false.
                if (!(item is T))
                    throw new ArgumentException("Object list contains not a declared type");

                if (CompareFields(item, x))
                    return true;
            }

            return false;
        }

        private static Dictionary<string, object[]> LoadFieldValue(object item, object x)
        {
            Dictionary<string, object[]> fieldValues = new Dictionary<string, object[]>();
            foreach (FieldInfo field in x.GetType().GetFields())
            {
                FieldInfo itemField = item.GetType().GetField(field.Name);
                object[] fields = new string[2];
                fields[0] = field.GetValue(x);
                fields[1] = itemField.GetValue(x);
                fieldValues.Add(field.Name, fields);
            }
            return fieldValues;
        }

        private static bool CompareFields(object item, object x)
        {
            bool returnValue = true;
            List<object[]> vals = new List<object[]>();
            // Fields come from x's type and are looked up by name on item, which must declare each
            // of them. Values are compared with object.Equals, so two nulls match. Properties are
            // not compared, and a type with no public fields matches any item.
            foreach (FieldInfo field in x.GetType().GetFields())
            {
                FieldInfo itemField = item.GetType().GetField(field.Name);
                object[] fields = new object[] { field.Name, field.GetValue(x), itemField.GetValue(item) };
                vals.Add(fields);

                if (!Equals(fields[1], fields[2]))
                    returnValue = false;
            }
            return returnValue;
        }
    }
}

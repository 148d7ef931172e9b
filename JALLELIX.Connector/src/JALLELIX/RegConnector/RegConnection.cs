/*
 * Opens keys under HKEY_LOCAL_MACHINE below one base path, which InitRegistryConnection stores in
 * a static field shared by all callers. It writes values there and reads binary values back by
 * name. InitRegistryConnection has to run before OpenRegistry. Every failure, including a missing
 * key, surfaces as RegConnectionEx.
 */
using System;
using Microsoft.Win32;

namespace JALLELIX.RegConnector
{
    public class RegConnection
    {
        private static string _registryString;
        public static string RegistryString
        {
            get { return _registryString; }
        }

        /// <summary>
        /// Sets the base path for all later calls; before it runs, the null path concatenates as
        /// empty, so subKey "A" opens "\A".
        /// </summary>
        public static void InitRegistryConnection(string registryString)
        {
            _registryString = registryString;
        }

        /// <summary>
        /// When OpenSubKey returns null for a missing key, that null is turned into an exception,
        /// so the result is never null. Any error, such as missing rights, becomes RegConnectionEx
        /// and the cause is dropped. With createIfNotExists, canWriteToRegistry is ignored and
        /// CreateSubKey opens the key writable.
        /// </summary>
        public static RegistryKey OpenRegistry(string subKey, bool createIfNotExists, bool canWriteToRegistry)
        {
            try
            {
                RegistryKey result = null;
                if (!createIfNotExists)
                {
                    result = Registry.LocalMachine.OpenSubKey(_registryString + @"\" + subKey, canWriteToRegistry);
                }
                else
                {
                    result = Registry.LocalMachine.CreateSubKey(_registryString + @"\" + subKey);
                }
                if (result == null)
                    throw new Exception();
                return result;
            }
            catch (Exception)
            {
                throw new RegConnectionEx("Błąd podczas odczytu wartości z rejestru");
            }
        }
        /// <summary>
        /// Creates the subkey if needed; an OpenRegistry failure arrives as RegConnectionEx and is
        /// wrapped again as inner exception.
        /// </summary>
        public static void SaveToRegistry(string subKey, string name, object value, RegistryValueKind valueKind)
        {
            try
            {
                RegistryKey key = OpenRegistry(subKey, true, true);
                key.SetValue(name, value, valueKind);
                key.Close();

            }
            catch (Exception ex)
            {
                throw new RegConnectionEx("Błąd podczas zapisu wartości do rejestru", ex);
            }
        }
    }

    public class RegConnectionEx : Exception
    {
        public RegConnectionEx() : base() { }
        public RegConnectionEx(string message) : base(message) { }
        public RegConnectionEx(string message, Exception ex) : base(message, ex) { }
    }

    public class RegData
    {
        string _subKey;

        public RegData(string subKey)
        {
            _subKey = subKey;
        }

        public byte[] GetKey()
        {
            return GetByteData("KeyDB");
        }

        public byte[] GetKeySec()
        {
            return GetByteData("KeyDBSec");
        }

        public byte[] GetKeyLogC()
        {
            return GetByteData("KeyDBLogC");
        }

        public byte[] GetKeyLogCp()
        {
            return GetByteData("KeyDBLogCp");
        }

        public byte[] GetKeyLogM()
        {
            return GetByteData("KeyDBLogM");
        }

        public byte[] GetKeyLogMp()
        {
            return GetByteData("KeyDBLogMp");
        }

        /// <summary>
        /// Opens read-only without creating, so a missing subkey throws RegConnectionEx while a
        /// missing value gives null; a value that is not a byte array fails the cast.
        /// </summary>
        private byte[] GetByteData(string keyName)
        {
            RegistryKey key = RegConnection.OpenRegistry(_subKey, false, false);
            object value = key.GetValue(keyName);
            key.Close();

            if (value != null)
                return (byte[])value;
            else
                return null;
        }
    }
}

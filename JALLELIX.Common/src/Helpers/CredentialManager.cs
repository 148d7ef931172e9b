/*
 * Stores and reads the SQL login, SFTP password and API password as encrypted entries in the
 * appSettings section of a cred.conf file beside the assembly. Every save goes through SaveSecret,
 * which encrypts with Windows DPAPI at machine scope, Base64-encodes the result and writes the
 * key. Every load reads the raw value and decrypts it. Each call reopens the file, so nothing is
 * cached between calls.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace JALLELIX.Common.Helpers
{
    public class CredentialManager
    {
        /// <summary>
        /// The file is found next to the loaded assembly, not in the working directory, so moving
        /// the DLL changes where credentials are read.
        /// </summary>
        private static readonly string ConfigFilePath = Path.Combine(
            Path.GetDirectoryName(typeof(CredentialManager).Assembly.Location),
            "cred.conf");

        /// <summary>
        /// Setting keys under which each secret's Base64 ciphertext is stored; renaming one leaves
        /// already saved values unreadable by these methods.
        /// </summary>
        private const string SqlUsernameKey = "EncryptedUsername";
        private const string SqlPasswordKey = "EncryptedPassword";
        private const string SftpPasswordKey = "EncryptedSftpPassword";
        private const string ApiPasswordKey = "EncryptedApiPassword";

        /// <summary>
        /// Two separate saves, each opening and writing the file; if the second throws, the new
        /// username sits beside the old password.
        /// </summary>
        public static void SaveCredentials(string username, string password)
        {
            SaveSecret(SqlUsernameKey, username);
            SaveSecret(SqlPasswordKey, password);
        }

        public static Credentials LoadCredentials()
        {
            var encryptedUsername = LoadEncryptedValue(SqlUsernameKey);
            var encryptedPassword = LoadEncryptedValue(SqlPasswordKey);

            // Unlike the SFTP and API loaders, a missing SQL entry is an error rather than an
            // empty result.
            if (encryptedUsername == null || encryptedPassword == null)
            {
                throw new Exception("Credentials not found.");
            }

            var username = Decrypt(encryptedUsername);
            var password = Decrypt(encryptedPassword);

            return new Credentials
            {
                Username = username,
                Password = password
            };
        }

        public static void SaveSftpPassword(string password)
        {
            SaveSecret(SftpPasswordKey, password);
        }

        public static string LoadSftpPassword()
        {
            var encryptedPassword = LoadEncryptedValue(SftpPasswordKey);
            // An absent key and a saved empty password both come back as empty, so callers cannot
            // tell them apart.
            if (string.IsNullOrEmpty(encryptedPassword))
            {
                return string.Empty;
            }

            return Decrypt(encryptedPassword);
        }

        public static void SaveApiPassword(string password)
        {
            SaveSecret(ApiPasswordKey, password);
        }

        public static string LoadApiPassword()
        {
            var encryptedPassword = LoadEncryptedValue(ApiPasswordKey);
            if (string.IsNullOrEmpty(encryptedPassword))
            {
                return string.Empty;
            }

            return Decrypt(encryptedPassword);
        }

        private static void SaveSecret(string key, string value)
        {
            // Null is stored as encrypted empty text, so the key always exists after a save.
            var encryptedValue = Encrypt(value ?? string.Empty);

            var config = OpenConfiguration();

            // Updating the existing entry in place keeps one value per key.
            if (config.AppSettings.Settings[key] != null)
            {
                config.AppSettings.Settings[key].Value = encryptedValue;
            }
            else
            {
                config.AppSettings.Settings.Add(key, encryptedValue);
            }

            // Writes only changed settings, then clears ConfigurationManager's cached appSettings
            // section.
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        private static string LoadEncryptedValue(string key)
        {
            // Null-conditional yields null when the key is missing; callers treat null as not
            // saved.
            return OpenConfiguration().AppSettings.Settings[key]?.Value;
        }

        private static Configuration OpenConfiguration()
        {
            // Mapping the file as the exe config lets ConfigurationManager open cred.conf;
            // UserLevel None skips per-user config files.
            var map = new ExeConfigurationFileMap { ExeConfigFilename = ConfigFilePath };
            return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
        }

        private static string Encrypt(string text)
        {
            // UTF-16 bytes; Decrypt must use the same encoding. LocalMachine scope ties the
            // ciphertext to this machine, so cred.conf copied elsewhere fails to decrypt.
            var data = Encoding.Unicode.GetBytes(text);
            var protectedData = ProtectedData.Protect(data, null, DataProtectionScope.LocalMachine);
            return Convert.ToBase64String(protectedData);
        }

        private static string Decrypt(string encryptedText)
        {
            // Malformed Base64 throws FormatException, which is not caught here.
            var data = Convert.FromBase64String(encryptedText);
            var decryptedData = ProtectedData.Unprotect(data, null, DataProtectionScope.LocalMachine);
            return Encoding.Unicode.GetString(decryptedData);
        }

        public class Credentials
        {
            public string Username { get; set; }
            public string Password { get; set; }
        }
    }
}

/*
 * Provides the path rules shared by the transports: shell-style wildcard matching of file names,
 * local directories that end with a backslash, remote directories with forward slashes and no
 * trailing slash, and a local move that replaces any existing target.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace JALLELIX.Connector.Transport
{
    internal static class FileTransportPathHelper
    {
        /// <summary>
        /// Regex.Escape turns * and ? into \* and \?, which are then replaced with .* and . so
        /// every other character stays literal. The match is anchored and ignores case, so "*.xml"
        /// matches "A.XML" but not "A.xml.bak". A blank input or a blank pattern gives false.
        /// </summary>
        public static bool WildcardMatch(string input, string pattern)
        {
            if (string.IsNullOrWhiteSpace(input) || string.IsNullOrWhiteSpace(pattern))
            {
                return false;
            }

            string expression = "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return Regex.IsMatch(input, expression, RegexOptions.IgnoreCase);
        }

        public static string NormalizeLocalDirectory(string path)
        {
            // A blank path returns an empty string, which callers treat as "not configured".
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            string normalized = path.Trim();
            if (!normalized.EndsWith("\\", StringComparison.Ordinal))
            {
                normalized += @"\";
            }

            return normalized;
        }

        /// <summary>
        /// Backslashes become slashes and trailing slashes are removed, while a lone "/" is kept.
        /// For example, "\out\\" becomes "/out".
        /// </summary>
        public static string NormalizeRemoteDirectory(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            string normalized = path.Trim().Replace('\\', '/');
            while (normalized.EndsWith("/", StringComparison.Ordinal) && normalized.Length > 1)
            {
                normalized = normalized.Substring(0, normalized.Length - 1);
            }

            return normalized;
        }

        /// <summary>
        /// If either part is blank, the other is returned alone. Otherwise "/in/" and "a.xml" give
        /// "/in/a.xml".
        /// </summary>
        public static string CombineRemotePath(string directory, string fileName)
        {
            string normalizedDirectory = NormalizeRemoteDirectory(directory);
            string normalizedFileName = (fileName ?? string.Empty).Trim().Replace('\\', '/');
            if (string.IsNullOrWhiteSpace(normalizedDirectory))
            {
                return normalizedFileName;
            }

            if (string.IsNullOrWhiteSpace(normalizedFileName))
            {
                return normalizedDirectory;
            }

            return normalizedDirectory + "/" + normalizedFileName;
        }

        /// <summary>
        /// Any existing destination is deleted first so the move can take its place. If File.Move
        /// raises IOException, the file is copied with overwrite and the source is deleted
        /// afterwards.
        /// </summary>
        public static void MoveOrReplace(string sourcePath, string destinationPath)
        {
            string destinationDirectory = Path.GetDirectoryName(destinationPath);
            if (!string.IsNullOrWhiteSpace(destinationDirectory) && !Directory.Exists(destinationDirectory))
            {
                Directory.CreateDirectory(destinationDirectory);
            }

            if (File.Exists(destinationPath))
            {
                File.Delete(destinationPath);
            }

            try
            {
                File.Move(sourcePath, destinationPath);
            }
            catch (IOException)
            {
                File.Copy(sourcePath, destinationPath, true);
                File.Delete(sourcePath);
            }
        }
    }
}

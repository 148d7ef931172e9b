/*
 * Runs the Windows OpenSSH sftp.exe client as a child process to list, upload, download, rename,
 * delete and test remote files. Every operation writes its commands to a temporary batch file and
 * starts sftp.exe once with arguments built from the configuration. It removes its temporary files
 * afterwards. A non-zero exit becomes an InvalidOperationException whose text includes the
 * commands, stdout and stderr. A password is supplied through an SSH_ASKPASS script and a key
 * through -i. Each call opens its own connection, so MoveFile's check, delete and rename run as up
 * to three separate sessions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using JALLELIX.Common;

namespace JALLELIX.Connector.Transport
{
    internal sealed class SftpTransportClient
    {
        private readonly JallelixConf _config;
        private readonly string _knownHostsFilePath;
        private readonly string _sftpExecutablePath;

        public SftpTransportClient(JallelixConf config)
        {
            _config = config ?? throw new ArgumentNullException("config");
            if (string.IsNullOrWhiteSpace(_config.SftpHost))
            {
                throw new InvalidOperationException("Brak nazwy hosta SFTP w konfiguracji.");
            }

            if (string.IsNullOrWhiteSpace(_config.SftpUser))
            {
                throw new InvalidOperationException("Brak użytkownika SFTP w konfiguracji.");
            }

            string cacheFolder = FileTransportPathHelper.NormalizeLocalDirectory(_config.SftpCacheFolder);
            if (string.IsNullOrWhiteSpace(cacheFolder))
            {
                throw new InvalidOperationException("Brak folderu cache SFTP w konfiguracji.");
            }

            // The cache folder is created here because the known_hosts file kept in it must be
            // writable on the first connection.
            Directory.CreateDirectory(cacheFolder);
            _knownHostsFilePath = Path.Combine(cacheFolder, "known_hosts");
            // The executable is resolved once and reused for every command.
            _sftpExecutablePath = ResolveSftpExecutablePath();
        }

        /// <summary>
        /// Lines are trimmed, and blank lines, the "Connected to" banner and any echoed "sftp&gt;"
        /// prompt lines are dropped. The lines that remain are taken as entry names.
        /// </summary>
        public IEnumerable<string> ListFileNames(string remoteDirectory)
        {
            string output = RunCommands(true, false, string.Format("ls -1 \"{0}\"", FileTransportPathHelper.NormalizeRemoteDirectory(remoteDirectory)));
            return output
                .Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(l => l.Trim())
                .Where(l => !string.IsNullOrWhiteSpace(l))
                .Where(l => !l.StartsWith("Connected to ", StringComparison.OrdinalIgnoreCase))
                .Where(l => !l.StartsWith("sftp>", StringComparison.OrdinalIgnoreCase))
                .ToList();
        }

        public void UploadFile(string localPath, string remoteDirectory, string remoteFileName)
        {
            string remotePath = FileTransportPathHelper.CombineRemotePath(remoteDirectory, remoteFileName);
            RunCommands(false, false, string.Format("put \"{0}\" \"{1}\"", localPath, remotePath));
        }

        /// <summary>
        /// An existing local file is deleted first, so a failed get cannot leave an older copy at
        /// the path looking like a new download.
        /// </summary>
        public void DownloadFile(string remoteDirectory, string remoteFileName, string localPath)
        {
            string remotePath = FileTransportPathHelper.CombineRemotePath(remoteDirectory, remoteFileName);
            string localDirectory = Path.GetDirectoryName(localPath);
            if (!string.IsNullOrWhiteSpace(localDirectory))
            {
                Directory.CreateDirectory(localDirectory);
            }

            if (File.Exists(localPath))
            {
                File.Delete(localPath);
            }

            RunCommands(false, false, string.Format("get \"{0}\" \"{1}\"", remotePath, localPath));
        }

        /// <summary>
        /// Any existing destination is removed first so the rename can replace it. The existence
        /// check, the delete and the rename are separate sessions, not one atomic step.
        /// </summary>
        public void MoveFile(string sourceRemotePath, string destinationRemotePath)
        {
            if (FileExists(destinationRemotePath))
            {
                DeleteFile(destinationRemotePath);
            }

            RunCommands(false, false, string.Format("rename \"{0}\" \"{1}\"", sourceRemotePath, destinationRemotePath));
        }

        public void DeleteFile(string remotePath)
        {
            RunCommands(false, false, string.Format("rm \"{0}\"", remotePath));
        }

        /// <summary>
        /// A "No such file" or "not found" error means false. Any other error is rethrown.
        /// </summary>
        public bool FileExists(string remotePath)
        {
            try
            {
                // Empty output also counts as "does not exist".
                string output = RunCommands(true, false, string.Format("ls -1 \"{0}\"", remotePath));
                return !string.IsNullOrWhiteSpace(output);
            }
            catch (InvalidOperationException ex)
            {
                // These phrases can be found because BuildProcessErrorMessage copies sftp's stdout
                // and stderr into the exception text.
                if (ex.Message.IndexOf("No such file", StringComparison.OrdinalIgnoreCase) >= 0 || ex.Message.IndexOf("not found", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return false;
                }

                throw;
            }
        }

        /// <summary>
        /// Runs pwd and a long listing in one verbose session. Any failure throws from RunCommands,
        /// so the "OK" report is only built after a successful connection, and the server's own
        /// output is appended when there is any.
        /// </summary>
        public string TestConnection(string remoteDirectory)
        {
            string normalizedDirectory = FileTransportPathHelper.NormalizeRemoteDirectory(remoteDirectory);
            string output = RunCommands(true, true, "pwd", string.Format("ls -la \"{0}\"", normalizedDirectory));
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Polaczenie SFTP OK.");
            builder.AppendLine(string.Format("Host: {0}", _config.SftpHost));
            builder.AppendLine(string.Format("Uzytkownik: {0}", _config.SftpUser));
            builder.AppendLine(string.Format("Katalog testowy: {0}", normalizedDirectory));
            builder.AppendLine(string.Format("Metoda logowania: {0}", GetAuthenticationSummary()));
            if (!string.IsNullOrWhiteSpace(output))
            {
                builder.AppendLine();
                builder.AppendLine("Odpowiedz serwera:");
                builder.AppendLine(output.Trim());
            }

            return builder.ToString().TrimEnd();
        }

        private string RunCommands(bool captureOutput, bool verbose, params string[] commands)
        {
            // The batch file gets a unique name in the temp folder, so concurrent calls do not
            // share it.
            string batchFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sftp");
            File.WriteAllLines(batchFile, commands, Encoding.ASCII);
            string askPassScriptPath = null;
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = _sftpExecutablePath,
                    Arguments = BuildArguments(batchFile, verbose),
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                // This must run before Process.Start, because the child's environment is fixed
                // when the process starts.
                ConfigurePasswordAuthentication(startInfo, out askPassScriptPath);

                using (Process process = Process.Start(startInfo))
                {
                    if (process == null)
                    {
                        throw new InvalidOperationException("Nie udało się uruchomić procesu sftp.exe.");
                    }

                    // Standard input is closed at once, so sftp cannot sit waiting for console
                    // input.
                    process.StandardInput.Close();
                    string output = process.StandardOutput.ReadToEnd();
                    string error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        throw new InvalidOperationException(BuildProcessErrorMessage(process.ExitCode, startInfo.FileName, startInfo.Arguments, commands, output, error));
                    }

                    // Callers that do not need the output get an empty string even on success.
                    return captureOutput ? output : string.Empty;
                }
            }
            catch (Win32Exception ex)
            {
                throw new InvalidOperationException(string.Format("Nie udało się uruchomić klienta SFTP '{0}'. {1}", _sftpExecutablePath, ex.Message), ex);
            }
            finally
            {
                // The cleanup runs on success and on failure alike, removing the batch file and
                // any askpass script that holds the encoded password.
                if (File.Exists(batchFile))
                {
                    File.Delete(batchFile);
                }

                if (!string.IsNullOrWhiteSpace(askPassScriptPath) && File.Exists(askPassScriptPath))
                {
                    File.Delete(askPassScriptPath);
                }
            }
        }

        private string BuildArguments(string batchFile, bool verbose)
        {
            bool hasPassword = !string.IsNullOrWhiteSpace(_config.SftpPassword);
            bool hasKey = !string.IsNullOrWhiteSpace(_config.SftpPrivateKeyPath);
            StringBuilder builder = new StringBuilder();
            // A port of zero or less falls back to 22. For a password-only setup the result reads:
            // -P 22 -o BatchMode=no -b "file" -o LogLevel=ERROR -o
            // StrictHostKeyChecking=accept-new -o UserKnownHostsFile="…" -o
            // PreferredAuthentications=keyboard-interactive,password -o PubkeyAuthentication=no -o
            // NumberOfPasswordPrompts=1 user@host.
            builder.AppendFormat("-P {0} ", _config.SftpPort <= 0 ? 22 : _config.SftpPort);
            // BatchMode=yes would disable the password prompt, so it is turned off when a password
            // is set; it goes before -b, whose own BatchMode=yes would otherwise win as the first.
            builder.AppendFormat("-o BatchMode={0} ", hasPassword ? "no" : "yes");
            builder.AppendFormat("-b \"{0}\" ", batchFile);
            // VERBOSE is used only by TestConnection, so its report carries the connection and
            // authentication details. Every other call uses ERROR.
            builder.AppendFormat("-o LogLevel={0} ", verbose ? "VERBOSE" : "ERROR");
            // accept-new stores the key of a host seen for the first time and refuses a host whose
            // stored key has changed.
            builder.Append("-o StrictHostKeyChecking=accept-new ");
            builder.AppendFormat("-o UserKnownHostsFile=\"{0}\" ", _knownHostsFilePath);
            builder.AppendFormat("-o PreferredAuthentications={0} ", GetPreferredAuthentications(hasPassword, hasKey));
            if (hasPassword && !hasKey)
            {
                // With only a password configured, public-key login is switched off, so ssh does
                // not try default key files first.
                builder.Append("-o PubkeyAuthentication=no ");
            }
            if (hasPassword)
            {
                // A single prompt makes a wrong password fail at once. A retry would just call the
                // askpass script again and get the same value.
                builder.Append("-o NumberOfPasswordPrompts=1 ");
            }

            if (hasKey)
            {
                builder.AppendFormat("-i \"{0}\" ", _config.SftpPrivateKeyPath.Trim());
            }

            builder.AppendFormat("{0}@{1}", _config.SftpUser.Trim(), _config.SftpHost.Trim());
            return builder.ToString();
        }

        /// <summary>
        /// The order sets which method ssh tries first. With no credentials at all, every method
        /// stays allowed.
        /// </summary>
        private static string GetPreferredAuthentications(bool hasPassword, bool hasKey)
        {
            if (hasPassword && hasKey)
            {
                return "keyboard-interactive,password,publickey";
            }

            if (hasPassword)
            {
                return "keyboard-interactive,password";
            }

            if (hasKey)
            {
                return "publickey";
            }

            return "publickey,password,keyboard-interactive";
        }

        /// <summary>
        /// The arguments in this message never contain the password, because BuildArguments leaves
        /// it out and it travels only through the askpass script.
        /// </summary>
        private string BuildProcessErrorMessage(int exitCode, string executablePath, string arguments, IEnumerable<string> commands, string output, string error)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Blad SFTP.");
            builder.AppendLine(string.Format("ExitCode: {0}", exitCode));
            builder.AppendLine(string.Format("Program: {0}", executablePath));
            builder.AppendLine(string.Format("Argumenty: {0}", arguments));
            builder.AppendLine(string.Format("Metoda logowania: {0}", GetAuthenticationSummary()));
            builder.AppendLine("Polecenia:");
            foreach (string command in commands ?? Enumerable.Empty<string>())
            {
                builder.AppendLine("  " + command);
            }

            builder.AppendLine("STDOUT:");
            builder.AppendLine(string.IsNullOrWhiteSpace(output) ? "<puste>" : output.Trim());
            builder.AppendLine("STDERR:");
            builder.AppendLine(string.IsNullOrWhiteSpace(error) ? "<puste>" : error.Trim());
            return builder.ToString().TrimEnd();
        }

        /// <summary>
        /// Gives a short Polish label for the configured credentials, shown in both the test report
        /// and the error report.
        /// </summary>
        private string GetAuthenticationSummary()
        {
            bool hasPassword = !string.IsNullOrWhiteSpace(_config.SftpPassword);
            bool hasKey = !string.IsNullOrWhiteSpace(_config.SftpPrivateKeyPath);
            if (hasPassword && hasKey)
            {
                return "haslo + klucz";
            }

            if (hasPassword)
            {
                return "haslo";
            }

            if (hasKey)
            {
                return "klucz";
            }

            return "brak danych logowania";
        }

        /// <summary>
        /// SSH_ASKPASS_REQUIRE=force makes ssh use the script instead of a console prompt. DISPLAY
        /// is given a non-empty value because ssh only consults SSH_ASKPASS when DISPLAY is set.
        /// </summary>
        private void ConfigurePasswordAuthentication(ProcessStartInfo startInfo, out string askPassScriptPath)
        {
            askPassScriptPath = null;
            if (string.IsNullOrWhiteSpace(_config.SftpPassword))
            {
                return;
            }

            askPassScriptPath = CreateAskPassScript(_config.SftpPassword);
            startInfo.EnvironmentVariables["SSH_ASKPASS"] = askPassScriptPath;
            startInfo.EnvironmentVariables["SSH_ASKPASS_REQUIRE"] = "force";
            startInfo.EnvironmentVariables["DISPLAY"] = "jallelix-sftp";
        }

        /// <summary>
        /// Writes a .cmd file that prints the password through PowerShell with no trailing newline.
        /// The password is embedded as Base64, whose alphabet is only letters, digits, +, / and =,
        /// so quotes or percent signs in the password cannot break the cmd or PowerShell quoting.
        /// </summary>
        private static string CreateAskPassScript(string password)
        {
            string askPassScriptPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".cmd");
            string encodedPassword = Convert.ToBase64String(Encoding.UTF8.GetBytes(password ?? string.Empty));
            File.WriteAllText(
                askPassScriptPath,
                "@echo off" + Environment.NewLine +
                "powershell -NoProfile -ExecutionPolicy Bypass -Command \"[Console]::OutputEncoding=[System.Text.Encoding]::UTF8;[Console]::Out.Write([System.Text.Encoding]::UTF8.GetString([System.Convert]::FromBase64String('" + encodedPassword + "')))\"" + Environment.NewLine,
                Encoding.ASCII);
            return askPassScriptPath;
        }

        /// <summary>
        /// A 32-bit process on 64-bit Windows has System32 redirected away from the native OpenSSH
        /// folder, so the Sysnative alias is tried first. The bare "sftp.exe" is accepted without a
        /// file check and is resolved through PATH when the process starts.
        /// </summary>
        private static string ResolveSftpExecutablePath()
        {
            string windowsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            List<string> candidates = new List<string>();

            if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
            {
                candidates.Add(Path.Combine(windowsFolder, "Sysnative", "OpenSSH", "sftp.exe"));
            }

            candidates.Add(Path.Combine(windowsFolder, "System32", "OpenSSH", "sftp.exe"));
            candidates.Add("sftp.exe");

            foreach (string candidate in candidates)
            {
                if (candidate.Equals("sftp.exe", StringComparison.OrdinalIgnoreCase) || File.Exists(candidate))
                {
                    return candidate;
                }
            }

            throw new FileNotFoundException("Nie znaleziono klienta sftp.exe w systemie.");
        }
    }
}

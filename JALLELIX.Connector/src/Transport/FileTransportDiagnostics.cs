/*
 * Supports SFTP setup checks: TestSftp runs a real connection test against the configured export
 * path, and TryGetUserMessage turns known SFTP or ssh error text into a short Polish message for
 * the user. The test's report, or its exception, comes straight from SftpTransportClient.
 */
using System;
using JALLELIX.Common;

namespace JALLELIX.Connector.Transport
{
    public static class FileTransportDiagnostics
    {
        public static string TestSftp(JallelixConf config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            // Building the client validates the host, the user and the cache folder, and it
            // locates sftp.exe. Those failures are thrown here, before any connection is
            // attempted.
            SftpTransportClient client = new SftpTransportClient(config);
            return client.TestConnection(config.SftpRemoteExportPath);
        }

        /// <summary>
        /// Walks the exception and then each InnerException in turn. The first exception whose
        /// message contains a known phrase decides the result, and the checks run in order: login
        /// refused, missing path, unknown host. If nothing matches, the result is false with a null
        /// message.
        /// </summary>
        public static bool TryGetUserMessage(Exception ex, out string userMessage)
        {
            Exception current = ex;
            while (current != null)
            {
                string message = current.Message ?? string.Empty;
                if (message.IndexOf("Permission denied (publickey,password)", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    message.IndexOf("Permission denied", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    userMessage = "Nie udało się zalogować do serwera SFTP. Sprawdź nazwę, hasło albo metodę autoryzacji udostępnianą przez operatora serwera.";
                    return true;
                }

                if (message.IndexOf("No such file", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    userMessage = "Nie udało się odnaleźć wskazanej ścieżki na serwerze SFTP. Sprawdź katalogi Export, Import i Recv w konfiguracji transportu.";
                    return true;
                }

                if (message.IndexOf("Could not resolve hostname", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    message.IndexOf("Name or service not known", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    userMessage = "Nie udało się odnaleźć serwera SFTP. Sprawdź nazwę hosta i połączenie sieciowe.";
                    return true;
                }

                current = current.InnerException;
            }

            userMessage = null;
            return false;
        }
    }
}

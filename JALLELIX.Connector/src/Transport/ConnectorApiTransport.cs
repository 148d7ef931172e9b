/*
 * Exchanges files with a single HTTP endpoint whose URL is built once from ApiBaseUrl and
 * ApiEndpointId. A POST uploads a file. Repeated GETs drain the server's pending messages until it
 * answers 204, and each message is saved under a unique name in an api-import cache folder. A
 * DELETE carrying the message id acknowledges a message, and both AcknowledgeSuccess and
 * AcknowledgeFailure send that same DELETE. Messages whose local name fails the search pattern are
 * deleted at once, both on the server and on disk. The rest are returned, and the caller must
 * acknowledge them later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using JALLELIX.Common;

namespace JALLELIX.Connector.Transport
{
    internal sealed class ConnectorApiTransport
    {
        private readonly JallelixConf _config;
        private readonly string _endpointUrl;

        /// <summary>
        /// Required settings are checked here, so a missing URL, endpoint id or user fails at
        /// construction rather than on the first request. The password may be empty.
        /// </summary>
        public ConnectorApiTransport(JallelixConf config)
        {
            _config = config ?? throw new ArgumentNullException("config");
            if (string.IsNullOrWhiteSpace(_config.ApiBaseUrl))
            {
                throw new InvalidOperationException("Brak ApiBaseUrl w konfiguracji.");
            }

            if (string.IsNullOrWhiteSpace(_config.ApiEndpointId))
            {
                throw new InvalidOperationException("Brak ApiEndpointId w konfiguracji.");
            }

            if (string.IsNullOrWhiteSpace(_config.ApiUser))
            {
                throw new InvalidOperationException("Brak ApiUser w konfiguracji.");
            }

            _endpointUrl = BuildEndpointUrl(_config.ApiBaseUrl, _config.ApiEndpointId);
        }

        /// <summary>
        /// The whole file is read into memory first. The content type defaults to application/xml,
        /// and Accept follows GetResponseFormat. Only status 200 counts as success. Error statuses
        /// already throw WebException from GetResponse, and the explicit check also rejects any
        /// other success code.
        /// </summary>
        public void SendFile(string filePath, string messageName)
        {
            byte[] payload = File.ReadAllBytes(filePath);
            HttpWebRequest request = CreateRequest("POST");
            request.ContentType = string.IsNullOrWhiteSpace(_config.ApiRequestContentType) ? "application/xml" : _config.ApiRequestContentType.Trim();
            request.Accept = "application/" + GetResponseFormat();
            request.Headers["X-Message-Name"] = messageName ?? string.Empty;
            // ContentLength has to be set before GetRequestStream is opened.
            request.ContentLength = payload.Length;

            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(payload, 0, payload.Length);
            }

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new InvalidOperationException("API POST zwrócił kod " + ((int)response.StatusCode).ToString());
                }
            }
        }

        /// <summary>
        /// Each GET returns the next pending message, and the loop stops only on 204 No Content. If
        /// any request or file step throws, the list built so far is lost to the caller.
        /// </summary>
        public IList<ApiInboundMessage> ReceiveMessages(string searchPattern)
        {
            List<ApiInboundMessage> messages = new List<ApiInboundMessage>();
            while (true)
            {
                HttpWebResponse response = null;
                try
                {
                    response = (HttpWebResponse)CreateRequest("GET").GetResponse();
                    if (response.StatusCode == HttpStatusCode.NoContent)
                    {
                        break;
                    }

                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new InvalidOperationException("API GET zwrócił kod " + ((int)response.StatusCode).ToString());
                    }

                    // A missing header becomes an empty string. An empty id later makes
                    // AcknowledgeDelete do nothing.
                    string messageId = response.Headers["X-Message-Id"] ?? string.Empty;
                    string messageName = response.Headers["X-Message-Name"] ?? string.Empty;
                    string extension = ResolveExtension(messageName);
                    // The GUID in the name keeps two messages with the same name from overwriting
                    // each other in the cache.
                    string localFileName = BuildLocalFileName(messageName, extension);
                    string localPath = Path.Combine(GetApiCacheFolder(), localFileName);
                    using (Stream source = response.GetResponseStream())
                    using (FileStream target = File.Create(localPath))
                    {
                        // A null response stream leaves an empty file behind.
                        if (source != null)
                        {
                            source.CopyTo(target);
                        }
                    }

                    string displayPath = string.Format("API:{0}:{1}", messageName, messageId);
                    // The pattern is tested against the generated local name, GUID and extension
                    // included. So "*.Z01" matches an order saved as "ZAM_" plus 32 hex digits
                    // plus ".Z01". A blank pattern matches nothing, so every message is deleted.
                    if (!FileTransportPathHelper.WildcardMatch(localFileName, searchPattern))
                    {
                        AcknowledgeDelete(messageId);
                        File.Delete(localPath);
                        continue;
                    }

                    messages.Add(new ApiInboundMessage
                    {
                        MessageId = messageId,
                        MessageName = messageName,
                        LocalPath = localPath,
                        DisplayPath = displayPath
                    });
                }
                finally
                {
                    response?.Dispose();
                }
            }

            return messages;
        }

        /// <summary>
        /// Success and failure send the same DELETE, so the server is not told the outcome.
        /// </summary>
        public void AcknowledgeSuccess(string messageId)
        {
            AcknowledgeDelete(messageId);
        }

        public void AcknowledgeFailure(string messageId)
        {
            AcknowledgeDelete(messageId);
        }

        private void AcknowledgeDelete(string messageId)
        {
            // A blank id is skipped without any request. Both 200 and 204 are accepted as a
            // completed delete.
            if (string.IsNullOrWhiteSpace(messageId))
            {
                return;
            }

            HttpWebRequest request = CreateRequest("DELETE");
            request.Headers["X-Message-Id"] = messageId;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.NoContent)
                {
                    throw new InvalidOperationException("API DELETE zwrócił kod " + ((int)response.StatusCode).ToString());
                }
            }
        }

        /// <summary>
        /// A fresh request is built for every call because an HttpWebRequest object serves one
        /// request. Both the connect timeout and the stream read/write timeout are one minute.
        /// </summary>
        private HttpWebRequest CreateRequest(string method)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_endpointUrl);
            request.Method = method;
            request.Timeout = (int)TimeSpan.FromMinutes(1).TotalMilliseconds;
            request.ReadWriteTimeout = (int)TimeSpan.FromMinutes(1).TotalMilliseconds;
            request.PreAuthenticate = true;
            request.Credentials = new NetworkCredential(_config.ApiUser, _config.ApiPassword ?? string.Empty);
            return request;
        }

        /// <summary>
        /// The folder is SftpCacheFolder\api-import, or a fixed default when that setting is blank.
        /// CreateDirectory does nothing when the folder already exists, so calling this for every
        /// message is harmless.
        /// </summary>
        private string GetApiCacheFolder()
        {
            string folder = FileTransportPathHelper.NormalizeLocalDirectory(_config.SftpCacheFolder);
            if (string.IsNullOrWhiteSpace(folder))
            {
                folder = @"C:\JALLELIX\sftp-cache\";
            }

            string apiFolder = Path.Combine(folder, "api-import");
            Directory.CreateDirectory(apiFolder);
            return apiFolder;
        }

        /// <summary>
        /// The name is trimmed and upper-cased first, so " zam " maps to ".Z01". Names other than
        /// ASK and the three order names take .json or .xml from the response format.
        /// </summary>
        private string ResolveExtension(string messageName)
        {
            string normalized = (messageName ?? string.Empty).Trim().ToUpperInvariant();
            if (normalized == "ASK")
            {
                return ".TXT";
            }

            if (normalized == "ZAM" || normalized == "ORDER" || normalized == "ZAMOWIENIE")
            {
                return ".Z01";
            }

            return string.Equals(GetResponseFormat(), "json", StringComparison.OrdinalIgnoreCase) ? ".json" : ".xml";
        }

        /// <summary>
        /// A blank name becomes "API", and each character that is invalid in a file name becomes
        /// '_'. For example, "a/b" gives "a_b_", then 32 hex digits, then the extension.
        /// </summary>
        private static string BuildLocalFileName(string messageName, string extension)
        {
            string baseName = (messageName ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(baseName))
            {
                baseName = "API";
            }

            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                baseName = baseName.Replace(invalidChar, '_');
            }

            return string.Format("{0}_{1}{2}", baseName, Guid.NewGuid().ToString("N"), extension);
        }

        private string GetResponseFormat()
        {
            // Only "json", in any case and after trimming, selects JSON. Null, empty or any other
            // value gives "xml".
            return string.Equals((_config.ApiResponseFormat ?? string.Empty).Trim(), "json", StringComparison.OrdinalIgnoreCase) ? "json" : "xml";
        }

        private static string BuildEndpointUrl(string baseUrl, string endpointId)
        {
            string root = (baseUrl ?? string.Empty).Trim().TrimEnd('/');
            string path = (endpointId ?? string.Empty).Trim().Trim('/');
            return root + "/" + path;
        }
    }
}

/*
 * Tracks one inbound file through processing: its local working copy, a label for display, and the
 * success and error destinations. Separate groups of fields cover the file-system, SFTP and API
 * sources named by Kind.
 */
namespace JALLELIX.Connector.Transport
{
    internal sealed class InboundTransportFile
    {
        public InboundTransportKind Kind { get; set; }
        public string LocalWorkingPath { get; set; }
        public string SourceDisplayPath { get; set; }
        public string FileSystemSuccessPath { get; set; }
        public string FileSystemErrorPath { get; set; }
        public string RemoteOriginalPath { get; set; }
        public string RemoteSuccessPath { get; set; }
        public string RemoteErrorPath { get; set; }
        public string ApiMessageId { get; set; }
        public string ApiMessageName { get; set; }
    }
}

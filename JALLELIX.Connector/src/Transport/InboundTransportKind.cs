/*
 * Names where an inbound file came from: a local folder, an SFTP server or the HTTP API.
 */
namespace JALLELIX.Connector.Transport
{
    internal enum InboundTransportKind
    {
        FileSystem,
        Sftp,
        Api
    }
}

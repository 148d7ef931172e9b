/*
 * Holds one message taken from the API: its server id and name, the path of its cached local copy,
 * and a label used for display.
 */
namespace JALLELIX.Connector.Transport
{
    internal sealed class ApiInboundMessage
    {
        public string MessageId { get; set; }
        public string MessageName { get; set; }
        public string LocalPath { get; set; }
        public string DisplayPath { get; set; }
    }
}

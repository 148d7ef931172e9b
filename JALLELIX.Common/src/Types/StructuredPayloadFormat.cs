/*
 * Payload serialization choices; numbering starts at 1, so default zero matches neither.
 */
namespace JALLELIX.Common.Types
{
    public enum StructuredPayloadFormat
    {
        Xml = 1,
        Json = 2
    }
}

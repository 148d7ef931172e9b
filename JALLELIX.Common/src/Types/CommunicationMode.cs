/*
 * Chooses whether data is exchanged through files or through an API.
 */
namespace JALLELIX.Common.Types
{
    public enum CommunicationMode
    {
        File = 0,
        Api = 1
    }
}

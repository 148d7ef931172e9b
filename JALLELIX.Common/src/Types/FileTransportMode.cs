/*
 * Where files go: local, UNC share, SFTP, or local paired with one.
 */
namespace JALLELIX.Common.Types
{
    public enum FileTransportMode
    {
        LocalOnly = 0,
        UncOnly = 1,
        SftpOnly = 2,
        LocalAndUnc = 3,
        LocalAndSftp = 4
    }
}

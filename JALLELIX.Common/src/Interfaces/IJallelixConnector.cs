using JALLELIX.Common.Types;

namespace JALLELIX.Common.Interfaces
{
    /// <summary>
    /// Interfejs definiujący informacje o konektorze
    /// </summary>
    public interface IJallelixConnector
    {
        /// <summary>
        /// Wersja konektora
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Funkcje obsługiwane przez konektor
        /// </summary>
        ConnectorFeatures Features { get; }
    }
}

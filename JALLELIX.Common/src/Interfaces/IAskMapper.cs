using System.Collections.Generic;
using JALLELIX.Common.Types.Ask;

namespace JALLELIX.Common.Interfaces
{
    /// <summary>
    /// Interface do mapowania danych dla nowych zapytań do klienta (Ask)
    /// </summary>
    public interface IAskMapper
    {
        /// <summary>
        /// Mapuje pola na podstawie obiektu askData
        /// </summary>
        AskType MapAskFields(List<object> askData);
    }
}

using System.Collections.Generic;
using JALLELIX.Common.Types;

namespace JALLELIX.Common.Interfaces
{
    /// <summary>
    /// Interfejs umożliwiający mapowanie wszystkich pól, które konektor obsługuje
    /// </summary>
    public interface IFieldMapper
    {
        /// <summary>
        /// Parametry dotyczące eksportu
        /// </summary>
        ExportSettingsType ExportSettings { set; }

        /// <summary>
        /// Mapuje pola na podstawie obiektu exportedData
        /// </summary>
        /// <param name="exportedData">Obiekt z danymi do eksportowania</param>
        void MapJallelixFields(ref Dictionary<string, List<object>> exportedData);
    }
}

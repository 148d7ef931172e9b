/*
 * Produces the single MAG store record from configuration values alone, with no database access.
 * The one-element list is stored in exportedData under "MAG" only when that key is not yet
 * present.
 */
using JALLELIX.Connectors.Format_6_0.FileStruct;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using System.Collections.Generic;
using JALLELIX.Common.Helpers;

namespace JALLELIX.Connectors.Format_6_0.FieldMappers
{
    public class MapperMAG : IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Maps JALLELIX Format 6.0 fields for MAG.
        /// </summary>
        /// <param name="exportedData"></param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // Every field except the fixed KODOWANIE comes straight from configuration, and
            // CompanyName fills both NAZWA and SKROT. The id is always StoreSymbol here, whereas
            // CUS may use StoreSymbolAlternative.
            MAG mag = new MAG
            {
                ID_MAG      = JALLELIX.Common.JallelixConf.Configuration.StoreSymbol,
                NAZWA       = JALLELIX.Common.JallelixConf.Configuration.CompanyName,
                SKROT       = JALLELIX.Common.JallelixConf.Configuration.CompanyName,
                ULICA       = JALLELIX.Common.JallelixConf.Configuration.StoreStreet,
                NR_LOK      = JALLELIX.Common.JallelixConf.Configuration.StoreNo,
                MIASTO      = JALLELIX.Common.JallelixConf.Configuration.StorePlace,
                KOD         = JALLELIX.Common.JallelixConf.Configuration.StorePostCode,
                TEL         = JALLELIX.Common.JallelixConf.Configuration.Tel,
                EMAIL       = JALLELIX.Common.JallelixConf.Configuration.Email,
                NIP         = JALLELIX.Common.JallelixConf.Configuration.CompanyNIP,
                FAX         = JALLELIX.Common.JallelixConf.Configuration.Fax,
                KODOWANIE   = "UTF-8",
                ID_DYST     = JALLELIX.Common.JallelixConf.Configuration.DistributorCode
            };

            List<object> resultList = new List<object>();
            resultList.Add(mag);

            JALLELIX.Common.Helpers.JallelixLogger.Trace("MAG - rows number: " + resultList.Count.ToString());
            // A MAG entry that is already present is kept, and this record is then discarded.
            if (!exportedData.ContainsKey("MAG")) exportedData.Add("MAG", resultList);
        }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }
    }
}

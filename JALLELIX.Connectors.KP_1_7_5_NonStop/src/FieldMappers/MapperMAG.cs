/*
 * Builds one MAG record from store and company values in the global Configuration and registers it
 * under the "MAG" key of the shared export dictionary. If another mapper has already filled that
 * key, the new record is dropped, so the first MAG entry wins. ExportSettings can only be written,
 * and MapJallelixFields does not read the stored value.
 */
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct;
using System.Collections.Generic;
using static JALLELIX.Common.JallelixConf;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FieldMappers
{
    public class MapperMAG : IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // NAZWA and SKROT both take CompanyName, and KODOWANIE is a fixed "UTF-8" rather than
            // a Configuration value.
            MAG mag = new MAG
            {
                EMAIL = Configuration.Email,
                FAX = Configuration.Fax,
                ID_DYST = Configuration.DistributorCode,
                ID_MAG = Configuration.StoreSymbol,
                KOD = Configuration.StorePostCode,
                KODOWANIE = "UTF-8",
                MIASTO = Configuration.StorePlace,
                NAZWA = Configuration.CompanyName,
                SKROT = Configuration.CompanyName,
                NIP = Configuration.CompanyNIP,
                NR_LOK = Configuration.StoreNo,
                TEL = Configuration.Tel,
                ULICA = Configuration.StoreStreet
            };
            // Dictionary values are lists of records, so the single store record is wrapped in a
            // one-element list.
            List<object> magList = new List<object>();
            magList.Add(mag);

            // An existing "MAG" entry is left untouched instead of being appended to, unlike the
            // "SLO" handling in MapperSLO.
            if (!exportedData.ContainsKey("MAG"))
                exportedData.Add("MAG", magList);
        }

        public ExportSettingsType ExportSettings
        {
            set
            {
                _exportSettings = value;
            }
        }
    }
}

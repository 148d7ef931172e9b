/*
 * Builds the single store record for the MAG file entirely from configuration, with no database
 * access: contact details, distributor code, address and company data. The company name fills both
 * the full and the short name, and the encoding field is fixed to "UTF-8". The one-element list is
 * added under "MAG" only if that key is missing.
 */
using System.Collections.Generic;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FieldMappers
{
    /// <summary>
    /// Mapper pliku MAG
    /// </summary>
    public class MapperMAG: IFieldMapper
    {
        private ExportSettingsType _exportSettings = null;

        public ExportSettingsType ExportSettings
        {
            set
            {
                _exportSettings = value;
            }
        }
        /// <summary>
        /// Implementacja metody do mapowania danych z bazy do obiektów reprezentujących struktury pliku eksportu.
        /// </summary>
        /// <param name="exportedData">dictionary pliki oraz odpowiadające im dane</param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            MAG item = new MAG()
            {
                EMAIL = Configuration.Email,
                FAX = Configuration.Fax,
                ID_DYST = Configuration.DistributorCode,
                ID_MAG = Configuration.StoreSymbol,
                KOD = Configuration.StorePostCode,
                KODOWANIE = "UTF-8",
                MIASTO = Configuration.StorePlace,
                NAZWA = Configuration.CompanyName,
                NIP = Configuration.CompanyNIP,
                NR_LOK = Configuration.StoreNo,
                SKROT = Configuration.CompanyName,
                TEL = Configuration.Tel,
                ULICA = Configuration.StoreStreet
            };

            List<object> dataMAG = new List<object>();
            dataMAG.Add(item);

            JallelixLogger.Trace("MAG - rows number: " + dataMAG.Count.ToString());
            // If "MAG" is already present, the new record is dropped, so the store record is not
            // duplicated.
            if (!exportedData.ContainsKey("MAG"))
                exportedData.Add("MAG", dataMAG);
        }
    }
}

/*
 * Builds a single MAG store record entirely from configuration values, with no database access,
 * and stores it under the "MAG" key of the shared export dictionary.
 */
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_4_0.FileStruct;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_4_0.FieldMappers
{
    public class MapperMAG : JALLELIX.Common.Interfaces.IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Setter dla obiektu z parametrami eksportu
        /// </summary>
        public ExportSettingsType ExportSettings
        {
            set
            {
                this._exportSettings = value;
            }
        }

        /// <summary>
        /// Mapowanie pól JALLELIX na pola wg formatu pliku eksportu
        /// </summary>
        /// <param name="exportedData">Dane wejściowe</param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            MAG newMAG = new MAG();

            newMAG.EMAIL = Configuration.Email;
            newMAG.FAX = Configuration.Fax;
            newMAG.ID_DYST = Configuration.DistributorCode;
            // The plain StoreSymbol is used here. The client mapper, by contrast, prefers a
            // non-empty StoreSymbolAlternative.
            newMAG.ID_MAG = Configuration.StoreSymbol;
            newMAG.KOD = Configuration.StorePostCode;
            // The encoding field is fixed to "UTF-8" and does not depend on configuration.
            newMAG.KODOWANIE = "UTF-8";
            newMAG.MIASTO = Configuration.StorePlace;
            newMAG.NAZWA = Configuration.CompanyName;
            newMAG.NIP = Configuration.CompanyNIP;
            newMAG.NR_LOK = Configuration.StoreNo;
            // SKROT repeats the company name, because no separate short name is read.
            newMAG.SKROT = Configuration.CompanyName;
            newMAG.TEL = Configuration.Tel;
            newMAG.ULICA = Configuration.StoreStreet;

            List<object> dataMAG = new List<object>();

            dataMAG.Add(newMAG);

            JallelixLogger.Trace("MAG - rows number: " + dataMAG.Count);

            // If "MAG" already exists, the earlier record stays and this one is dropped.
            if (!exportedData.ContainsKey("MAG")) exportedData.Add("MAG", dataMAG);
        }

    }
}

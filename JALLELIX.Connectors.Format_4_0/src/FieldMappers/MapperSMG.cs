/*
 * Derives one stock record (SMG) for every ASO article already present in the shared export
 * dictionary, copying its identifiers and computing the stock value. The results go under the
 * "SMG" key, which means the ASO mapper must run first.
 */
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_4_0.FileStruct;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_4_0.FieldMappers
{
    public class MapperSMG : JALLELIX.Common.Interfaces.IFieldMapper
    {
        private JALLELIX.Common.Types.ExportSettingsType _exportSettings;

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
            List<object> dataSMG = new List<object>();

            // A missing "ASO" key throws KeyNotFoundException. An item that is not an ASO becomes
            // null and throws NullReferenceException on the next line.
            foreach (object item in exportedData["ASO"])
            {
                ASO newASO = item as ASO;

                SMG newSMG = new SMG();

                newSMG.ID_MAG = newASO.ID_MAG;
                newSMG.ID_ASO = newASO.ID_ASO;
                // DateTime.Now is read separately for each record, so stock dates can differ
                // slightly within one run.
                newSMG.DATA_STANU = DateTime.Now;
                newSMG.STAN = newASO.STAN_PP;
                newSMG.ID_PROD = newASO.ID_PROD;
                newSMG.ID_JED = newASO.ID_JED;
                // The value is stock times net price. For example, a STAN_PP of 12 and a
                // CENA_NETTO of 2.50 give 30.00.
                newSMG.WART_NETTO = newASO.STAN_PP * newASO.CENA_NETTO;
                newSMG.ID_WALUTA = newASO.ID_WALUTA;

                dataSMG.Add(newSMG);



            }
            JallelixLogger.Trace("SMG - rows number: " + dataSMG.Count);

            // An existing "SMG" entry is kept unchanged, and this run's list is discarded.
            if (!exportedData.ContainsKey("SMG")) exportedData.Add("SMG", dataSMG);

        }


    }
}

/*
 * Derives stock-level records from the ASO records already in the shared dictionary, without any
 * database access, so the ASO mapper has to run first; a missing "ASO" key throws
 * KeyNotFoundException. Each article gives one SMG record stamped with the current local time.
 */
using System.Collections.Generic;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FieldMappers
{
    /// <summary>
    /// Mapper tabel SMG
    /// </summary>
    public class MapperSMG : IFieldMapper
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
            List<object> dataSMG = new List<object>();

            foreach (var item in exportedData["ASO"])
            {
                // A non-ASO element becomes null here, and its first field access throws
                // NullReferenceException. Net value is stock times net price; for example, 12
                // times 3.50 gives 42.00.
                ASO aso = item as ASO;

                // Mapowanie danych struktury SMG
                SMG smg = new SMG
                {
                    ID_MAG = aso.ID_MAG,
                    ID_ASO = aso.ID_ASO,
                    DATA_STANU = System.DateTime.Now,
                    STAN = aso.STAN_PP,
                    ID_PROD = aso.ID_PROD,
                    ID_JED = aso.ID_JED,
                    WART_NETTO = aso.STAN_PP * aso.CENA_NETTO,
                    ID_WALUTA = aso.ID_WALUTA
                };

                dataSMG.Add(smg);

            }

            JallelixLogger.Trace("SMG - rows number: " + dataSMG.Count.ToString());
            // An existing "SMG" list is left in place and these records are discarded.
            if (!exportedData.ContainsKey("SMG"))
                exportedData.Add("SMG", dataSMG);
        }
    }
}

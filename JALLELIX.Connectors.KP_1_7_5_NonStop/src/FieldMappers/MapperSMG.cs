/*
 * Derives SMG stock records from the ASO records already in the export dictionary, without
 * touching the database. The "ASO" entry must be filled first, or the indexer throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Types;
using JALLELIX.Common.Interfaces;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FieldMappers
{
    public class MapperSMG: Common.Interfaces.IFieldMapper
    {
       Common.Types.ExportSettingsType _exportSettings;

        public void MapJallelixFields(ref System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<object>> exportedData)
        {
            List<object> result = new List<object>();

           

            foreach (object exportedItem in exportedData["ASO"])
            {
                // An item that is not an ASO gives null here, and then a NullReferenceException in
                // the initializer below.
                FileStruct.ASO itemASO = exportedItem as FileStruct.ASO;
                // STAN takes the ASO STAN_PP value, not ASO STAN, and OPIS stays null.
                FileStruct.SMG item = new FileStruct.SMG()
                {
                    ID_MAG=itemASO.ID_MAG,                   
                    ID_ASO = itemASO.ID_ASO,
                    ID_JED = itemASO.ID_JED,
                    STAN = itemASO.STAN_PP
                    

                };
                result.Add(item);

            }
            // An existing "SMG" entry is kept.
            if (!exportedData.ContainsKey("SMG")) exportedData.Add("SMG", result);


        }

        public Common.Types.ExportSettingsType ExportSettings
        {
            set { this._exportSettings = value; }
        }
    }
}

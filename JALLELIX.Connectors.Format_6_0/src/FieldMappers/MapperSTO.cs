/*
 * Derives one STO stock record from each PRO entry already in exportedData, so the PRO list must
 * be stored first; without a "PRO" key the indexer throws KeyNotFoundException. Each record copies
 * branch, product, unit, producer and currency from its PRO entry and stamps the current local
 * time.
 */
using System.Collections.Generic;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_6_0.FileStruct;
using System;

namespace JALLELIX.Connectors.Format_6_0.FieldMappers
{
    public class MapperSTO : IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Maps JALLELIX Format 6.0 fields for STO
        /// </summary>
        /// <param name="exportedData"></param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> resultList = new List<object>();

            foreach (object obj in exportedData["PRO"])
            {
                // The as cast yields null for an entry that is not PRO, and reading its fields
                // then throws.
                PRO pro = obj as PRO;

                // STAN_PP is the stock, and the value is stock times net price, e.g. 12 × 3.50 =
                // 42.00.
                STO sto = new STO
                {
                    BRANCH_ID = pro.BRANCH_ID,
                    PRODUCT_ID = pro.PRODUCT_ID,
                    STOCK_DATE = DateTime.Now,
                    STOCK = pro.STAN_PP,
                    MEASURE_UNIT_ID = pro.MEASURE_UNIT_ID,
                    PRODUCER_ID = pro.PRODUCER_ID,
                    NET_VALUE = pro.STAN_PP * pro.NET_PRICE,
                    CURRENCY_ID = pro.CURRENCY_ID
                };

                resultList.Add(sto);
            }

            JALLELIX.Common.Helpers.JallelixLogger.Trace("STO - rows number: " + resultList.Count.ToString());
            // An existing STO entry is kept and this list is discarded.
            if (!exportedData.ContainsKey("STO")) exportedData.Add("STO", resultList);
        }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }
    }
}

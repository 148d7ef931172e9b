/*
 * Reports the Format 6.0 connector through IJallelixConnector: a version string and a
 * ConnectorFeatures object. It lists PRO, STO, SAL and CUS as regular exports and RPK as on demand
 * only, with order import on and mobile order import off.
 */
using System.Collections.Generic;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_6_0
{
    public class JallelixConnector : IJallelixConnector
    {
        public string Version => "Format 6.0";

        /// <summary>
        /// Because the property is expression-bodied, each read builds a new object, so changes
        /// made to one result do not carry over to the next read.
        /// </summary>
        public ConnectorFeatures Features => new ConnectorFeatures
        {
            ExportFeatures = new ExportFeatures
            {
                IsExportFileService = true,

                ExportFileKinds = new List<string>
                {
                    "PRO",
                    "STO",
                    "SAL",
                    "CUS"
                },
                ExportOnDemandFileKinds = new List<string>
                {
                    "RPK"
                },
                IsExportCompetitionProducts = false,
                IsCustomerExportSettings = true,
                IsDocumentRPSSumLine = true,
            },
            ImportFeatures = new ImportFeatures
            {
                IsImportOrderService = true,
                IsImportMobileOrderService = false,
            }
        };
    }
}

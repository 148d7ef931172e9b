using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FieldMappers;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod
{
    /// <summary>
    /// Connector entry point for the 3.3 format. It reports its version and which export and import
    /// features the host may use.
    /// </summary>
    public class JallelixConnector : IJallelixConnector
    {
        public string Version {
            get
            {
                // Fixed identifier for this connector. It is returned unchanged on every read.
                return "Format 3.3_FENBELIX_Prod";
            }
        }

        public ConnectorFeatures Features
        {
            get
            {
                // A new features object is built on every read, so a caller changing it affects no
                // other caller. Exports allow file output for ASO, RPS and KLT, RPK on demand, and
                // imports allow only the order service.
                return new ConnectorFeatures
                {
                    ExportFeatures = new ExportFeatures
                    {
                        IsExportFileService = true,
                        ExportFileKinds = new List<string> { "ASO", "RPS", "KLT" },
                        ExportOnDemandFileKinds = new List<string> { "RPK" },
                        IsExportCompetitionProducts = false,
                        IsCustomerExportSettings = true,
                        IsDocumentRPSSumLine = true
                    },
                    ImportFeatures = new ImportFeatures
                    {
                        IsImportOrderService = true,
                        IsImportMobileOrderService = false
                    }
                };
            }
        }
    }
}

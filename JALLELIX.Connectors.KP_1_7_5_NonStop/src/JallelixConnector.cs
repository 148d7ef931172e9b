/*
 * Describes this connector to the host: a fixed version string and the export and import features
 * it offers.
 */
using System;
using System.Collections.Generic;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop
{
    public class JallelixConnector :Common.Interfaces.IJallelixConnector
    {
        public string Version
        {
            get { return "KP 1.7.5 NonStop"; }
        }

        public Common.Types.ConnectorFeatures Features
        {
            get
            {
                // A new ConnectorFeatures is built on every read, so changing the returned lists
                // does not affect later reads. ASO precedes SMG in the kinds list, and MapperSMG
                // reads the "ASO" entry.
                return new Common.Types.ConnectorFeatures()
                {
                    ExportFeatures = new Common.Types.ExportFeatures()
                    {
                        IsExportFileService = true,
                        ExportFileKinds = new List<string>() { "MAG", "ASO", "SMG", "ASJ", "RPS", "KLT", "SLO" },
                        IsExportCompetitionProducts=true,
                        IsCustomerExportSettings=true

                    },
                    ImportFeatures = new Common.Types.ImportFeatures()
                    {
                        IsImportOrderService = true
                    }
                };
            }
        }
    }
}

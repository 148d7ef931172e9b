/*
 * Describes the Format 4.0 connector. Version returns a fixed label, and Features builds a new
 * ConnectorFeatures on every read, so a caller that changes the object it gets does not affect
 * later reads.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_4_0
{
    public class JallelixConnector : Common.Interfaces.IJallelixConnector
    {
        public string Version { get => "Format 4.0"; }
        public ConnectorFeatures Features
        {
            get
            {
                // ASO, SMG, KLT, GRK and RGB are regular export kinds, and RPK is listed only for
                // on-demand export. Order import is on and mobile order import is off.
                return new ConnectorFeatures
                {
                    ExportFeatures = new ExportFeatures
                    {
                        IsExportFileService = true,
                        ExportFileKinds = new System.Collections.Generic.List<string> { "ASO", "SMG", "KLT", "GRK", "RGB" },
                        ExportOnDemandFileKinds = new System.Collections.Generic.List<string> { "RPK" },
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

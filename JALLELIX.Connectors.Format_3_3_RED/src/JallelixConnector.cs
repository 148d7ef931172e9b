/*
 * Describes this connector to the host: a fixed version label and a feature set that lists ASO,
 * SMG, RPS and KLT as export kinds and RPK as an on-demand kind, with order import on and mobile
 * order import off.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_RED.FieldMappers;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_RED
{
    public class JallelixConnector : IJallelixConnector
    {
        public string Version => "Format 3.3_RED";
        
        /// <summary>
        /// This property is expression-bodied, so every read builds a new ConnectorFeatures with
        /// new lists, and changes made to one instance are not seen by the next read.
        /// </summary>
        public ConnectorFeatures Features => new ConnectorFeatures
        {
            ExportFeatures = new ExportFeatures
            {
                IsExportFileService = true,
                ApplyPriceSettingsToAllExportFiles = true,
                ExportFileKinds = new List<string> { "ASO", "SMG", "RPS", "KLT" },
                ExportOnDemandFileKinds = new List<string> { "RPK" },
                IsExportCompetitionProducts = false,
                IsCustomerExportSettings = true,
                IsDocumentRPSSumLine = true,
                WarehouseSelectionMode = WarehouseSelectionMode.Legacy,
                StoreSymbolAlternativeMode = ConnectorSettingMode.ReadOnly,
                AnonimizedCustomerMode = ConnectorSettingMode.Editable
            },
            ImportFeatures = new ImportFeatures
            {
                IsImportOrderService = true,
                IsImportMobileOrderService = false
            }
        };
    }
}

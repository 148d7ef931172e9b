/*
 * Plain data classes that describe a connector's capabilities, with ConnectorFeatures grouping one
 * ExportFeatures and one ImportFeatures object. There is no logic here. Every property is an
 * auto-property with no initializer, so references and lists start as null and flags start as
 * false until a caller sets them.
 */
namespace JALLELIX.Common.Types
{
    using System.Collections.Generic;

    /// <summary>
    /// Flags describing what the connector offers on export and import.
    /// </summary>
    public class ConnectorFeatures
    {
        /// <summary>
        /// Both properties start null, so they must be assigned before their nested flags are read.
        /// </summary>
        public ExportFeatures ExportFeatures { get; set; }
        public ImportFeatures ImportFeatures { get; set; }
    }

    public class ExportFeatures
    {
        public bool IsExportFileService { get; set; }
        /// <summary>
        /// Neither file-kind list is initialized, so each is null until it is set.
        /// </summary>
        public List<string> ExportFileKinds { get; set; }
        public List<string> ExportOnDemandFileKinds { get; set; }
        public bool IsExportCompetitionProducts { get; set; }
        public bool IsCustomerExportSettings { get; set; }
        public bool IsDocumentRPSSumLine { get; set; }
        public bool ApplyPriceSettingsToAllExportFiles { get; set; }
        public WarehouseSelectionMode WarehouseSelectionMode { get; set; }
        public ConnectorSettingMode StoreSymbolAlternativeMode { get; set; }
        public ConnectorSettingMode AnonimizedCustomerMode { get; set; }
    }

    public class ImportFeatures
    {
        public bool IsImportOrderService { get; set; }
        public bool IsImportMobileOrderService { get; set; }
    }
}

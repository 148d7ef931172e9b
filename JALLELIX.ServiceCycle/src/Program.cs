/*
 * Runs one service cycle and returns its exit code. It loads the configuration from file, builds
 * the connector service for the configured connector version and sets its export date range. It
 * then imports orders (only when automatic import is on and the connector offers an order-import
 * service), imports ASKs, and exports (only when automatic report export is on). Any exception is
 * logged and gives 1; success gives 0.
 */
using System;
using JALLELIX.Common;
using JALLELIX.Common.Helpers;
using JALLELIX.Connector;

namespace JALLELIX.ServiceCycle
{
    /// <summary>
    /// Jeden cykl usługi: import zamówień, import zapytań ASK i eksport plików; harmonogram
    /// systemu uruchamia go ponownie.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                JallelixConf configuration = JallelixConf.LoadFromFile();
                JallelixConnectorService service = new JallelixConnectorService(configuration.ConnectorVersion);
                // The export range is set before any step runs, so Export uses it later in the
                // same cycle.
                ExportRange range = ExportRangeHelper.GetExportDateRange();
                service.ExportSettings.DateFrom = range.Begin;
                service.ExportSettings.DateTo = range.End;
                if (configuration.IsAutomatOrdersImport && service.Connector.Features.ImportFeatures.IsImportOrderService)
                    service.ImportOrders();
                // ASKs are imported on every cycle; no configuration flag guards this step.
                service.ImportASKs();
                if (configuration.IsAutomatReportsExport)
                    service.Export();
                return 0;
            }
            catch (Exception ex)
            {
                JallelixLogger.Error("Błąd cyklu usługi JALLELIX", ex);
                return 1;
            }
        }
    }
}

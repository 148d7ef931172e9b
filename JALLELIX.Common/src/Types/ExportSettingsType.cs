/*
 * Holds an ASK identifier together with the from and to dates of one export.
 */
namespace JALLELIX.Common.Types
{
    using System;

    public class ExportSettingsType
    {
        public string IdAsk { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
    }
}

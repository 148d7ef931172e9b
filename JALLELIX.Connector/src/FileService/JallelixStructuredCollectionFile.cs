/*
 * Writes the connector's collected records into one structured payload file, in JSON or XML
 * according to the configured payload format. The root name comes from the file kind, and a single
 * record is written as a plain object instead of a one-item collection. The extension and the
 * serializer both read the same configured format, so a file's name and its content stay in step.
 */
using System.IO;
using System.Reflection;
using JALLELIX.Common;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types;

namespace JALLELIX.Connector.FileService
{
    public class JallelixStructuredCollectionFile : JallelixFile
    {
        public JallelixStructuredCollectionFile(string connectorVersion, Assembly connectorAssembly, string fileKind)
            : base(connectorVersion, connectorAssembly, fileKind)
        {
        }

        protected override string FileExtension
        {
            // The extension is derived from the same setting that WriteData passes to the
            // serializer, so changing the format changes both together.
            get { return JallelixConf.Configuration.PayloadFormat == StructuredPayloadFormat.Json ? ".json" : ".xml"; }
        }

        protected override void WriteData(StreamWriter fileWriter)
        {
            // A null list, an empty list or any count above one goes to WriteCollection. For
            // example, one record gives a bare object, while zero or three records give a
            // collection.
            if (data != null && data.Count == 1)
            {
                StructuredPayloadSerializer.WriteObject(fileWriter, GetRootName(), data[0], JallelixConf.Configuration.PayloadFormat);
            }
            else
            {
                StructuredPayloadSerializer.WriteCollection(fileWriter, GetRootName(), data, JallelixConf.Configuration.PayloadFormat);
            }
        }

        protected override void ReadData(StreamReader fileReader)
        {
        }

        private string GetRootName()
        {
            // Only four codes map to English plural names. Any other kind falls back to its own
            // code in lower case, so "INV" becomes "inv".
            switch (FileKind)
            {
                case "CUS": return "customers";
                case "PRO": return "products";
                case "SAL": return "sales";
                case "STO": return "stock";
                default: return FileKind.ToLowerInvariant();
            }
        }
    }
}

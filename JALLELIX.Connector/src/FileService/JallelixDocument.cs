/*
 * Writes document files in which each data element adds a header block and an item block, and one
 * sum block can follow at the end. The header, item and sum structure types are looked up by name
 * in the connector assembly, using the file kind plus _NAG, _POZ or _SUM, and each is cached once
 * found. Their layouts give the column header lines. The values come from the Header, Items and
 * Sum fields of each element, read by reflection through FileType. ReadData does nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JALLELIX.Common.Serialization;
using System.Reflection;
using System.Collections;
using JALLELIX.Common;
using static JALLELIX.Common.JallelixConf;

namespace JALLELIX.Connector.FileService
{
    /// <summary>
    /// Used for RPS and SAL: a header and items block per element, with an optional single footer
    /// at the end.
    /// </summary>
    public class JallelixDocument : JallelixFile
    {
        private Type _docHeaderType;
        private Type _docSumType;
        private Type _docItemType;

        public Type DocHeaderType
        {
            get
            {
                if (_docHeaderType == null)
                {
                    // For fileKind RPS this builds JALLELIX.Connectors.{version}.FileStruct.RPS_NAG; a
                    // missing type stays null and is retried on each access.
                    string typeName = string.Format(JallelixConnectorSettings.ConnectorFileStructTypeFormat, _connectorVersion, _fileKind + "_NAG");
                    _docHeaderType = _connectorAssembly.GetType(typeName);
                }
                return _docHeaderType;
            }
        }

        public Type DocSumType
        {
            get
            {
                if (_docSumType == null)
                {
                    string typeName = string.Format(JallelixConnectorSettings.ConnectorFileStructTypeFormat, _connectorVersion, _fileKind + "_SUM");
                    _docSumType = _connectorAssembly.GetType(typeName);
                }
                return _docSumType;
            }
        }

        public Type DocItemType
        {
            get
            {
                if (_docItemType == null)
                {
                    // For fileKind SAL this builds
                    // JALLELIX.Connectors.{version}.FileStruct.SAL_POZ.
                    string typeName = string.Format(JallelixConnectorSettings.ConnectorFileStructTypeFormat, _connectorVersion, _fileKind + "_POZ");
                    _docItemType = _connectorAssembly.GetType(typeName);
                }
                return _docItemType;
            }
        }

        public JallelixDocument(string connectorVersion, Assembly connectorAssembly, string fileKind)
            : base(connectorVersion, connectorAssembly, fileKind)
        { }

        protected override void ReadData(System.IO.StreamReader fileReader)
        {
        }

        protected override void WriteData(System.IO.StreamWriter fileWriter)
        {
            foreach (object dataElem in data)
            {
                // nagłówek
                fileWriter.WriteLine(JallelixSerializer.GetHeaderLine(DocHeaderType));
                // FileType must declare a public Header field; otherwise GetField returns null and
                // GetValue throws NullReferenceException.
                fileWriter.WriteLine(JallelixSerializer.GetValuesLine(FileType.GetField("Header").GetValue(dataElem)));
                // pozycje
                fileWriter.WriteLine(JallelixSerializer.GetHeaderLine(DocItemType));
                // The Items value is enumerated without a type check, so it must implement
                // IEnumerable. A null list makes the loop throw.
                foreach (object itemElem in (IEnumerable)(FileType.GetField("Items").GetValue(dataElem)))
                {
                    fileWriter.WriteLine(JallelixSerializer.GetValuesLine(itemElem));

                }
            }
            // stopka
            if (Configuration.DocumentRPSSumLine)
            {
                // The footer is written once after all elements, and only when the configuration
                // flag is set.
                fileWriter.WriteLine(JallelixSerializer.GetSumLine(DocSumType));
                // Only the first element's Sum is written, so the sums of the other elements never
                // reach the file.
                fileWriter.WriteLine(JallelixSerializer.GetValuesLine(FileType.GetField("Sum").GetValue(data[0])));
            }
        }
    }
}

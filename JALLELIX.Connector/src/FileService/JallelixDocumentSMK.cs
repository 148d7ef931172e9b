/*
 * Writes the SMK and RPK document files, whose column layouts are classes looked up by name in the
 * connector plug-in assembly. Each class finds its header, item and sum types on first use, from
 * the version and file kind passed to the constructor, and caches them. WriteData emits the header
 * layout and the header values of the first data element, then one item layout line followed by
 * the items of every data element in list order. The two classes hold identical code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JALLELIX.Common.Serialization;
using System.Reflection;
using System.Collections;

namespace JALLELIX.Connector.FileService
{
    /// <summary>
    /// One header block covers the whole file and all items form one list; no sum block is written,
    /// whereas the generic document writer ends each element with its sums.
    /// </summary>
    public class JallelixDocumentSMK : JallelixFile
    {
        /// <summary>
        /// Cache of the plug-in types; each field stays null until a lookup finds its type.
        /// </summary>
        private Type _docHeaderType;
        private Type _docSumType;
        private Type _docItemType;

        public Type DocHeaderType
        {
            get
            {
                if (_docHeaderType == null)
                {
                    // For fileKind SMK this builds JALLELIX.Connectors.{version}.FileStruct.SMK_NAG;
                    // GetType returns null when the plug-in lacks it, and a null result is looked
                    // up again on the next access.
                    string typeName = string.Format(JallelixConnectorSettings.ConnectorFileStructTypeFormat, _connectorVersion, _fileKind + "_NAG");
                    _docHeaderType = _connectorAssembly.GetType(typeName);
                }
                return _docHeaderType;
            }
        }

        /// <summary>
        /// Same lazy lookup as DocHeaderType, with the _SUM suffix.
        /// </summary>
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

        /// <summary>
        /// Lazy lookup with the _POZ suffix; its layout is the column line written above the items.
        /// </summary>
        public Type DocItemType
        {
            get
            {
                if (_docItemType == null)
                {
                    string typeName = string.Format(JallelixConnectorSettings.ConnectorFileStructTypeFormat, _connectorVersion, _fileKind + "_POZ");
                    _docItemType = _connectorAssembly.GetType(typeName);
                }
                return _docItemType;
            }
        }

        public JallelixDocumentSMK(string connectorVersion, Assembly connectorAssembly, string fileKind)
            : base(connectorVersion, connectorAssembly, fileKind)
        { }

        protected override void ReadData(System.IO.StreamReader fileReader)
        {
        }

        /// <summary>
        /// Needs at least one data element for data[0], and an empty list makes the indexing throw;
        /// WriteDataToFile saves only non-empty lists.
        /// </summary>
        protected override void WriteData(System.IO.StreamWriter fileWriter)
        {
            // nagłówek
            fileWriter.WriteLine(JallelixSerializer.GetHeaderLine(DocHeaderType));
            // Header values come from the first element only, read through the Header field of
            // FileType; the headers of any further elements are not written.
            fileWriter.WriteLine(JallelixSerializer.GetValuesLine(FileType.GetField("Header").GetValue(data[0])));
            // pozycje
            fileWriter.WriteLine(JallelixSerializer.GetHeaderLine(DocItemType));
            // Items of all elements are flattened under the one item layout line: elements with 3
            // and 2 items give 5 value lines in a row, with no marker between them.
            foreach (object dataElem in data)
            {
                // The cast to non-generic IEnumerable lets the Items list be walked without
                // knowing its element type; each item reaches GetValuesLine as object.
                foreach (object itemElem in (IEnumerable)(FileType.GetField("Items").GetValue(dataElem)))
                {
                    fileWriter.WriteLine(JallelixSerializer.GetValuesLine(itemElem));
                }
            }
        }
    }

    /// <summary>
    /// Same output as JallelixDocumentSMK: one header from the first element, then the items of all
    /// elements, and no sum block.
    /// </summary>
    public class JallelixDocumentRPK : JallelixFile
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
                    // For fileKind RPK this builds JALLELIX.Connectors.{version}.FileStruct.RPK_NAG; a
                    // missing type is retried on each access.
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
                    string typeName = string.Format(JallelixConnectorSettings.ConnectorFileStructTypeFormat, _connectorVersion, _fileKind + "_POZ");
                    _docItemType = _connectorAssembly.GetType(typeName);
                }
                return _docItemType;
            }
        }

        public JallelixDocumentRPK(string connectorVersion, Assembly connectorAssembly, string fileKind)
            : base(connectorVersion, connectorAssembly, fileKind)
        { }

        protected override void ReadData(System.IO.StreamReader fileReader)
        {
        }

        protected override void WriteData(System.IO.StreamWriter fileWriter)
        {
            // nagłówek
            fileWriter.WriteLine(JallelixSerializer.GetHeaderLine(DocHeaderType));
            // As in the SMK writer, only the first element's header is written and at least one
            // element is needed.
            fileWriter.WriteLine(JallelixSerializer.GetValuesLine(FileType.GetField("Header").GetValue(data[0])));
            // pozycje
            fileWriter.WriteLine(JallelixSerializer.GetHeaderLine(DocItemType));
            foreach (object dataElem in data)
            {
                foreach (object itemElem in (IEnumerable)(FileType.GetField("Items").GetValue(dataElem)))
                {
                    fileWriter.WriteLine(JallelixSerializer.GetValuesLine(itemElem));
                }
            }
        }
    }
}

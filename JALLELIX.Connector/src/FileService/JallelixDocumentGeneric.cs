using System;
using System.Collections.Generic;
using System.Reflection;
using JALLELIX.Common.Serialization;

namespace JALLELIX.Connector.FileService
{
    /// <summary>
    /// T must have a public parameterless constructor and public fields Header of type H, Items of
    /// type List&lt;I&gt;, and Sum of type S.
    /// </summary>
    public class JallelixDocumentGeneric<T, H, I, S> : JallelixFile
    {
        public JallelixDocumentGeneric(string connectorVersion, Assembly connectorAssembly, string fileKind)
            : base(connectorVersion, connectorAssembly, fileKind)
        { }

        // ********** Reading from file **********
        protected override void ReadData(System.IO.StreamReader fileReader)
        {
            // skip Document header line
            fileReader.ReadLine();
            // get Document header values
            string inputLine = fileReader.ReadLine();
            // The second line holds the header values; an empty file passes null to the
            // deserializer.
            H eHeader = JallelixDeserializer<H>.GetValues(inputLine);
            List<I> eItems = new List<I>();
            while ((inputLine = fileReader.ReadLine()) != null)
            {
                I eItem = JallelixDeserializer<I>.GetValues(inputLine);
                eItems.Add(eItem);
            }
            // create Document
            ConstructorInfo dataItemConstructor = typeof(T).GetConstructor(Type.EmptyTypes);
            T dataItem = (T)dataItemConstructor.Invoke(new object[] { });
            FieldInfo dataField = typeof(T).GetField("Header");
            dataField.SetValue(dataItem, eHeader);
            dataField = typeof(T).GetField("Items");
            dataField.SetValue(dataItem, eItems);
            data.Add(dataItem);
        }

        // ********** Writing to file **********
        protected override void WriteData(System.IO.StreamWriter fileWriter)
        {
            // Each element writes a full header, items and sum block, unlike JallelixDocument, which
            // writes a single footer.
            foreach (object dataElem in data)
            {
                // Document Header
                fileWriter.WriteLine(JallelixSerializer.GetHeaderLine(FileType));
                // get Document header values -> data[0].Header (is H)
                fileWriter.WriteLine(JallelixSerializer.GetValuesLine<H>((H)typeof(T).GetField("Header").GetValue(dataElem)));

                // Document Items header
                fileWriter.WriteLine(JallelixSerializer.GetHeaderLine<I>());
                // dataGenericItem is I
                foreach (I dataGenericItem in (IEnumerable<I>)typeof(T).GetField("Items").GetValue(dataElem))
                {
                    fileWriter.WriteLine(JallelixSerializer.GetValuesLine<I>(dataGenericItem));
                }

                // Document Sum
                fileWriter.WriteLine(JallelixSerializer.GetSumLine(FileType));
                // get Document sum values -> data[0].Sum (is S)
                fileWriter.WriteLine(JallelixSerializer.GetValuesLine<S>((S)typeof(T).GetField("Sum").GetValue(dataElem)));
            }
        }
    }
}

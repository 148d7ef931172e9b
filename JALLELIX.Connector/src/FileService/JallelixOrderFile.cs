/*
 * Reads a file as raw text, adding each line as one string to data in file order for a mapper to
 * parse later; an empty file leaves data empty, and WriteData writes nothing.
 */
using System.IO;
using System.Reflection;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;

namespace JALLELIX.Connector.FileService
{
    public class JallelixOrderFile : JallelixFile
    {
        public JallelixOrderFile(string connectorVersion, Assembly connectorAssembly, string fileKind)
            : base(connectorVersion, connectorAssembly, fileKind)
        { }

        protected override void WriteData(System.IO.StreamWriter fileWriter)
        {
        }

        protected override void ReadData(System.IO.StreamReader fileReader)
        {
            string inputLine;
            while ((inputLine = fileReader.ReadLine()) != null)
            {
                data.Add(inputLine);
            }
        }
    }
}

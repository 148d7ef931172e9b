/*
 * Writes a flat text file with one header line for the file's struct type, then one line of values
 * per object in Data; reading does nothing.
 */
using System.IO;
using System.Reflection;

using JALLELIX.Common.Serialization;

namespace JALLELIX.Connector.FileService
{
	public class JallelixFlatFile : JallelixFile
	{
		public JallelixFlatFile(string connectorVersion, Assembly connectorAssembly, string fileKind)
			: base(connectorVersion, connectorAssembly, fileKind)
		{
		}

		protected override void WriteData(StreamWriter fileWriter)
		{
			fileWriter.WriteLine(JallelixSerializer.GetHeaderLine(this.FileType));
			foreach (object fileObject in this.data)
				fileWriter.WriteLine(JallelixSerializer.GetValuesLine(fileObject));
		}

		/// <summary>
		/// Left empty, so ReadFromFile opens and closes the file without changing Data.
		/// </summary>
		protected override void ReadData(StreamReader fileReader)
		{
		}
	}
}

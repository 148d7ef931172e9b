using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

using JALLELIX.Common.Helpers;
using JALLELIX.Common.Serialization;

namespace JALLELIX.Connector.FileService
{
	public abstract class JallelixFile
	{
		protected string _connectorVersion;
		protected Assembly _connectorAssembly;

		protected string _fileKind;
		private Type _fileType;

		/// <summary>
		/// File object type (object of FileStruct)
		/// </summary>
		public Type FileType
		{
			get
			{
				// Resolved once on first use and cached afterwards.
				if (_fileType == null)
				{
					// The type is looked up by connector version and file kind; GetType returns
					// null when no such type exists in the assembly.
					string fullName = string.Format(JallelixConnectorSettings.ConnectorFileStructTypeFormat, _connectorVersion, _fileKind);
					_fileType = _connectorAssembly.GetType(fullName);
				}
				return _fileType;
			}
		}

		protected string fileName
		{
			get
			{
				string month = DateTime.Now.Month.ToString();
				if (month.Length == 1)
					month = "0" + month; 
			
				string day = DateTime.Now.Day.ToString();
				if (day.Length == 1)
					day = "0" + day;

				// The name holds only month and day, e.g. 3 March gives "_0303.txt", so one run
				// per day per type overwrites the last.
				return FileType.Name + "_" + month + day + FileExtension;
			}
		}

		/// <summary>
		/// Extension of the saved file
		/// </summary>
		protected virtual string FileExtension
		{
			get { return ".txt"; }
		}

		/// <summary>
		/// List of outgoing file objects
		/// </summary>
		protected List<object> data = new List<object>();

		public JallelixFile(string connectorVersion, Assembly connectorAssembly, string fileKind)
		{
			_connectorVersion = connectorVersion;
			_connectorAssembly = connectorAssembly;
			_fileKind = fileKind;
		}

		/// <summary>
		/// List of outgoing file objects
		/// </summary>
		public List<object> Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}
		
		/// <summary>
		/// Save this outgoing file to a file
		/// </summary>
		/// <param name="pathToFolder"></param>
		public void SaveToFile(string pathToFolder)
		{
			// save the file to a temp location...
			StreamWriter writer = null;
			// The temp file is written first, so the export folder never sees a partly written
			// file; only a finished file is moved in.
			string tempFilePath = Path.GetTempFileName();
			try
			{
				writer = File.CreateText(tempFilePath);
				WriteData(writer);
				writer.Close();
			}
			catch (Exception exc)
			{
				JallelixLogger.Error("Error writing data to temp file\r\n", exc);
				if (writer != null)
					writer.Close();
				File.Delete(tempFilePath);
				throw;
			}

			// then move it to the export folder...
			try
			{
				// File.Move fails when the target exists, so an earlier file from the same day is
				// deleted and replaced.
				if (File.Exists(Path.Combine(pathToFolder, this.fileName)))
					File.Delete(Path.Combine(pathToFolder, this.fileName));
				File.Move(tempFilePath, Path.Combine(pathToFolder, this.fileName));
			}
			catch (Exception)
			{
				writer.Close();
				File.Delete(tempFilePath);
				throw;
			}
		}

		/// <summary>
		/// Read this incoming file from a file
		/// </summary>
		/// <param name="pathToFile"></param>
		public void ReadFromFile(string pathToFile)
		{
			StreamReader reader = null;
			try
			{
				reader = new StreamReader(pathToFile);
				ReadData(reader);
				reader.Close();
			}
			catch
			{
				// The reader stays null when opening the file fails, so it is closed only if it
				// was created.
				if (reader != null)
					reader.Close();
				throw;
			}
		}

		protected abstract void ReadData(StreamReader fileReader);

		protected abstract void WriteData(StreamWriter fileWriter);
	}
}

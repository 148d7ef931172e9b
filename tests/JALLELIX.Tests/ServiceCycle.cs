/*
 * Sets up one run of the service start in its own temporary folder. The constructor starts the
 * database through StandIn, creates the import, export and recv folders and builds the conf.xml
 * settings, which Set edits. Run saves the settings, sends NLog messages of Info and above into
 * memory and calls the start's Main with the working folder pointed at this folder. ExportFile and
 * Log read back what the run left, and Dispose removes the folder.
 */
using System;
using System.IO;
using System.Xml.Linq;
using JALLELIX.Common;
using NLog;
using NLog.Targets;

namespace JALLELIX.Tests
{
    /// <summary>
    /// One run of the service start (JALLELIX.ServiceCycle) on the stand-in, with its own conf.xml
    /// and import, export and recv folders in a temporary folder; the log is kept in Log.
    /// </summary>
    public sealed class ServiceCycle : IDisposable
    {
        /// <summary>
        /// Read once when the type is first used, before any run changes the working folder, so Run
        /// can restore it.
        /// </summary>
        private static readonly string BinFolder = JallelixConf.WorkingFolder;
        private readonly string root = Path.Combine(Path.GetTempPath(), "jallelix-cycle-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Only the message text is kept, so tests can search Log for the exact messages the start
        /// writes.
        /// </summary>
        private readonly MemoryTarget log = new MemoryTarget { Layout = "${message}" };

        public XElement Conf { get; }
        public string Import => Path.Combine(root, "import");
        public string Export => Path.Combine(root, "export");
        public string Recv => Path.Combine(root, "recv");
        public string Log => string.Join("\n", log.Logs);

        public ServiceCycle(string connectorVersion)
        {
            // StandIn.Start comes first because it sets the server and database names that the
            // settings below copy.
            StandIn.Start();
            foreach (string folder in new[] { Import, Export, Recv })
                Directory.CreateDirectory(folder);
            Conf = new XElement("Configuration",
                new XElement("ConnectorVersion", connectorVersion),
                new XElement("ServerName", JallelixConf.Configuration.ServerName),
                new XElement("DBName", JallelixConf.Configuration.DBName),
                new XElement("FolderExport", Export + "/"),
                new XElement("FolderRecv", Recv + "/"),
                new XElement("FolderImport", Import + "/"),
                new XElement("IsAutomatOrdersImport", "true"),
                new XElement("IsAutomatReportsExport", "true"),
                new XElement("IsAutomatReportsExportLastMonth", "false"),
                new XElement("ClientExportRangeType", "All"),
                new XElement("CompanyName", "Hurtownia Testowa"),
                new XElement("CompanyNIP", "5260001122"),
                new XElement("StoreSymbol", "MAG"),
                new XElement("MethodIdentProducts", "Equal"),
                new XElement("ProductFieldIdent", "Producent"),
                new XElement("ValueIdentProducts", "Alfa"));
        }

        /// <summary>
        /// Sets one setting of conf.xml.
        /// </summary>
        public ServiceCycle Set(string name, string value)
        {
            XElement element = Conf.Element(name);
            if (element == null)
                Conf.Add(new XElement(name, value));
            else
                element.Value = value;
            // Returning the instance lets calls chain, and a name not yet present is added rather
            // than ignored.
            return this;
        }

        public void AddImportFile(string name, params string[] lines)
        {
            File.WriteAllLines(Path.Combine(Import, name), lines);
        }

        /// <summary>
        /// Writes conf.xml and runs the start once, as the system's scheduler does.
        /// </summary>
        public int Run()
        {
            Conf.Save(Path.Combine(root, "conf.xml"));
            // The NLog configuration is replaced on each run, so messages from then on go to this
            // instance's target.
            LogManager.Setup().LoadConfiguration(c => c.ForLogger().FilterMinLevel(LogLevel.Info).WriteTo(log));
            JallelixConf.WorkingFolder = root;
            try
            {
                return JALLELIX.ServiceCycle.Program.Main(new string[0]);
            }
            finally
            {
                // Restored in finally so that a failing Main does not leave later tests reading
                // this folder's conf.xml.
                JallelixConf.WorkingFolder = BinFolder;
            }
        }

        public string[] ExportFile(string kind)
        {
            // The file name is the kind plus today's month and day, for example CUS_0305.txt on
            // the fifth of March; a missing file gives null rather than an exception.
            string path = Path.Combine(Export, kind + "_" + DateTime.Now.ToString("MMdd") + ".txt");
            return File.Exists(path) ? File.ReadAllLines(path) : null;
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }
    }
}

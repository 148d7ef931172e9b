/*
 * Loads a connector plug-in chosen by version from the working folder and runs exports and file
 * imports through it. The constructor sets a default date window, loads the assembly and creates
 * the connector, one field mapper per export file kind, an order mapper and an ask mapper, all
 * found by type names built from the version. Export and ExportOnDemand let the mappers fill a
 * shared dictionary of records keyed by file kind, then write each kind through the file class
 * that CreateJallelixFile picks. ImportOrders and ImportASKs read each matching file from the
 * import folder, map it, add ids from the database and save it. Each file is then moved to the
 * receive folder or renamed to .ERR, and each saved inquiry also runs an on-demand export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using JALLELIX.Common;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Common.Types.Ask;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Connector.FileService;
using JALLELIX.Orders;
using JALLELIX.Orders.DAL;

namespace JALLELIX.Connector
{
    /// <summary>
    /// Name patterns for the plug-in: {0} is the connector version and {1} a file kind or layout
    /// name, so version V and kind RPS give JALLELIX.Connectors.V.FieldMappers.MapperRPS.
    /// </summary>
    public static class JallelixConnectorSettings
    {
        public const string ConnectorAssemblyNameFormat = "JALLELIX.Connectors.{0}.dll";
        public const string ConnectorNamespaceFormat = "JALLELIX.Connectors.{0}";
        public const string ConnectorMapperTypeFormat = "JALLELIX.Connectors.{0}.FieldMappers.Mapper{1}";
        public const string ConnectorFileStructTypeFormat = "JALLELIX.Connectors.{0}.FileStruct.{1}";
        public const string ConnectorOrderMapperTypeNameFormat = "JALLELIX.Connectors.{0}.FieldMappers.OrderMapper";
        public const string ConnectorAskMapperTypeNameFormat = "JALLELIX.Connectors.{0}.FieldMappers.AskMapper";
        public const string ConnectorOrderMapperMobileTypeNameFormat = "JALLELIX.Connectors.{0}.FieldMappers.OrderMapperMobile";
        /// <summary>
        /// The directory of the assembly holding this class; the plug-in dll is loaded from here,
        /// not from the current directory.
        /// </summary>
        public static string WorkingFolder = Path.GetDirectoryName(typeof(JallelixConnectorSettings).Assembly.Location);
    }

    public class JallelixConnectorService
    {
        private string _connectorVersion;

        /// <summary>
        /// Date window and inquiry id handed to each field mapper before mapping; the constructor
        /// fills the window and ImportASK sets IdAsk.
        /// </summary>
        public ExportSettingsType ExportSettings { get; set; }

        private Assembly _connectorAssembly;
        private string _connectorAssemblyName;
        private string _connectorNamespace;
        private IJallelixConnector _connector;
        public IJallelixConnector Connector { get { return _connector; } }

        private IFieldMapper _fieldMapper;
        /// <summary>
        /// One mapper per file kind, filled once while the connector is created; ExportData throws
        /// KeyNotFoundException for a kind that is not in it.
        /// </summary>
        private Dictionary<string, IFieldMapper> _fieldMappers = new Dictionary<string, IFieldMapper>();
        /// <summary>
        /// Replaced by each read or write, so it holds the file of the last operation only.
        /// </summary>
        private JallelixFile _jallelixFile;
        private IOrderMapper _orderMapper;
        private IAskMapper _askMapper;

        /// <summary>
        /// These services are built by field initializers, which run before the constructor body,
        /// so Configuration must already hold both connection strings when the service is
        /// constructed.
        /// </summary>
        ZamowienieServiceBase ordersService = new ZamowienieServiceFabryka(Configuration.ConnectionString).Create();
        AskServiceBase askService = new AskServiceFabryka(Configuration.ConnectionString).Create();
        ZamowienieServiceBaseMobile ordersServiceMobile = new ZamowienieServiceFabrykaMobile(Configuration.ConnectionStringMobile).Create();
        /// <summary>
        /// Records by file kind for the running export; a new dictionary is made at the start of
        /// each export, so data of an earlier run is not written again.
        /// </summary>
        Dictionary<string, List<object>> _exportedData;

        /// <summary>
        /// Default window: DateTo is yesterday at midnight and DateFrom fifteen days before it, so
        /// a run on day 20 of a month covers day 4 to day 19. Any failure in CreateConnector
        /// propagates, so the constructor does not return a half-built service.
        /// </summary>
        public JallelixConnectorService(string connectorVersion)
        {
            _connectorVersion = connectorVersion;
            ExportSettings = new ExportSettingsType();
            var dateto = DateTime.Now.Date.AddDays(-1);
            var datefrom = dateto.AddDays(-15);
            ExportSettings.DateFrom = datefrom;
            ExportSettings.DateTo = dateto;
            CreateConnector();
        }

        private void CreateConnector()
        {
            try
            {
                _connectorNamespace = string.Format(JallelixConnectorSettings.ConnectorNamespaceFormat, _connectorVersion);
                _connectorAssemblyName = string.Format(JallelixConnectorSettings.ConnectorAssemblyNameFormat, _connectorVersion);
                // LoadFrom takes the full path; a missing dll throws here, and the catch logs it
                // with the version and rethrows.
                _connectorAssembly = Assembly.LoadFrom(Path.Combine(JallelixConnectorSettings.WorkingFolder, _connectorAssemblyName));
                // The plug-in must hold a class named JallelixConnector with a parameterless
                // constructor in its root namespace; Assembly.CreateInstance returns null when the
                // type is absent, and the next step then fails on the null connector.
                _connector = (IJallelixConnector)_connectorAssembly.CreateInstance(_connectorNamespace + ".JallelixConnector");
                CreateFieldMappers();
                CreateOrderMapper();
                CreateAskMapper();
            }
            catch (Exception ex)
            {
                JallelixLogger.Error("Error creating JALLELIX Connector " + _connectorVersion, ex);
                throw;
            }
        }

        private void CreateFieldMappers()
        {
            // A file kind listed twice makes Add throw and aborts connector creation; the on-demand
            // kinds get their mappers too.
            List<string> fileKinds = new List<string>(_connector.Features.ExportFeatures.ExportFileKinds);
            fileKinds.AddRange(_connector.Features.ExportFeatures.ExportOnDemandFileKinds ?? new List<string>());
            foreach (string fileKind in fileKinds)
            {
                string typeName = string.Format(JallelixConnectorSettings.ConnectorMapperTypeFormat, _connectorVersion, fileKind);
                // A file kind whose mapper class is absent from the plug-in gets a null entry;
                // ExportData then throws on it before its try block, so the exception leaves
                // Export.
                IFieldMapper mapper = (IFieldMapper)_connectorAssembly.CreateInstance(typeName);
                _fieldMappers.Add(fileKind, mapper);
            }
        }

        private void CreateOrderMapper()
        {
            string typeName = string.Format(JallelixConnectorSettings.ConnectorOrderMapperTypeNameFormat, _connectorVersion);
            // Null when the plug-in has no OrderMapper; ImportOrder then throws on mapping, and
            // ImportOrders marks the file as failed.
            _orderMapper = (IOrderMapper)_connectorAssembly.CreateInstance(typeName);
        }

        private void CreateAskMapper()
        {
            string typeName = string.Format(JallelixConnectorSettings.ConnectorAskMapperTypeNameFormat, _connectorVersion);
            _askMapper = (IAskMapper)_connectorAssembly.CreateInstance(typeName);
        }

        public void Export()
        {
            // The dictionary is shared by reference with every mapper, which add their own file
            // kinds to it (later kinds read earlier ones); only kinds that end up with a key are
            // written, and with the wizard's list only the kinds it names.
            _exportedData = new Dictionary<string, List<object>>();
            foreach (string fileKind in _connector.Features.ExportFeatures.ExportFileKinds)
                ExportData(fileKind);

            JallelixLogger.Trace("Exported file count: " + _exportedData.Count.ToString());
            foreach (string fileKind in _exportedData.Keys)
                if (!Configuration.UseConfigurationWizardFileKinds || Configuration.ConfigurationWizardFileKinds.Contains(fileKind))
                    WriteDataToFile(fileKind);
        } // Export

        /// <summary>
        /// Gives the start of the latest inquiry's period. It reads data_od from the newest
        /// JALLELIX_ASK_Header row whose Producent equals "{ConnectorVersion}
        /// {DefaultManufacturer}", the same text ImportASK stores, with single quotes doubled
        /// inside the SQL literal. Any failure of the query or the parse yields a fixed fallback
        /// instead of an exception.
        /// </summary>
        private DateTime DataExOd()
        {
            var manu = JALLELIX.Common.JallelixConf.Configuration.ConnectorVersion.ToString()
                + " " + JALLELIX.Common.JallelixConf.Configuration.DefaultManufacturer.ToString();
            var query = string.Format(@"select TOP 1 CAST(data_od AS datetime) from JALLELIX_ASK_Header where Producent = '{0}' order by RecordCreateDate desc ", manu.Replace("'", "''"));
            var dataOd = System.DateTime.Parse("2010-01-01T00:00:01-0:01");
            try
            {
                // The scalar is turned into text and parsed again under the current culture
                // settings.
                dataOd = System.DateTime.Parse(JALLELIX.Common.Helpers.SqlHelper.Instance.GetScalar(query).ToString());
            }
            catch (Exception)
            {
                dataOd = System.DateTime.Parse("2010-01-01T00:00:01-0:01");
            }

            return dataOd;
        }

        /// <summary>
        /// Same query and fallback as DataExOd, reading data_do for the end of the period.
        /// </summary>
        private DateTime DataExDo()
        {
            var manu = JALLELIX.Common.JallelixConf.Configuration.ConnectorVersion.ToString()
                + " " + JALLELIX.Common.JallelixConf.Configuration.DefaultManufacturer.ToString();
            var query = string.Format(@"select TOP 1 CAST(data_do AS datetime) from JALLELIX_ASK_Header where Producent = '{0}' order by RecordCreateDate desc ", manu.Replace("'", "''"));
            var dataDo = System.DateTime.Parse("2010-01-01T00:00:01-0:01");
            try
            {
                dataDo = System.DateTime.Parse(JALLELIX.Common.Helpers.SqlHelper.Instance.GetScalar(query).ToString());
            }
            catch (Exception)
            {
                dataDo = System.DateTime.Parse("2010-01-01T00:00:01-0:01");
            }

            return dataDo;
        }

        public void ExportOnDemand()
        {
            _exportedData = new Dictionary<string, List<object>>();
            // Same flow as Export but over the on-demand kinds and the latest inquiry's period;
            // ImportASK runs this after each saved inquiry. The export's own settings are kept.
            ExportSettingsType exportSettings = ExportSettings;
            // IdAsk is carried over so the mappers see the inquiry that ImportASK just saved.
            ExportSettings = new ExportSettingsType { IdAsk = exportSettings.IdAsk, DateFrom = DataExOd(), DateTo = DataExDo() };
            foreach (string fileKind in _connector.Features.ExportFeatures.ExportOnDemandFileKinds)
                ExportData(fileKind);
            ExportSettings = exportSettings;

            JallelixLogger.Trace("Exported file count: " + _exportedData.Count.ToString());
            // Unlike Export, the configuration wizard's file kind list is not applied here; every
            // kind with a key is written.
            foreach (string fileKind in _exportedData.Keys)
                WriteDataToFile(fileKind);
        }

        public void ImportOrders()
        {
            // Matches Configuration.OrderFileMask in FolderImport only, without subfolders; the
            // list is taken once, so files arriving during the loop wait for the next call.
            string[] ordersFiles = Directory.GetFiles(Configuration.FolderImport, Configuration.OrderFileMask);
            foreach (string file in ordersFiles)
            {
                bool imported;
                // An error of one file (its layout, an unknown warehouse symbol, the database)
                // refuses that file only; the next files are still imported.
                ordersService.ValidationMessages.Clear();
                try
                {
                    imported = ImportOrder(file);
                }
                catch (Exception ex)
                {
                    ordersService.ValidationMessages.Add(new ValidationError(ex.Message));
                    imported = false;
                }
                // Success moves the file to FolderRecv and failure renames it to .ERR. Both
                // helpers log and swallow their IO errors, so a file that cannot be moved stays in
                // place and is found again by the next run if it still matches the mask.
                if (imported)
                {
                    JallelixLogger.Info("Poprawnie dodano zamówienie do bazy z pliku " + file);
                    MoveOrderFileToRecv(file);
                }
                else
                {
                    string message = "Nie udało się dodać zamówienia do bazy z pliku " + file;
                    // The log entry gets one line per validation message, in the order they were
                    // added.
                    foreach (ValidationError err in ordersService.ValidationMessages)
                    {
                        message += string.Format("\r\n - {0}", err.ErrorMessage);
                    }
                    JallelixLogger.Info(message);
                    ChangeFileNameToERR(file);
                }
            }
        }

        /// <summary>
        /// Reads the file as raw lines, lets the plug-in's order mapper build the order, then
        /// completes it from configuration and the database and saves it. The first lookup failure
        /// adds a validation message and returns false. Errors from reading, mapping or saving
        /// propagate to ImportOrders, which records them the same way.
        /// </summary>
        private bool ImportOrder(string pathToFile)
        {
            long idFirmy;
            long idMagazynu = 0;
            JallelixLogger.Trace("ZAM - start read file: " + pathToFile);
            _jallelixFile = CreateJallelixFile("ZAM");
            _jallelixFile.ReadFromFile(pathToFile);
            ZamowienieType zamowienie = _orderMapper.MapOrderFields(_jallelixFile.Data);

            DataContext db = new DataContext(Configuration.ConnectionString);
            try
            {
                // The company lookup gets one retry after a 3 second pause; if the second attempt
                // also fails, the order is refused.
                idFirmy = db.PodajIdFirmy(Configuration.CompanyName);
            }
            catch (Exception ex1)
            {
                JallelixLogger.Info("Nie udało się znaleźć firmy '" + Configuration.CompanyName + "' – pierwsza próba nieudana. Ponawiam za 3s. Szczegóły: " + ex1.Message);
                System.Threading.Thread.Sleep(3000);
                try
                {
                    idFirmy = db.PodajIdFirmy(Configuration.CompanyName);
                }
                catch (Exception ex2)
                {
                    string message = string.Format("Nie znaleziono firmy o nazwie {0}. Wpisz poprawną nazwę firmy w konfiguracji.", Configuration.CompanyName);
                    JallelixLogger.Info("Błąd krytyczny – nie znaleziono firmy '" + Configuration.CompanyName + "' również w drugiej próbie. " + ex2.Message);
                    ordersService.ValidationMessages.Add(new ValidationError(message));
                    return false;
                }
            }
            // The warehouse from configuration is looked up only when the mapped order carries no
            // warehouse id (0); an id set by the mapper is kept, and the configured store symbol
            // then does not matter.
            if (zamowienie.Naglowek.IdMagazynu == 0)
            {
                try
                {
                    idMagazynu = db.PodajIdMagazynu(Configuration.StoreSymbol, idFirmy);
                }
                catch (Exception)
                {
                    string message = string.Format("Nie znaleziono magazynu o symbolu {0}. Wpisz poprawny symbol magazynu w konfiguracji.", Configuration.StoreSymbol);
                    ordersService.ValidationMessages.Add(new ValidationError(message));
                    return false;
                }
            }
            zamowienie.Naglowek.IdFirmy = idFirmy;
            if (zamowienie.Naglowek.IdMagazynu == 0)
                zamowienie.Naglowek.IdMagazynu = idMagazynu;
            zamowienie.Naglowek.NumFormat = Configuration.OrderNumberMask;
            zamowienie.Naglowek.TrybRejestracji = Configuration.RegisterInBuffer ? TrybRejestracjiType.Bufor : TrybRejestracjiType.RejestrGlowny;
            zamowienie.Naglowek.AutoRezerwacja = Configuration.AutoReservation;

            // Each item gets its VAT code and unit from the database by id. The first item whose
            // article or unit is not found refuses the whole order and nothing is saved, though
            // earlier items are already changed in memory.
            foreach (JALLELIX.Common.Types.Orders.PozycjaType poz in zamowienie.Pozycje)
            {
                // uzupełnienie vatu
                try
                {
                    poz.KodVat = db.PodajKodVatDlaArtykulu(poz.IdArtykulu);
                }
                catch (Exception)
                {
                    string message = string.Format("Nie znaleziono artykułu {0} id: {1}.", poz.NazwaArtykulu, poz.IdArtykulu);
                    ordersService.ValidationMessages.Add(new ValidationError(message));
                    return false;
                }
                // pobranie kodu jednostki
                try
                {
                    poz.Jednostka = db.PodajJednostkePoId(poz.IdJednostki);
                }
                catch (Exception)
                {
                    string message = string.Format("Nie znaleziono jednostki o id {0} dla artykułu o id {1}.", poz.IdJednostki, poz.IdArtykulu);
                    ordersService.ValidationMessages.Add(new ValidationError(message));
                    return false;
                }
            }
            // Only when DodajZamowienie returns true is the file moved to the receive folder.
            if (!ordersService.DodajZamowienie(zamowienie))
                return false;

            return true;
        }

        /// <summary>
        /// Used for order and inquiry files alike; a file of the same name in FolderRecv is deleted
        /// first because File.Move does not overwrite. Errors are logged, not thrown.
        /// </summary>
        private void MoveOrderFileToRecv(string pathToFile)
        {
            try
            {
                string fileName = Path.GetFileName(pathToFile);
                string pathToRecv = Path.Combine(Configuration.FolderRecv, fileName);
                if (File.Exists(pathToRecv))
                {
                    File.Delete(pathToRecv);
                }
                File.Move(pathToFile, pathToRecv);
            }
            catch (Exception ex)
            {
                JallelixLogger.Error("Nie udało się przenieść pliku zamówienia do folderu RECV", ex);
            }
        }

        /// <summary>
        /// Swaps the extension for .ERR in the import folder, so ASK1.TXT becomes ASK1.ERR and an
        /// older ASK1.ERR is replaced; the ASK*.TXT mask does not pick an .ERR file up again.
        /// </summary>
        private void ChangeFileNameToERR(string pathToOrder)
        {
            try
            {
                string onlyFileName = Path.GetFileNameWithoutExtension(pathToOrder);
                string pathToErr = Path.Combine(Configuration.FolderImport, onlyFileName + ".ERR");
                if (File.Exists(pathToErr))
                {
                    File.Delete(pathToErr);
                }
                File.Move(pathToOrder, pathToErr);
            }
            catch (Exception ex)
            {
                JallelixLogger.Error("Nie udało się zmienić rozszerzenia pliku na ERR", ex);
            }

        }

        /// <summary>
        /// An empty list for the kind writes no file, only a trace entry.
        /// </summary>
        private void WriteDataToFile(string fileKind)
        {
            JallelixLogger.Trace(fileKind + " - start write data to file ");
            _jallelixFile = CreateJallelixFile(fileKind);
            JallelixLogger.Trace(fileKind + " - JallelixFile: " + _jallelixFile.ToString());
            _jallelixFile.Data = _exportedData[fileKind];
            if (_jallelixFile.Data.Count > 0)
            {
                string countString = string.Format("{0} - data count: {1}", fileKind, _jallelixFile.Data.Count);
                JallelixLogger.Trace(countString);
                _jallelixFile.SaveToFile(Configuration.FolderExport);
            }
            else
                JallelixLogger.Trace(fileKind + " - empty data");
            JallelixLogger.Trace(fileKind + " - end write data to file ");
        }

        /// <summary>
        /// A mapper exception is logged and swallowed, so one failing kind does not stop the
        /// others; anything the mapper put into the dictionary before failing stays there and is
        /// written. Errors before the try, such as a kind without a mapper, are not caught.
        /// </summary>
        private void ExportData(string fileKind)
        {
            JallelixLogger.Trace(fileKind + " - start export data to file ");
            _fieldMapper = _fieldMappers[fileKind];
            JallelixLogger.Trace(fileKind + " - FielMapper: " + _fieldMapper.ToString());
            _fieldMapper.ExportSettings = this.ExportSettings;
            try
            {
                // Passed by ref, so a mapper may also replace the dictionary, and _exportedData
                // then holds the new one.
                _fieldMapper.MapJallelixFields(ref _exportedData);
            }
            catch (Exception ex)
            {
                JallelixLogger.Error(fileKind + " - error mapping fields", ex);
            }
            JallelixLogger.Trace(fileKind + " - end export data to file ");
        }

        /// <summary>
        /// Picks the reader and writer class by file kind: RPS and SAL use JallelixDocument, RPK
        /// and SMK their own writers, ZAM and ASK the raw-line reader, and any other kind
        /// JallelixFlatFile. The match is case-sensitive, so "zam" gets the flat file class.
        /// </summary>
        private JallelixFile CreateJallelixFile(string fileKind)
        {
            JallelixFile jallelixFile = null;
            switch (fileKind)
            {
                case "RPS":
                    {
                        jallelixFile = new JallelixDocument(_connectorVersion, _connectorAssembly, fileKind);
                    }; break;
                case "SAL":
                    {
                        jallelixFile = new JallelixDocument(_connectorVersion, _connectorAssembly, fileKind);
                    }; break;
                case "RPK":
                    {
                        jallelixFile = new JallelixDocumentRPK(_connectorVersion, _connectorAssembly, fileKind);
                    }; break;
                case "SMK":
                    {
                        jallelixFile = new JallelixDocumentSMK(_connectorVersion, _connectorAssembly, fileKind);
                    }; break;
                case "ZAM":
                    {
                        jallelixFile = new JallelixOrderFile(_connectorVersion, _connectorAssembly, fileKind);
                    }; break;
                case "ASK":
                    {
                        jallelixFile = new JallelixOrderFile(_connectorVersion, _connectorAssembly, fileKind);
                    }; break;
                default:
                    {
                        jallelixFile = new JallelixFlatFile(_connectorVersion, _connectorAssembly, fileKind);
                    }; break;
            }
            return jallelixFile;
        }

        public void ImportASKs()
        {
            // The inquiry mask is fixed here, not read from configuration; each file is handled on
            // its own as in ImportOrders.
            string[] askFiles = Directory.GetFiles(Configuration.FolderImport, "ASK*.TXT");
            foreach (string file in askFiles)
            {
                bool imported;
                askService.ValidationMessages.Clear();
                try
                {
                    imported = ImportASK(file);
                }
                catch (Exception ex)
                {
                    askService.ValidationMessages.Add(new ValidationError(ex.Message));
                    imported = false;
                }
                if (imported)
                {
                    JallelixLogger.Info("Zapytanie ASK poprawnie dodano do bazy, z pliku " + file);
                    MoveOrderFileToRecv(file);
                }
                else
                {
                    string message = "Nie udało się dodać zapytania ASK do bazy z pliku " + file;
                    foreach (ValidationError err in askService.ValidationMessages)
                    {
                        message += string.Format("\r\n - {0}", err.ErrorMessage);
                    }
                    JallelixLogger.Info(message);
                    ChangeFileNameToERR(file);
                }
            }
        }

        /// <summary>
        /// Reads the inquiry as raw lines and maps it through the plug-in's ask mapper. It then
        /// checks that both the company and the warehouse exist, stamps the company id and producer
        /// text, and saves it. A successful save runs ExportOnDemand for that inquiry before
        /// returning true.
        /// </summary>
        private bool ImportASK(string pathToFile)
        {
            JallelixLogger.Trace("ASK - start read file: " + pathToFile);
            _jallelixFile = CreateJallelixFile("ASK");
            _jallelixFile.ReadFromFile(pathToFile);
            long idFirmy;
            long idMagazynu;
            AskType ask = _askMapper.MapAskFields(_jallelixFile.Data);
            DataContext db = new DataContext(Configuration.ConnectionString);
            try
            {
                idFirmy = db.PodajIdFirmy(Configuration.CompanyName);
            }
            catch (Exception)
            {
                string message = string.Format("Nie znaleziono firmy o nazwie {0}. Wpisz poprawną nazwę firmy w konfiguracji.", Configuration.CompanyName);
                askService.ValidationMessages.Add(new ValidationError(message));
                return false;
            }
            try
            {
                idMagazynu = db.PodajIdMagazynu(Configuration.StoreSymbol, idFirmy);
            }
            catch (Exception)
            {
                string message = string.Format("Nie znaleziono magazynu o symbolu {0}. Wpisz poprawny symbol magazynu w konfiguracji.", Configuration.StoreSymbol);
                askService.ValidationMessages.Add(new ValidationError(message));
                return false;
            }
            ask.Naglowek.IdFirmy = idFirmy;
            // This text must match the Producent filter in DataExOd and DataExDo, which read back
            // the period of the newest inquiry.
            ask.Naglowek.Producent = Configuration.ConnectorVersion + " " + Configuration.DefaultManufacturer;
            // Set on the shared settings so ExportOnDemand copies it; it also stays set for later
            // Export runs.
            ExportSettings.IdAsk = ask.Naglowek.IdAsk;
            if (!askService.DodajAsk(ask))
                return false;
            else
            {
                ExportOnDemand();
            }
            return true;
        }
    }
}

/*
 * Holds the program's settings as one shared instance that XmlSerializer reads from and writes to
 * conf.xml in the assembly's folder. The static constructor sets WorkingFolder and puts a default
 * instance in place. LoadFromFile then swaps in the deserialized instance, and SaveToFile writes
 * an instance back over the file. Configuration returns whichever instance is current at the
 * moment it is read. The two connection strings are built on each read from ServerName and the
 * database name fields.
 */
namespace JALLELIX.Common
{
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Settings root stored as conf.xml next to the assembly; public fields become XML elements and
    /// their initializers are the defaults for elements absent from the file.
    /// </summary>
    [XmlRoot("Configuration")]
    public class JallelixConf
    {
        /// <summary>
        /// XmlSerializer writes enum members by name, not by their numbers, so renaming a member
        /// stops existing conf.xml files from loading.
        /// </summary>
        public enum ClientExportRangeTypes
        {
            // Written by the setup wizard (Start: SelectedDate, other modes: CurrentDate); the
            // plug-ins' client exports take the OnlyInReport branch for them.
            CurrentDate = 5,
            SelectedDate = 4,
            All = 3,
            ByAttribute = 2,
            OnlyInReport = 1
        }

        public enum MethodsIdentField
        {
            Equal,
            Like,
            Separated
        }

        /// <summary>
        /// Both LoadFromFile and SaveToFile combine this name with WorkingFolder.
        /// </summary>
        private const string CONF_FILE_NAME = @"conf.xml";
        /// <summary>
        /// {0} receives ServerName and {1} a database name, while the credential part of the string
        /// stays fixed.
        /// </summary>
        private const string CONN_STRING_MASK = @"Server={0};Database={1};User Id=waproking;Password=<password>;";
        /// <summary>
        /// Shared instance; holds defaults from the static constructor until LoadFromFile replaces
        /// it.
        /// </summary>
        private static JallelixConf _configuration;
        /// <summary>
        /// Set only by the static constructor; assigning it elsewhere changes the folder that both
        /// load and save use.
        /// </summary>
        [XmlIgnore]
        public static string WorkingFolder;
        /// <summary>
        /// Fields without an initializer keep the CLR default (null, 0, false or DateTime.MinValue)
        /// when the file has no matching element.
        /// </summary>
        public string ConnectorVersion;
        public int ServerTimeout;
        public bool CanExportCompetitionProducts = false;
        public string ServerName = "localhost";
        public string DBName = "WAPRO";
        public string DBNameMobile = "WAPROMOBILE";
        public string ServiceName = "WAPRO Jallelix Service";
        public string UpdaterServiceName = "WAPRO Jallelix Updater";
        public string FolderExport = "C:\\JALLELIX\\export\\";
        public string FolderRecv = "C:\\JALLELIX\\recv\\";
        public string FolderImport = "C:\\JALLELIX\\import\\";
        public string AutomatExportRange = "bieżący dzień";
        public decimal AutomatImportInterval = 10M;
        public decimal AutomatUpdateInterval = 30M;
        public bool AutoReservation = true;
        public ClientExportRangeTypes ClientExportRangeType = ClientExportRangeTypes.OnlyInReport;
        public string ClientFieldIdent = "Wyroznik";
        public string CompetitionProductsFieldIdent;
        public string DefaultManufacturer = "Nieokreślony";
        public string deimiter = "|";
        public bool DisplayAboutButton = true;
        public bool DisplayServiceSetupButton = true;
        public string DistributorCode;
        public string Email;
        public List<DayOfWeek> ExportDays = new List<DayOfWeek>();
        public string Fax;
        public bool IsAutomatReportsExport;
        public bool IsAutomatReportsExportLastMonth = true;
        /// <summary>
        /// Stays DateTime.MinValue until a value is stored and saved.
        /// </summary>
        public DateTime LastExportDate;
        public DateTime LastImportDate;
        public Guid LastUpdateManifest;
        /// <summary>
        /// Static fields are not serialized, so this logger never appears in conf.xml.
        /// </summary>
        private static Logger logger;
        public MethodsIdentField MethodIdentClient;
        public MethodsIdentField MethodIdentProducts;
        public MethodsIdentField MethodIdentCompetitions;
        public int OneDayOfMonth = 7;
        public int TwoDayOfMonth = 24;
        public bool IsAutomatOrdersImport = true;
        public string JM_PROD_NAME = "JM_PROD";
        public long UserId = 3000001L;
        public string PriceRange = "Ceny sprzedaży i zakupu (domyślny)";
        public string PriceRange2 = "Ceny zakupu";
        public string WayOfServiceCompetitionProducts;
        public string PrefixForCompetitionProducts;
        public string ProductFieldIdent;
        public bool RegisterInBuffer;
        public int ReportExportHour;
        public int ReportExportMinute;
        public int ReportExportNumDays;
        public string CompanyName;
        public string CompanyNIP;
        public string StoreName;
        public string StoreNo;
        public string StorePlace;
        public string StorePostCode;
        public string StoreShortName;
        public string StoreStreet;
        public string StoreSymbol;
        public string StoreSymbolAlternative;
        public string Tel;
        public string ValueIdentClients;
        public string ValueIdentProducts;
        public bool AllStoreExport;
        public bool AllProducentsExport;
        public bool AllStoreResaleReport = false;
        public bool StoreIsAShop;
        public bool SeparatedByComma = false;
        public string ExceptionManufacturer = "";
        public string OrderFileMask = "*.z*";
        public string OrderNumberMask = "JALLELIX #####/$$";
        public string FieldToOrderNumber = "Numer zamówienia klienta";
        public bool AnonimizedCustomer = false;
        public int LastSell = 0;
        public bool AllowRunningMultiple = false;
        public bool DocumentRPSSumLine = false;
        public bool UseUnifiedWarehouseSelection = false;
        public List<string> SelectedStoreSymbols = new List<string>();
        /// <summary>
        /// Defaults to Selected when the file does not set it.
        /// </summary>
        public Types.WarehouseSelectionScope WarehouseScope = Types.WarehouseSelectionScope.Selected;
        public bool ConfigurationWizardEnabled = true;
        public int ConfigurationWizardVariantCount = 2;
        public bool ConfigurationWizardCompleted = false;
        public int ConfigurationWizardMode = 0;
        public bool SuppressStoreSymbolAlternativeOrderWarning = false;
        public string StoreSymbolAlternativeOrderWarningValue = "";
        public bool UseConfigurationWizardFileKinds = false;
        public List<string> ConfigurationWizardFileKinds = new List<string>();

        /// <summary>
        /// Private, so outside code cannot create instances; only the static constructor and
        /// deserialization produce them.
        /// </summary>
        private JallelixConf()
        {
        }

        /// <summary>
        /// Runs before the first use of any static member, so Configuration returns the defaults
        /// until LoadFromFile succeeds.
        /// </summary>
        static JallelixConf()
        {
            // Config file is resolved against the assembly's folder, not the process working
            // directory.
            WorkingFolder = Path.GetDirectoryName(typeof(JallelixConf).Assembly.Location);
            logger = NLog.LogManager.GetCurrentClassLogger();
            _configuration = new JallelixConf();
        }

        /// <summary>
        /// Stores the loaded instance in the shared field and also returns it.
        /// </summary>
        public static JallelixConf LoadFromFile()
        {
            try
            {
                XmlSerializer serializerObj = new XmlSerializer(typeof(JallelixConf));
                using (XmlTextReader reader = new XmlTextReader(Path.Combine(WorkingFolder, CONF_FILE_NAME)))
                {
                    // A DOCTYPE in the file makes reading throw, and the general catch below logs
                    // that error and rethrows it.
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    // Replaces the shared instance wholesale, so references taken from Configuration
                    // before this call keep the old settings.
                    _configuration = (JallelixConf)serializerObj.Deserialize(reader);
                }
            }
            catch (FileNotFoundException ex)
            {
                logger.Error(ex.Message);
                // The message is meant for the user, and the new exception carries only the bare
                // file name rather than the full path.
                throw new FileNotFoundException("Brak pliku konfiguracyjnego. Proszę ponownie skonfigurować moduł", CONF_FILE_NAME);
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                // Any other failure is logged and rethrown unchanged; _configuration keeps its
                // previous instance because the assignment never ran.
                throw;
            }
            return _configuration;
        }

        /// <summary>
        /// An instance method, so it writes whichever instance it is called on, not necessarily the
        /// shared one.
        /// </summary>
        public void SaveToFile()
        {
            try
            {
                XmlSerializer serializerObj = new XmlSerializer(typeof(JallelixConf));
                // Overwrites the whole file in UTF-8; every serializable field is written,
                // including ones left at defaults.
                XmlTextWriter writer = new XmlTextWriter(Path.Combine(WorkingFolder, CONF_FILE_NAME), Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                serializerObj.Serialize(writer, this);
                writer.Close();
            }
            catch (Exception ex)
            {
                // Serializer failures wrap the real cause, so the inner message is logged when
                // present.
                logger.Error((ex.InnerException ?? ex).Message);
                throw;
            }
        }

        [XmlIgnore]
        public string ConnectionString
        {
            get
            {
                // With the defaults this gives Server=localhost;Database=WAPRO; followed by the
                // fixed credentials.
                return string.Format(CONN_STRING_MASK, ServerName, DBName);
            }
        }

        /// <summary>
        /// Not marked XmlIgnore, yet it has only a getter, so the serializer skips it.
        /// </summary>
        public string ConnectionStringMobile
        {
            get
            {
                // Uses the same mask with DBNameMobile, so both connections share the server and
                // the credentials.
                return string.Format(CONN_STRING_MASK, ServerName, DBNameMobile);
            }
        }

        /// <summary>
        /// Read-only; callers change the current instance only through LoadFromFile.
        /// </summary>
        public static JallelixConf Configuration
        {
            get
            {
                return _configuration;
            }
        }
    }
}

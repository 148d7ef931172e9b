/*
 * Holds application-wide connection and licensing settings: the server, database, trade version
 * and authentication type, plus the license state, variant and company, the program code and the
 * program name. GetInstance hands out one shared object. Properties backed by static fields return
 * the same value from every instance, while Serwer, Baza, TradeVersion and AuthTypeSet are stored
 * per object.
 */
using System;

namespace ALTETOR.BussLogic
{
    public class AppContext
    {

        public static bool SkinManagerRegistered;
        private static AppContext _instance;
        private string _serwer;
        private string _baza;
        private string _tradeVersion;
        private static ABS.WAPRO.ProductCodeId _prgKod;
        private static int _StateLic;
        private static string _licencjaFirmy;
        private static string _statusLicencji;
        private static string _wariantLicencji;
        private static string _programName;
        /// <summary>
        /// Kept as an int and defaulting to SQL (2); the setter accepts any int without checking it
        /// against AuthType.
        /// </summary>
        private int _authTypeSet = (int)AuthType.SQL;

        public enum AuthType
        {
            Domain = 1,
            SQL = 2
        }

        public int AuthTypeSet
        {
            get { return _authTypeSet; }
            set { _authTypeSet = value; }
        }

        public string Serwer
        {
            get { return _serwer; }
            set { _serwer = value; }
        }

        public string Baza
        {
            get { return _baza; }
            set { _baza = value; }
        }

        public string TradeVersion
        {
            get { return _tradeVersion; }
            set { _tradeVersion = value; }
        }

        public static ABS.WAPRO.ProductCodeId PrgKod
        {
            get { return _prgKod; }
            set { _prgKod = value; }
        }

        /// <summary>
        /// Casts the enum to its underlying integer, so it reflects whatever PrgKod was last set
        /// to.
        /// </summary>
        public static int PrgKodAsInt
        {
            get { return (int) _prgKod;  }
        }

        /// <summary>
        /// Although these are instance properties, the license fields behind them are static, so
        /// setting one through any AppContext changes it for all.
        /// </summary>
        public string StatusLicencji
        {
            get { return _statusLicencji; }
            set { _statusLicencji = value; }
        }

        public int StateLic
        {
            get { return _StateLic; }
            set { _StateLic = value;}
        }

        public string WariantLicencji
        {
            get { return _wariantLicencji; }
            set { _wariantLicencji = value; }
        }

        public string LicencjaFirmy
        {
            get { return _licencjaFirmy; }
            set { _licencjaFirmy = value; }
        }

        /// <summary>
        /// Being public, it lets callers create objects besides the GetInstance one; those share
        /// the static license fields but start with empty server, database and version, and SQL
        /// authentication.
        /// </summary>
        public AppContext()
        {
        }

        /// <summary>
        /// Creates the object on the first call and returns that same object on every later call.
        /// </summary>
        public static AppContext GetInstance()
        {
            if (_instance == null)
            {
                _instance = new AppContext();
            }
            return _instance;
        }

        public static string ProgramName
        {
            get { return _programName; }
            set { _programName = value; }
        }
    }
}

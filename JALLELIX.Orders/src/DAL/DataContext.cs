/*
 * Reads single values (database version text, ids of companies and warehouses, an article's VAT
 * code, a unit abbreviation) and checks whether rows exist, by building SQL text and passing it to
 * SqlHelper.Instance. GetScalar is used for the main database and GetScalarMobile for the mobile
 * one. String arguments are placed inside quoted literals after EscapeSql, while long ids are put
 * into the text as numbers. Lookups turn the scalar into text or parse it as Int64. Existence
 * checks read a missing row from the NullReferenceException that ToString throws.
 */
using JALLELIX.Common.Helpers;
using System;
using System.Data.SqlClient;
using System.Linq;

namespace JALLELIX.Orders.DAL
{
    public class DataContext
    {
        protected string _connectionString;
        protected SqlConnection _sqlConnection;

        public DataContext(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a quoted SQL literal, e.g. it's
        /// becomes it''s. A null input stays null, and string interpolation then writes it as
        /// nothing, giving ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        public string WersjaBazy()
        {
            // Either of two product names may hold the version row, so both are matched in one
            // query.
            string sqlQuery =
                "select PRGWER from waprodbstate where PRGNAZWA='WF-Mag dla Windows' or PRGNAZWA='WAPRO Mag'";
            var dataRow = SqlHelper.Instance.GetScalar(sqlQuery);
            return dataRow.ToString();
        }

        public string WersjaBazyMobile()
        {
            string sqlQuery =
                "select PRGWER from waprodbstate where PRGNAZWA='WF-Mag Mobile 2 Konsola zarządzająca' or PRGNAZWA='WAPRO Mobile Konsola zarządzająca'";
            // Same lookup as WersjaBazy, but it goes through GetScalarMobile to the mobile
            // database.
            var dataRow = SqlHelper.Instance.GetScalarMobile(sqlQuery);
            return dataRow.ToString();
        }

        public long PodajIdFirmyMobile(string nazwa)
        {
            string sqlQuery = $"select CompanyId from Company where Name='{EscapeSql(nazwa)}'";
            var dataRow = SqlHelper.Instance.GetScalarMobile(sqlQuery);
            // The scalar is parsed with Int64.Parse, so a non-numeric result throws
            // FormatException instead of returning a value.
            return Int64.Parse(dataRow.ToString());
        }

        public long PodajIdMagazynu(string symbol, long idFirmy)
        {
            // The symbol is matched only within the given company, and idFirmy goes into the text
            // as a number.
            string sqlQuery = $"select ID_MAGAZYNU from MAGAZYN where ID_FIRMY={idFirmy} and SYMBOL='{EscapeSql(symbol)}'";
            var dataRow = SqlHelper.Instance.GetScalar(sqlQuery);
            return Int64.Parse(dataRow.ToString());
        }

        public long PodajIdFirmy(string nazwa)
        {
            string sqlQuery = $"select ID_FIRMY from FIRMA where NAZWA='{EscapeSql(nazwa)}'";
            var dataRow = SqlHelper.Instance.GetScalar(sqlQuery);
            return Int64.Parse(dataRow.ToString());
        }

        public string PodajKodVatDlaArtykulu(long idArtykulu)
        {
            // The VAT code is returned as text and is not parsed.
            string sqlQuery = $"select VAT_SPRZEDAZY from ARTYKUL where ID_ARTYKULU={idArtykulu}";
            var dataRow = SqlHelper.Instance.GetScalar(sqlQuery);
            return dataRow.ToString();
        }

        public string PodajJednostkePoId(string idJedn)
        {
            // The unit id arrives as a string, so it is escaped and quoted, not inserted as a
            // number.
            string sqlQuery = $"select SKROT from JEDNOSTKA where ID_JEDNOSTKI='{EscapeSql(idJedn)}'";
            var dataRow = SqlHelper.Instance.GetScalar(sqlQuery);
            return dataRow.ToString();
        }

        /// <summary>
        /// Existence is signalled by the exception path: no row gives a null scalar, ToString
        /// throws and false is returned; a connection or query error is thrown to the caller.
        /// </summary>
        public bool SprawdzCzyIstniejeArtykul(long idArtykulu)
        {
            string sqlQuery = $"select 1 from ARTYKUL where ID_ARTYKULU={idArtykulu}";
            try
            {
                var dataRow = SqlHelper.Instance.GetScalar(sqlQuery);
                dataRow.ToString();
            }
            catch (NullReferenceException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This works the same way as SprawdzCzyIstniejeArtykul, except the article row must also
        /// carry the given warehouse id.
        /// </summary>
        public bool SprawdzCzyArtykulDlaMagazynu(long idArtykulu, long idMagazynu)
        {
            string sqlQuery = $"select 1 from ARTYKUL where ID_ARTYKULU={idArtykulu} and ID_MAGAZYNU={idMagazynu}";
            try
            {
                var dataRow = SqlHelper.Instance.GetScalar(sqlQuery);
                dataRow.ToString();
            }
            catch (NullReferenceException)
            {
                return false;
            }

            return true;
        }

        public bool SprawdzCzyIstniejeJednostkaDlaArt(long idArtykulu, string jednostka)
        {
            // The OR in the join accepts a unit that is either the article's own ID_JEDNOSTKI or a
            // JEDNOSTKA row linked back to the article, and then filters on the abbreviation.
            string sqlQuery =
                $"select 1 from ARTYKUL a inner join JEDNOSTKA j on (a.ID_JEDNOSTKI=j.ID_JEDNOSTKI or a.ID_ARTYKULU=j.ID_ARTYKULU) where a.ID_ARTYKULU={idArtykulu} and j.SKROT='{EscapeSql(jednostka)}'";
            try
            {
                var dataRow = SqlHelper.Instance.GetScalar(sqlQuery);
                dataRow.ToString();
            }
            catch (NullReferenceException)
            {
                return false;
            }

            return true;
        }

        public bool SprawdzCzyIstniejeJednostka(string jednostka)
        {
            // Only units with no ID_ARTYKULU link are counted, so units tied to a single article
            // give false here.
            string sqlQuery = $"select 1 from JEDNOSTKA where SKROT='{EscapeSql(jednostka)}' and ID_ARTYKULU is null";
            try
            {
                var dataRow = SqlHelper.Instance.GetScalar(sqlQuery);
                dataRow.ToString();
            }
            catch (NullReferenceException)
            {
                return false;
            }

            return true;
        }
    }
}

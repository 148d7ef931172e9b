/*
 * Builds dictionary (SLO) entries in a fixed order into the instance list _dataSLO, which the
 * private helpers share. Payment forms come from a query, plus a "0" entry. Manufacturers come
 * either from a query plus the default manufacturer, or only the default manufacturer, depending
 * on AllProducentsExport. Units come from a query. Unlike the other mappers, an existing "SLO" key
 * is extended with the new entries instead of being left alone.
 */
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_4_0.FileStruct;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_4_0.FieldMappers
{
    public class MapperSLO : IFieldMapper
    {
        private ExportSettingsType _exportSettings;
        /// <summary>
        /// The helpers add to this list directly, so they must run only after MapJallelixFields has
        /// replaced it with a fresh list; otherwise they dereference null.
        /// </summary>
        private List<object> _dataSLO = null;

        /// <summary>
        /// Setter dla obiektu z parametrami eksportu
        /// </summary>
        public ExportSettingsType ExportSettings
        {
            set
            {
                this._exportSettings = value;
            }
        }

        /// <summary>
        /// Mapowanie pól JALLELIX na pola wg formatu pliku eksportu
        /// </summary>
        /// <param name="exportedData">Dane wejściowe</param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            this._dataSLO = new List<object>();

            // The call order fixes the order of the final list: payment forms first, then
            // manufacturers, then units.
            this.Map_ID_FOR_PLT();

            // The two conditions are complementary, so exactly one manufacturer path runs.
            if (Configuration.AllProducentsExport)
            {
                this.Map_ID_PROD();
            }

            if (!Configuration.AllProducentsExport)
            {
                this.Map_ID_PROD(ref exportedData);

                // In this branch the default manufacturer is appended without any duplicate check.
                SLO newSLO_prod = new SLO();

                newSLO_prod.ID_MAG = Configuration.StoreSymbol;
                newSLO_prod.NAZWA_POLA = "ID_PROD";
                newSLO_prod.IDENTYFIKATOR = Configuration.DefaultManufacturer;
                newSLO_prod.NAZWA = Configuration.DefaultManufacturer;

                this._dataSLO.Add(newSLO_prod);
            }

            this.Map_ID_JED();

            JallelixLogger.Trace("SLO - rows number: " + this._dataSLO.Count);

            // When "SLO" already exists, this run's entries are appended without being checked
            // against the earlier ones.
            if (!exportedData.ContainsKey("SLO")) exportedData.Add("SLO", this._dataSLO);
            else exportedData["SLO"].AddRange(this._dataSLO);
        }

        /// <summary>
        /// Unit entries come from the "SLO_ID_JED" query. ListContainsChecker skips units already
        /// in the shared list.
        /// </summary>
        private void Map_ID_JED()
        {
            SqlQueryGenerator sqlGenerator = new SqlQueryGenerator("SLO_ID_JED");

            string sql = sqlGenerator.Generate();

            using (SqlConnection conn = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand dbCommand = new SqlCommand(sql, conn);
                conn.Open();
                SqlDataReader reader = dbCommand.ExecuteReader();

                while (reader.Read())
                {
                    SLO newSLO = new SLO();

                    newSLO.ID_MAG = Configuration.StoreSymbol;
                    newSLO.NAZWA_POLA = "ID_JED";
                    newSLO.IDENTYFIKATOR = reader["IdJednostki"].ToString();
                    newSLO.NAZWA = reader["Skrot"].ToString();

                    if (!ListContainsChecker.Contains<SLO>(ref this._dataSLO, newSLO))
                    {
                        this._dataSLO.Add(newSLO);
                    }


                }
                reader.Close();
            }
        }

        /// <summary>
        /// Builds unit entries from the ASO records. The "ASO" key must exist in the dictionary or
        /// a KeyNotFoundException is thrown, and an item that is not an ASO becomes null and throws
        /// on field access.
        /// </summary>
        private void Map_ID_JED_A(ref Dictionary<string, List<object>> exportedData)
        {
            foreach (object item in exportedData["ASO"])
            {
                ASO newASO = item as ASO;

                SLO newSLO = new SLO();

                newSLO.ID_MAG = newASO.ID_MAG;
                newSLO.NAZWA_POLA = "ID_JED";
                newSLO.IDENTYFIKATOR = newASO.ID_JED;
                newSLO.NAZWA = newASO.SKROT;

                if (!ListContainsChecker.Contains<SLO>(ref this._dataSLO, newSLO))
                {
                    this._dataSLO.Add(newSLO);
                }
            }


        }

        /// <summary>
        /// Reads the ASO records only when AllProducentsExport is set. The producer id serves as
        /// both the identifier and the name.
        /// </summary>
        private void Map_ID_PROD(ref Dictionary<string, List<object>> exportedData)
        {
            if (Configuration.AllProducentsExport)
            {
                foreach (object item in exportedData["ASO"])
                {
                    ASO newASO = item as ASO;

                    SLO newSLO = new SLO();

                    newSLO.ID_MAG = newASO.ID_MAG;
                    newSLO.NAZWA_POLA = "ID_PROD";
                    newSLO.IDENTYFIKATOR = newASO.ID_PROD;
                    newSLO.NAZWA = newASO.ID_PROD;

                    if (!ListContainsChecker.Contains<SLO>(ref this._dataSLO, newSLO))
                    {
                        this._dataSLO.Add(newSLO);
                    }
                }
            }
        }

        /// <summary>
        /// Manufacturer entries come from the "SLO_ID_PROD" query. Duplicates are tested with
        /// List.Contains, which relies on SLO's own equality rather than on ListContainsChecker.
        /// </summary>
        private void Map_ID_PROD()
        {
            SqlQueryGenerator sqlGenerator = new SqlQueryGenerator("SLO_ID_PROD");

            string sql = sqlGenerator.Generate();

            using (SqlConnection conn = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand dbCommand = new SqlCommand(sql, conn);
                conn.Open();
                SqlDataReader reader = dbCommand.ExecuteReader();

                while (reader.Read())
                {
                    SLO newSLO = new SLO();

                    newSLO.ID_MAG = Configuration.StoreSymbol;
                    newSLO.NAZWA_POLA = "ID_PROD";
                    newSLO.IDENTYFIKATOR = reader["IdentyfikatorProd"].ToString();
                    newSLO.NAZWA = reader["NazwaProd"].ToString();

                    if (!_dataSLO.Contains(newSLO))
                    {
                        this._dataSLO.Add(newSLO);
                    }
                }
                reader.Close();

                // The configured default manufacturer is added after the query rows, unless an
                // equal entry is already present.
                SLO newSLO_prod = new SLO();

                newSLO_prod.ID_MAG = Configuration.StoreSymbol;
                newSLO_prod.NAZWA_POLA = "ID_PROD";
                newSLO_prod.IDENTYFIKATOR = Configuration.DefaultManufacturer;
                newSLO_prod.NAZWA = Configuration.DefaultManufacturer;

                if (!this._dataSLO.Contains(newSLO_prod))
                {
                    this._dataSLO.Add(newSLO_prod);
                }


            }
        }

        /// <summary>
        /// Each payment-form name serves as both the identifier and the display name, and a fixed
        /// "0" entry follows the query rows.
        /// </summary>
        private void Map_ID_FOR_PLT()
        {
            SqlQueryGenerator sqlGenerator = new SqlQueryGenerator("SLO_ID_FOR_PLT");

            string sql = sqlGenerator.Generate();

            using (SqlConnection conn = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand dbCommand = new SqlCommand(sql, conn);
                conn.Open();
                SqlDataReader reader = dbCommand.ExecuteReader();

                while (reader.Read())
                {
                    SLO newSLO = new SLO();

                    newSLO.ID_MAG = Configuration.StoreSymbol;
                    newSLO.NAZWA_POLA = "ID_FOR_PLT";
                    newSLO.IDENTYFIKATOR = reader["NazwaFormy"].ToString();
                    newSLO.NAZWA = reader["NazwaFormy"].ToString();

                    if (!this._dataSLO.Contains(newSLO))
                    {
                        this._dataSLO.Add(newSLO);
                    }
                }
                reader.Close();

                SLO newSLO_plt = new SLO();

                newSLO_plt.ID_MAG = Configuration.StoreSymbol;
                newSLO_plt.NAZWA_POLA = "ID_FOR_PLT";
                newSLO_plt.IDENTYFIKATOR = "0";
                newSLO_plt.NAZWA = "0";

                if (!this._dataSLO.Contains(newSLO_plt))
                {
                    this._dataSLO.Add(newSLO_plt);
                }
            }
        }


    }
}

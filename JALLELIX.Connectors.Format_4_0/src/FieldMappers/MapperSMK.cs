/*
 * Runs the "SMK" query that SqlQueryGenerator builds from the export settings and groups
 * consecutive rows that share a document id. Each group becomes one SMK with a header and a list
 * of position items. Counts of documents and items are logged, and the documents are stored under
 * the "SMK" key of the shared export dictionary.
 */
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_4_0.FieldMappers;
using JALLELIX.Connectors.Format_4_0.FileStruct;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_4_0.FieldMappers
{
    public class MapperSMK : JALLELIX.Common.Interfaces.IFieldMapper
    {
        private JALLELIX.Common.Types.ExportSettingsType _exportSettings;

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
        /// Translates the configured product-field label into a column expression. For example,
        /// "Pole3" gives "a.pole3", while an unmatched label such as "abc" is returned unchanged.
        /// Matches are exact and case-sensitive.
        /// </summary>
        private string _productFieldIdent
        {
            get
            {
                string _identProd = Configuration.ProductFieldIdent;

                if (_identProd == "Nazwa kategorii")
                {
                    return "ka.Nazwa";
                }
                if (_identProd == "Kategoria wielopoziomowa") return "katree.Nazwa";
                if (_identProd == "Wyroznik") return "a.wyroznik";
                if (_identProd == "Producent") return "a.producent";
                if (_identProd == "Pole1") return "a.pole1";
                if (_identProd == "Pole2") return "a.pole2";
                if (_identProd == "Pole3") return "a.pole3";
                if (_identProd == "Pole4") return "a.pole4";
                if (_identProd == "Pole5") return "a.pole5";
                if (_identProd == "Pole6") return "a.pole6";
                if (_identProd == "Pole7") return "a.pole7";
                if (_identProd == "Pole8") return "a.pole8";
                if (_identProd == "Pole9") return "a.pole9";
                if (_identProd == "Pole10") return "a.pole10";

                return _identProd;
            }
        }

        /// <summary>
        /// Mapowanie pól JALLELIX na pola wg formatu pliku eksportu
        /// </summary>
        /// <param name="exportedData">Dane wejściowe</param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            int countHeader = 0;
            int countItems = 0;
            decimal countPC = 0.00M;
            decimal countDN = 0.00M;
            decimal countPN = 0.00M;
            decimal countDNk = 0.00M;
            decimal countPNk = 0.00M;

            List<object> dataSMK = new List<object>();

            SqlQueryGenerator sqlGenerator = new SqlQueryGenerator(this._exportSettings, "SMK");

            string sql = sqlGenerator.Generate();

            using (SqlConnection conn = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand dbCommand = new SqlCommand(sql, conn);
                dbCommand.CommandTimeout = Configuration.ServerTimeout;
                conn.Open();
                SqlDataReader reader = dbCommand.ExecuteReader();

                JallelixLogger.Trace("SMK - has rows: " + reader.HasRows);

                // Grouping works only if the query returns the rows of each document together. For
                // example, ids A, A, B, A produce three documents, because A reappears after B.
                string currId = string.Empty;
                string lastId = string.Empty;

                // lastId starts empty, so the first row opens a new document whenever its id is
                // non-empty, and this placeholder is then replaced.
                SMK newSMK = new SMK();

                while (reader.Read())
                {
                    currId = reader["IdDokumentuHandlowego"].ToString();


                    if (currId != lastId)
                    {
                        newSMK = new SMK();
                        newSMK.Header = new SMK_NAG();
                        newSMK.Items = new List<SMK_POZ>();

                        countHeader++;
                        dataSMK.Add(newSMK);

                    }

                    lastId = currId;

                    SMK_POZ newSMK_POZ = new SMK_POZ();

                    // countItems counts every row, while countHeader counts only the rows that
                    // start a document.
                    countItems++;

                    newSMK.Items.Add(newSMK_POZ);
                }

                reader.Close();

                string logInfo = string.Format("Suma SMK: {0}-il.dok., {1}-il.poz., {2}-il.szt., {3}-wart.dok., {4}-wart.poz., {5}-wart.poz.kor., {6}-wart.poz.-kor.",
                    countHeader, countItems, countPC, countDN, countPN, countDNk, countPNk);


                JallelixLogger.Info(logInfo);

                JallelixLogger.Trace("SMK - rows number: " + dataSMK.Count);

                // An existing "SMK" entry is kept unchanged, and this run's list is discarded.
                if (!exportedData.ContainsKey("SMK")) exportedData.Add("SMK", dataSMK);
            }

        }



    }
}

/*
 * Runs the SMK query built from the export settings and groups consecutive result rows that share
 * IdDokumentuHandlowego into SMK documents, with one SMK_POZ per row. Totals are logged, and the
 * list goes into exportedData under "SMK" unless that key already exists. A private property turns
 * the configured product field label into a column expression.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
    // Mapper dla dokumentu SMK
    public class MapperSMK : IFieldMapper
    {
        /// <summary>
        /// Set through ExportSettings before MapJallelixFields; the query is built from it.
        /// </summary>
        private ExportSettingsType _exportSettings;
        /// <summary>
        /// Translates Configuration.ProductFieldIdent into a column reference: "Nazwa" becomes
        /// "a.Nazwa", "Nazwa kategorii" becomes "ka.Nazwa" and "Kategoria wielopoziomowa" becomes
        /// "katree.Nazwa". "Wyroznik", "Producent" and "Pole1" to "Pole10" become their lower-cased
        /// name after "a.", so "Pole3" gives "a.pole3". The comparisons are exact and
        /// case-sensitive, so "pole3" or any other value, null included, is returned unchanged.
        /// </summary>
        private string _productFieldIdent
        {
            get
            {
                string productFieldIdent = Configuration.ProductFieldIdent;           
                if (productFieldIdent == "Nazwa")
                {
                    productFieldIdent = "a." + productFieldIdent;
                }
                else if (productFieldIdent == "Nazwa kategorii")
                {
                    productFieldIdent = "ka.Nazwa";
                }
                else if (productFieldIdent == "Kategoria wielopoziomowa")
                {
                    productFieldIdent = "katree.Nazwa";
                }
                else if (productFieldIdent == "Wyroznik")
                {
                    productFieldIdent = "a.wyroznik";
                }
                else if (productFieldIdent == "Producent")
                {
                    productFieldIdent = "a.producent";
                }
                else if (productFieldIdent == "Pole1")
                {
                    productFieldIdent = "a.pole1";
                }
                else if (productFieldIdent == "Pole2")
                {
                    productFieldIdent = "a.pole2";
                }
                else if (productFieldIdent == "Pole3")
                {
                    productFieldIdent = "a.pole3";
                }
                else if (productFieldIdent == "Pole4")
                {
                    productFieldIdent = "a.pole4";
                }
                else if (productFieldIdent == "Pole5")
                {
                    productFieldIdent = "a.pole5";
                }
                else if (productFieldIdent == "Pole6")
                {
                    productFieldIdent = "a.pole6";
                }
                else if (productFieldIdent == "Pole7")
                {
                    productFieldIdent = "a.pole7";
                }
                else if (productFieldIdent == "Pole8")
                {
                    productFieldIdent = "a.pole8";
                }
                else if (productFieldIdent == "Pole9")
                {
                    productFieldIdent = "a.pole9";
                }
                else if (productFieldIdent == "Pole10") 
                {
                    productFieldIdent = "a.pole10";
                }
                return productFieldIdent;
            }
        }
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            Int32 SumDok = 0, SumPoz = 0;
            decimal SumIlo = 0, SumWar = 0, SumWarPoz = 0, SumIloKorekta = 0, SumWarKorekta = 0;
            List<object> SMKDocList = new List<object>();

            SqlQueryGenerator sqlGen = new SqlQueryGenerator(_exportSettings, "SMK");
            string sqlText = sqlGen.Generate();

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                var command = new SqlCommand(sqlText, connection);
                command.CommandTimeout = Configuration.ServerTimeout;
                connection.Open();
                // The reader is closed explicitly before logging, while the using block disposes
                // the connection even if reading throws.
                SqlDataReader sqlDRseg = command.ExecuteReader();
                JallelixLogger.Trace("SMK - has rows: " + sqlDRseg.HasRows);

                String bufID_DOKUMENTU_HANDLOWEGO = String.Empty;
                SMK DocHandl = new SMK();

                while (sqlDRseg.Read())
                {//przeczytywanie kolejnych rekordow z kwerendy

                    String IdDokumentuHandlowego = sqlDRseg["IdDokumentuHandlowego"].ToString();

                    // A new SMK starts whenever the id differs from the previous row's id, so the
                    // rows of one document must be adjacent: ids 7, 7, 9 give two documents, with
                    // two items and one item.
                    if ((IdDokumentuHandlowego != bufID_DOKUMENTU_HANDLOWEGO))
                    {
                        DocHandl = new SMK();
                        DocHandl.Header = new SMK_NAG();
                        DocHandl.Items = new List<SMK_POZ>();
                        SumDok++;
                        // The document is added to the list on creation, and later rows reach it
                        // by reference through DocHandl.
                        SMKDocList.Add(DocHandl);
                    }

                    // This is updated on every row, so the comparison always looks at the
                    // immediately preceding row.
                    bufID_DOKUMENTU_HANDLOWEGO = IdDokumentuHandlowego;

                    SMK_POZ item = new SMK_POZ();

                    SumPoz++;
                    DocHandl.Items.Add(item);
                }

                sqlDRseg.Close();

                // SumDok equals the document count and SumPoz the row count, so SumPoz is never
                // below SumDok.
                JallelixLogger.Info(String.Format("Suma SMK: {0}-il.dok., {1}-il.poz., {2}-il.szt., {3}-wart.dok., {4}-wart.poz., {5}-wart.poz.kor., {6}-wart.poz.-kor.", SumDok, SumPoz, SumIlo, SumWar, SumWarPoz, SumIloKorekta, SumWarKorekta));
                JallelixLogger.Trace("SMK - rows number: " + SMKDocList.Count);
                // Any list already stored under "SMK" is kept and this run's list is discarded;
                // exportedData is only added to, never reassigned, despite the ref parameter.
                if (!exportedData.ContainsKey("SMK"))
                {
                    exportedData.Add("SMK", SMKDocList);
                }
            }
        }
        public ExportSettingsType ExportSettings { set { _exportSettings = value; } }
    }
}

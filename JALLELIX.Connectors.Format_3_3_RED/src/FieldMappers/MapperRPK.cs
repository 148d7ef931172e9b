/*
 * Builds the sales report ("RPK") section from a query generated from the export settings. Each
 * result row becomes its own RPK element, with a header copied from the settings (ID_ASK and the
 * date range) and exactly one item. The document signature picks the item's type code and
 * customer. Running totals of quantity and net value are logged at the end, and the list is stored
 * under "RPK" unless that key already exists.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
	public class MapperRPK : IFieldMapper
	{
		private ExportSettingsType _exportSettings;

		public ExportSettingsType ExportSettings
		{
			set { _exportSettings = value; }
		}

		public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
		{
			// docCount and posCount are both incremented once per row, so they always end equal to
			// the number of rows read.
			int docCount = 0;
			int posCount = 0;

			decimal pcsCount = 0;
			decimal posPriceTotal = 0;

			List<object> rpk = new List<object>();

			// The query comes from _exportSettings, so the ExportSettings property must be set
			// before this call. The header fields read the same settings for every row.
			String queryRPK = new SqlQueryGenerator(_exportSettings, "RPK").Generate();

			using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
			{
				SqlCommand command = new SqlCommand(queryRPK, connection);
				command.CommandTimeout = Configuration.ServerTimeout;

				connection.Open();

				SqlDataReader reader = command.ExecuteReader();
				JallelixLogger.Trace("RPK - has rows: " + reader.HasRows.ToString());

				RPK rpkElement = new RPK();

				while (reader.Read())
				{
					// A fresh element is made for every row, so positions are not grouped under a
					// shared document header.
					rpkElement = new RPK();
					rpkElement.Header = new RPK_NAG();
					rpkElement.Items = new List<RPK_POZ>();

					rpkElement.Header.ID_ASK = _exportSettings.IdAsk;
					rpkElement.Header.DATA_OD = _exportSettings.DateFrom;
					rpkElement.Header.DATA_DO = _exportSettings.DateTo;

					rpk.Add(rpkElement);

					RPK_POZ rpk_poz = new RPK_POZ();
					rpk_poz.ID_MAG =  StoreSymbolResolver.ResolveExportStoreSymbol(reader["SymbolMagazynu"].ToString());
					rpk_poz.ID_KAT_ASO = "TOTAL_PIWO";
					// FV maps to FK. FVk maps to KFZ when KorektaFakturaZbiorcza is "1", otherwise
					// to KFA. PR maps to PA and PRk to KPA. Any other signature falls back to FK.
					// Receipts (PR and PRk) use ID_KLT "1", the fixed retail customer id that
					// MapperKLT emits.
					switch (reader["SygnaturaDokumentu"].ToString())
					{
						case "FV":
							rpk_poz.ID_TYP = "FK";
							// Convert.ToDateTime parses the column's string form with the current
							// culture, and an empty (NULL) date throws.
							rpk_poz.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
							rpk_poz.ID_KLT = reader["IdKontrahenta"].ToString();
							break;
						case "FVk":
							if (reader["KorektaFakturaZbiorcza"].ToString() == "1")
							{
								rpk_poz.ID_TYP = "KFZ";
								rpk_poz.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
								rpk_poz.ID_KLT = reader["IdKontrahenta"].ToString();
								break;
							}
							else
							{
								rpk_poz.ID_TYP = "KFA";
								rpk_poz.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
								rpk_poz.ID_KLT = reader["IdKontrahenta"].ToString();
								break;
							}

						case "PR":
							rpk_poz.ID_TYP = "PA";
							rpk_poz.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
							rpk_poz.ID_KLT = "1";
							break;
						case "PRk":
							rpk_poz.ID_TYP = "KPA";
							rpk_poz.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
							rpk_poz.ID_KLT = "1";
							break;
						default:
							rpk_poz.ID_TYP = "FK";
							rpk_poz.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
							rpk_poz.ID_KLT = reader["IdKontrahenta"].ToString();
							break;
					}
					rpk_poz.ZRODLO_CEL = "GrupaCalvilio";
					// An empty currency column defaults to PLN.
					rpk_poz.ID_WALUTA = reader["Waluta"].ToString() == string.Empty ? "PLN": reader["Waluta"].ToString();
					// These three columns are parsed with decimal.Parse, so NULL or non-numeric
					// values throw.
					rpk_poz.ILOSC = decimal.Parse(reader["Ilosc"].ToString());
					rpk_poz.ILOSC_KAT = decimal.Parse(reader["IloscKat"].ToString());
					rpk_poz.WART_NETTO = decimal.Parse(reader["WartoscNettoPozycji"].ToString());

					docCount++;
					posCount++;
					// For example, rows with ILOSC 2 and 3.5 and WART_NETTO 10 and 7 leave
					// pcsCount at 5.5 and posPriceTotal at 17.
					pcsCount = pcsCount + rpk_poz.ILOSC;
					posPriceTotal = posPriceTotal + rpk_poz.WART_NETTO;

					rpkElement.Items.Add(rpk_poz);
				}

				reader.Close();
				JallelixLogger.Info(string.Format("Suma RPK: {0}-il.dok., {1}-il.poz., {2}-il.szt., {3}-wart.poz.", docCount, posCount, pcsCount, posPriceTotal));

				JallelixLogger.Trace("RPK - rows number: " + rpk.Count.ToString());

				if (!exportedData.ContainsKey("RPK"))
				{
					exportedData.Add("RPK", rpk);
				}
			}
		}
	}
}

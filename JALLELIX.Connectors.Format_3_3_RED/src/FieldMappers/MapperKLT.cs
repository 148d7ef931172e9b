/*
 * Builds the customer ("KLT") section from a contractor query. Only rows whose PlatnikVat is 1 are
 * used, and each one is copied once for every export store symbol. The symbols are resolved from
 * the ID_MAG values of the ASO records when an "ASO" section exists. Empty text columns are
 * replaced by fixed defaults, and duplicates and retail-like rows are filtered out. A fixed retail
 * customer with ID_KLT "1" is then added once per store symbol, and the list is stored under "KLT"
 * unless that key is already taken.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
	public class MapperKLT : IFieldMapper
	{
		private ExportSettingsType _exportSettings;

		public ExportSettingsType ExportSettings
		{
			set { _exportSettings = value; }
		}

		public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
		{
			List<object> klt = new List<object>();

			JallelixLogger.Trace("Client export range type: " + Configuration.ClientExportRangeType.ToString());

			String queryKLT = new SqlQueryGenerator(ref exportedData, "KLT").Generate();

			// When no "ASO" section exists yet, the resolver receives an empty sequence instead of
			// a missing key.
			var warehouses = exportedData.ContainsKey("ASO")
				? exportedData["ASO"].OfType<FileStruct.ASO>().Select(aso => aso.ID_MAG)
				: Enumerable.Empty<string>();

			using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
			{
				// These symbols are used both for every qualifying contractor row and for the
				// retail entries after the loop. This makes each customer appear once per store
				// symbol.
				var exportStoreSymbols = WarehouseSelectionResolver.GetExportStoreSymbols(warehouses);
				SqlCommand command = new SqlCommand(queryKLT, connection);
				command.CommandTimeout = Configuration.ServerTimeout;

				connection.Open();

				SqlDataReader reader = command.ExecuteReader();
				JallelixLogger.Trace("KLT - has rows: " + reader.HasRows);

				while (reader.Read())
				{
					// A NULL PlatnikVat becomes an empty string here, and int.Parse then throws,
					// which stops the export.
					if (int.Parse(reader["PlatnikVat"].ToString()) == 1)
					{
						foreach (var exportStoreSymbol in exportStoreSymbols)
						{
							// NAZWA and SKROT fall back to each other, so a row is left with an
							// empty name only if both columns are empty. NIP has its dashes
							// removed, so "123-456-78-90" becomes "1234567890", and an empty value
							// becomes ten zeros. Zablokowany must parse as an int.
							FileStruct.KLT kltElement = new FileStruct.KLT
							{
								ID_MAG = exportStoreSymbol,
								ID_KLT =
									reader["IdKontrahenta"].ToString() == string.Empty ? "1" : reader["IdKontrahenta"].ToString(),
								ID_PLT = reader["IdPlatnika"].ToString() == string.Empty ? "1" : reader["IdPlatnika"].ToString(),
								NAZWA =
									reader["NazwaPelna"].ToString() == string.Empty
										? reader["NazwaSkrot"].ToString()
										: reader["NazwaPelna"].ToString(),
								SKROT =
									reader["NazwaSkrot"].ToString() == string.Empty
										? reader["NazwaPelna"].ToString()
										: reader["NazwaSkrot"].ToString(),
								ID_KRAJ =
									reader["IdKraj"].ToString() == string.Empty ? "PL" : reader["IdKraj"].ToString(),
								MIASTO =
									reader["Miejscowosc"].ToString() == string.Empty
										? "BRAK"
										: reader["Miejscowosc"].ToString(),
								KOD =
									reader["KodPocztowy"].ToString() == string.Empty
										? "00000"
										: reader["KodPocztowy"].ToString(),
								ULICA =
									reader["UlicaLokal"].ToString() == string.Empty
										? "BRAK"
										: reader["UlicaLokal"].ToString(),
								NR_LOK = "",
								NIP =
									reader["NIP"].ToString().Replace("-", "") == string.Empty
										? "0000000000"
										: reader["NIP"].ToString().Replace("-", ""),
								ST_MOB = int.Parse(reader["Zablokowany"].ToString())
							};

							// A row is skipped if ID_KLT ends up as "1" (this includes an empty
							// IdKontrahenta, which defaults to "1") or if its name equals the
							// retail label. Those values belong to the fixed retail entries added
							// after the loop.
							if (!ListContainsChecker.Contains<FileStruct.KLT>(ref klt, kltElement) && kltElement.ID_KLT != "1" && kltElement.NAZWA != "Sprzedaż detaliczna")
							{
								klt.Add(kltElement);
							}
						}
					}
				}

				// The retail entries are added without the duplicate check and always have ST_MOB
				// 1, one for each store symbol.
				foreach (var exportStoreSymbol in exportStoreSymbols)
				{
					FileStruct.KLT kltElement = new FileStruct.KLT
					{
						ID_MAG = exportStoreSymbol,
						ID_KLT = "1",
						ID_PLT = "1",
						NAZWA =  "Sprzedaż detaliczna",
						SKROT = "Sprzedaż detaliczna",
						ID_KRAJ = "PL",
						MIASTO = "BRAK",
						KOD = "00000",
						ULICA = "BRAK",
						NR_LOK = "",
						NIP =  "0000000000",
						ST_MOB = 1
					};
					klt.Add(kltElement);
				}
				
				reader.Close();

				JallelixLogger.Trace("KLT - rows number: " + klt.Count.ToString());

				// An existing "KLT" list is kept, and the rows built here are then dropped.
				if (!exportedData.ContainsKey("KLT"))
				{
					exportedData.Add("KLT", klt);
				}
			}
		}
	}
}

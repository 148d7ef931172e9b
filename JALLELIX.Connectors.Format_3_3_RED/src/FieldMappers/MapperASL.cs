/*
 * Builds the "ASL" section, which holds the units and barcodes of each article. It runs a query
 * built from the data exported so far and turns each result row into one ASL record. The finished
 * list is stored under the "ASL" key only when that key is not yet present.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;
using static JALLELIX.Common.JallelixConf;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
	public class MapperASL : IFieldMapper
	{
		private ExportSettingsType _exportSettings;

		public ExportSettingsType ExportSettings
		{
			set { _exportSettings = value; }
		}

		public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
		{
			List<object> asl = new List<object>();

			// The generator is given the whole exportedData dictionary along with the "ASL" key,
			// so the SQL it returns can depend on sections that earlier mappers filled.
			String queryASL = new SqlQueryGenerator(ref exportedData, "ASL").Generate();

			using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
			{
				SqlCommand command = new SqlCommand(queryASL, connection);

				connection.Open();

				SqlDataReader reader = command.ExecuteReader();
				JallelixLogger.Trace("ASL - has rows: " + reader.HasRows.ToString());

				// An empty KodKreskowy becomes a 14-digit zero EAN. Przelicznik is read through
				// decimal.Parse with the current culture, so a NULL value (whose ToString is
				// empty) or a non-numeric value throws and ends the mapping.
				while (reader.Read())
				{
					// A non-empty StoreSymbolAlternative wins; a single-store export then gives a
					// non-empty StoreSymbol, otherwise the row's SymbolMagazynu.
					FileStruct.ASL aslElement = new FileStruct.ASL
					{
						ID_MAG = StoreSymbolResolver.ResolveExportStoreSymbol(reader["SymbolMagazynu"].ToString()),
						ID_ASO = reader["IdArtykulu"].ToString(),
						ID_JED = reader["IdJednostki"].ToString(),
						EAN = reader["KodKreskowy"].ToString() == string.Empty ? "00000000000000" : reader["KodKreskowy"].ToString(),
						MNOZNIK = decimal.Parse(reader["Przelicznik"].ToString())
					};

					asl.Add(aslElement);
				}

				reader.Close();

				JallelixLogger.Trace("ASL - rows number: " + asl.Count.ToString());

				// If another "ASL" list already exists, the rows read here are dropped rather than
				// merged into it.
				if (!exportedData.ContainsKey("ASL"))
				{
					exportedData.Add("ASL", asl);
				}
			}
		}
	}
}

/*
 * Builds dictionary ("SLO") entries, each tagged with a field name, for payment forms, producers
 * and units. All of them are collected in the shared _dataSLO list, which each call resets. The
 * helpers then run in a fixed order: payment forms, then producers, then units. Unlike the other
 * sections, an existing "SLO" list is extended rather than left as it was.
 */
using System.Collections.Generic;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using System.Data.SqlClient;
using JALLELIX.Common.Helpers;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
	public class MapperSLO : IFieldMapper
	{
		/// <summary>
		/// This list is shared by all the helper methods and is recreated at the start of
		/// MapJallelixFields. Each helper appends to it and checks it for duplicates.
		/// </summary>
		private List<object> _dataSLO;

		private ExportSettingsType _exportSettings;

		public ExportSettingsType ExportSettings
		{
			set { _exportSettings = value; }
		}

		public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
		{
			_dataSLO = new List<object>();
			Map_ID_FOR_PLT();
			// These two checks on AllProducentsExport act as an if/else. When the flag is true,
			// producers come from the database query.
			if (Configuration.AllProducentsExport)
			{
				Map_ID_PROD();
			}
			if (!Configuration.AllProducentsExport)
			{
				// On this path AllProducentsExport is false, and this overload adds nothing
				// because its body runs only when the flag is true. The producer list therefore
				// ends up with just the default manufacturer entry below.
				Map_ID_PROD(ref exportedData);
				SLO dest = new SLO
				{
					ID_MAG = Configuration.StoreSymbol,
					NAZWA_POLA = "ID_PROD",
					IDENTYFIKATOR = Configuration.DefaultManufacturer,
					NAZWA = Configuration.DefaultManufacturer
				};

				_dataSLO.Add(dest);
			}
			Map_ID_JED();

			JallelixLogger.Trace("SLO - rows number: " + _dataSLO.Count.ToString());

			if (!exportedData.ContainsKey("SLO"))
			{
				exportedData.Add("SLO", _dataSLO);
			}
			else
			{
				// The new entries are appended after whatever the "SLO" list already holds, with
				// no duplicate check against it.
				exportedData["SLO"].AddRange(_dataSLO);
			}
		}

		/// <summary>
		/// Reads units from the database and gives each one the configured StoreSymbol. Entries are
		/// deduplicated against everything already collected, including earlier producers and
		/// payment forms.
		/// </summary>
		private void Map_ID_JED()
		{
			string querySLO = new SqlQueryGenerator("SLO_ID_JED").Generate();

			using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
			{
				SqlCommand command = new SqlCommand(querySLO, connection);

				connection.Open();

				SqlDataReader reader = command.ExecuteReader();

				while (reader.Read())
				{
					SLO dest = new SLO
					{
						ID_MAG = Configuration.StoreSymbol,
						NAZWA_POLA = "ID_JED",
						IDENTYFIKATOR = reader["IdJednostki"].ToString(),
						NAZWA = reader["Skrot"].ToString()
					};

					if (!ListContainsChecker.Contains<SLO>(ref _dataSLO, dest))
					{
						_dataSLO.Add(dest);
					}
				}

				reader.Close();
			}
		}

		/// <summary>
		/// Builds unit entries from ASO per warehouse; MapJallelixFields never calls it.
		/// </summary>
		private void Map_ID_JED_A(ref Dictionary<string, List<object>> exportedData)
		{
			// This reads exportedData["ASO"], so it throws if that key is missing. The foreach
			// casts every element to ASO, so any other type in the list also throws.
			foreach (ASO aso in exportedData["ASO"])
			{
				SLO dest = new SLO
				{
					ID_MAG = aso.ID_MAG,
					NAZWA_POLA = "ID_JED",
					IDENTYFIKATOR = aso.ID_JED,
					NAZWA = aso.SKROT
				};

				if (!ListContainsChecker.Contains<SLO>(ref _dataSLO, dest))
				{
					_dataSLO.Add(dest);
				}
			}
		}

		/// <summary>
		/// Fills producers from the ASO records, using the producer id as both identifier and name,
		/// and does so only when AllProducentsExport is true.
		/// </summary>
		private void Map_ID_PROD(ref Dictionary<string, List<object>> exportedData)
		{
			if (Configuration.AllProducentsExport)
			{
				foreach (ASO aso in exportedData["ASO"])
				{
					SLO dest = new SLO
					{
						ID_MAG = aso.ID_MAG,
						NAZWA_POLA = "ID_PROD",
						IDENTYFIKATOR = aso.ID_PROD,
						NAZWA = aso.ID_PROD
					};

					if (!ListContainsChecker.Contains<SLO>(ref _dataSLO, dest))
					{
						_dataSLO.Add(dest);
					}
				}
			}
		}

		/// <summary>
		/// Reads producers from the database and then adds the default manufacturer. The duplicate
		/// test here uses List.Contains, which relies on SLO's Equals rather than
		/// ListContainsChecker.
		/// </summary>
		private void Map_ID_PROD()
		{
			string querySLO = new SqlQueryGenerator("SLO_ID_PROD").Generate();

			using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
			{
				SqlCommand command = new SqlCommand(querySLO, connection);

				connection.Open();

				SqlDataReader reader = command.ExecuteReader();

				while (reader.Read())
				{
					SLO dest = new SLO
					{
						ID_MAG = Configuration.StoreSymbol,
						NAZWA_POLA = "ID_PROD",
						IDENTYFIKATOR = reader["IdentyfikatorProd"].ToString(),
						NAZWA = reader["NazwaProd"].ToString()
					};

					if (!_dataSLO.Contains(dest))
					{
						_dataSLO.Add(dest);
					}
				}

				reader.Close();

				SLO destStandardProd = new SLO
				{
					ID_MAG = Configuration.StoreSymbol,
					NAZWA_POLA = "ID_PROD",
					IDENTYFIKATOR = Configuration.DefaultManufacturer,
					NAZWA = Configuration.DefaultManufacturer
				};
				if (!_dataSLO.Contains(destStandardProd))
				{
					_dataSLO.Add(destStandardProd);
				}
			}
		}

		/// <summary>
		/// Each payment form name from the query is used as both identifier and name. A fixed entry
		/// "0" is then added after the query rows.
		/// </summary>
		private void Map_ID_FOR_PLT()
		{
			string querySLO = new SqlQueryGenerator("SLO_ID_FOR_PLT").Generate();

			using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
			{
				SqlCommand command = new SqlCommand(querySLO, connection);

				connection.Open();

				SqlDataReader reader = command.ExecuteReader();

				while (reader.Read())
				{
					SLO dest = new SLO
					{
						ID_MAG = Configuration.StoreSymbol,
						NAZWA_POLA = "ID_FOR_PLT",
						IDENTYFIKATOR = reader["NazwaFormy"].ToString(),
						NAZWA = reader["NazwaFormy"].ToString()
					};

					if (!_dataSLO.Contains(dest))
					{
						_dataSLO.Add(dest);
					}
				}

				reader.Close();

				SLO destStandardPlt = new SLO
				{
					ID_MAG = Configuration.StoreSymbol,
					NAZWA_POLA = "ID_FOR_PLT",
					IDENTYFIKATOR = "0",
					NAZWA = "0"
				};

				if (!_dataSLO.Contains(destStandardPlt))
				{
					_dataSLO.Add(destStandardPlt);
				}
			}
		}
	}
}

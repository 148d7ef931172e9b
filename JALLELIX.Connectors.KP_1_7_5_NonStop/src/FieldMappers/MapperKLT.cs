/*
 * Builds the KLT customer list for export in two passes that share one list field. Customer rows
 * from the "KLT" query come first, then one fixed retail-sale customer, then one customer per
 * warehouse from the "KLT2" query. The calls must run in this order: MapJallelixFields stores the
 * export dictionary before MapKLTH, because MapKLTH builds its query from that dictionary. Both
 * passes append to _dataKLT, which is stored under "KLT" at the end.
 */
using JALLELIX.Common;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FieldMappers
{
    /// <summary>
    /// Builds the KLT list: customers from the sales database, a fixed retail-sale customer, then
    /// the warehouses as customers.
    /// </summary>
    public class MapperKLT : IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Holds the records of the current call; MapKLTH and MapKLTM append to it in that order,
        /// and the same list object is what gets stored under "KLT".
        /// </summary>
        private List<object> _dataKLT = new List<object>();
        private Dictionary<string, List<object>> _exportedData;

        public ExportSettingsType ExportSettings
        {
            set
            {
                _exportSettings = value;
            }
        }

        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // The list is a field that lives across calls, so it is cleared to keep records from
            // an earlier export out of this one.
            _dataKLT.Clear();
            // MapKLTH passes this field by ref to the query generator, so it must be set before
            // that call.
            _exportedData = exportedData;
            MapKLTH();
            MapKLTM();

            // When "KLT" already exists, the new records are not added at all; the key keeps the
            // list from the first call.
            if (!exportedData.ContainsKey("KLT"))
                exportedData.Add("KLT", _dataKLT);

        }

        private void MapKLTH()
        {
            string query = new SqlQueryGenerator(ref _exportedData, "KLT").Generate();

            using (SqlConnection conn = new SqlConnection(Configuration.ConnectionString))
            using (SqlCommand command = new SqlCommand(query, conn) { CommandTimeout = Configuration.ServerTimeout })  
            {
                conn.Open();
                var data = command.ExecuteReader();

                while (data.Read())
                {
                    // Each empty text column gets a fallback. An empty full name uses the short
                    // name and the reverse, city and street become "BRAK", and the postcode
                    // becomes "00000". Dashes are stripped from the tax id, and an empty result
                    // becomes ten zeros; for example "123-456-78-90" becomes "1234567890".
                    KLT KLT_data = new KLT
                    {
                        ID_MAG = Configuration.StoreSymbol,
                        ID_KLT = data["IdKontrahenta"].ToString(),
                        ID_PLT = data["IdPlatnika"].ToString(),
                        ID_PRAC = data["IdHandlowca"].ToString(),
                        NAZWA = data["NazwaPelna"].ToString() == String.Empty ? data["NazwaSkrot"].ToString() : data["NazwaPelna"].ToString(),
                        SKROT = data["NazwaSkrot"].ToString() == String.Empty ? data["NazwaPelna"].ToString() : data["NazwaSkrot"].ToString(),
						MIASTO = data["Miejscowosc"].ToString() == String.Empty ? "BRAK" : data["Miejscowosc"].ToString(),
						KOD = data["KodPocztowy"].ToString() == String.Empty ? "00000" : data["KodPocztowy"].ToString(),
						ULICA = data["UlicaLokal"].ToString() == String.Empty ? "BRAK" : data["UlicaLokal"].ToString(),
						NIP = data["NIP"].ToString().Replace("-", "") == String.Empty ? "0000000000" : data["NIP"].ToString().Replace("-", ""),
                        ST_MOB = 1,
                        WSK_DOMYSLNY = 1

                    };
                    _dataKLT.Add(KLT_data);
                }

                // Dodanie sprzedaży detalicznej
                KLT KLT_sprzedaz_detaliczna = new KLT
                {
                    ID_MAG = Configuration.StoreSymbol,
                    ID_KLT = "1",
                    ID_PLT = "1",
                    ID_PRAC = "0",
                    NAZWA = "Sprzedaż detaliczna",
                    SKROT = "Sprzedaż detaliczna",
                    MIASTO = "BRAK",
                    KOD = "00000",
                    ULICA = "BRAK",
                    NIP = "0000000000",
                    ST_MOB = 1,
                    WSK_DOMYSLNY = 1

                };
                // Added once per call, after all database customers, so it is always the last of
                // the first pass's records.
                _dataKLT.Add(KLT_sprzedaz_detaliczna);

                data.Close();
            }
        }


		private void MapKLTM()
		{
			// Unlike MapKLTH, this query comes from the export settings, so ExportSettings must be
			// set first.
			string query = new SqlQueryGenerator(_exportSettings, "KLT2").Generate();

			using (SqlConnection conn = new SqlConnection(Configuration.ConnectionString))
			using (SqlCommand command = new SqlCommand(query, conn) { CommandTimeout = Configuration.ServerTimeout })  
			{
				conn.Open();
				var data = command.ExecuteReader();

				while (data.Read())
				{
					// Warehouse ids are offset by 1000000 to form the customer and payer ids;
					// warehouse 7 becomes "1000007". int.Parse throws on a null or non-numeric id,
					// which ends the whole mapping. The tax id is the company's own, and postcodes
					// lose their dashes, so "00-950" becomes "00950".
					KLT2 KLT_data = new KLT2
					{
						ID_MAG = Configuration.StoreSymbol,
						ID_KLT = (int.Parse(data["IdMagazynu"].ToString()) + 1000000).ToString(),
						ID_PLT = (int.Parse(data["IdMagazynu"].ToString()) + 1000000).ToString(),
						ID_PRAC = "0",
						NAZWA = data["Nazwa"].ToString(),
						SKROT = data["Pole2Nazwa"].ToString(),
						MIASTO = data["Pole6Miasto"].ToString(),
						KOD = data["Pole5Kod"].ToString().Replace("-", ""),
						ULICA = data["Pole3Ulica"].ToString(),
						NIP = Configuration.CompanyNIP.Replace("-", ""),
						ST_MOB = 1,
						WSK_DOMYSLNY = 1

					};
					_dataKLT.Add(KLT_data);
				}
				data.Close();
			}
		}

    }
}

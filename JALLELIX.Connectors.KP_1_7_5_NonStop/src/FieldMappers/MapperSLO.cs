/*
 * Collects SLO dictionary entries for payment forms, manufacturers and units into one list and
 * merges it into the "SLO" key of the shared export dictionary. Payment forms and units come from
 * SQL text produced by SqlQueryGenerator. Each query opens its own connection from
 * Configuration.ConnectionString, and every row is tagged with the store symbol and a NAZWA_POLA
 * field name. The helpers append to the _dataSLO field, so they only work after MapJallelixFields
 * has recreated that list.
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
using System.Linq;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FieldMappers
{
    public class MapperSLO : IFieldMapper
    {
        private ExportSettingsType _exportSettings;
        /// <summary>
        /// Shared working list between MapJallelixFields and the Map_ helpers; it stays null until
        /// the first mapping call.
        /// </summary>
        private List<object> _dataSLO = null;

        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // A fresh list per call keeps records from an earlier run out of this export.
            _dataSLO = new List<object>();
            // Order matters: payment forms go in first, then the manufacturer entries, then units,
            // and MapJallelixFields only ever adds to the end of the list.
            Map_ID_FOR_PLT();
            // Manufacturer entries use the same value as identifier and name and are added without
            // a duplicate check, so a DefaultManufacturer of "KPKON" produces two equal entries.
            SLO ID_PROD = new SLO { ID_MAG = Configuration.StoreSymbol, NAZWA_POLA = "ID_PROD", IDENTYFIKATOR = Configuration.DefaultManufacturer, NAZWA = Configuration.DefaultManufacturer };
            _dataSLO.Add(ID_PROD);

			ID_PROD = new SLO { ID_MAG = Configuration.StoreSymbol, NAZWA_POLA = "ID_PROD", IDENTYFIKATOR = "KPKON", NAZWA = "KPKON" };
			_dataSLO.Add(ID_PROD);

			Map_ID_JED();

			// If another mapper already created "SLO", these records are appended, and the
			// duplicate checks only ever looked inside _dataSLO.
			if (!exportedData.ContainsKey("SLO"))
                exportedData.Add("SLO", _dataSLO);
            else
                exportedData["SLO"].AddRange(_dataSLO);
        }


		private void Map_ID_JED()
        {
            // The reader below expects the columns IdJednostki and Skrot from this query.
            string query = new SqlQueryGenerator("SLO_ID_JED").Generate();

            using (SqlConnection conn = new SqlConnection(Configuration.ConnectionString))
            using (SqlCommand command = new SqlCommand(query, conn))
            {
                conn.Open();
                var data = command.ExecuteReader();

                while (data.Read())
                {
                    // Unit id becomes the identifier, and the short form becomes the display name.
                    SLO ID_JED = new SLO { ID_MAG = Configuration.StoreSymbol, NAZWA_POLA = "ID_JED", IDENTYFIKATOR = data["IdJednostki"].ToString(), NAZWA = data["Skrot"].ToString() };
                    // The check runs against everything already in the list, including payment
                    // forms and manufacturers.
                    if (!ListContainsChecker.Contains<SLO>(ref _dataSLO, ID_JED))
                        _dataSLO.Add(ID_JED);
                }

                data.Close();
            }
        }


		/// <summary>
		/// Never called from MapJallelixFields; if it is wired in, it throws when exportedData has
		/// no "ASO" key or when an element is not an ASO.
		/// </summary>
		private void Map_ID_PROD(ref Dictionary<string, List<object>> exportedData)
        {
            foreach (var dataElement in exportedData["ASO"])
            {
                ASO aso = dataElement as ASO;
                SLO ID_PROD = new SLO { ID_MAG = aso.ID_MAG, NAZWA_POLA = "ID_PROD", IDENTYFIKATOR = aso.ID_PROD, NAZWA = aso.ID_PROD };
                if (!ListContainsChecker.Contains<SLO>(ref _dataSLO, ID_PROD))
                    _dataSLO.Add(ID_PROD);
            }
        }


		private void Map_ID_FOR_PLT()
        {
            string query = new SqlQueryGenerator("SLO_ID_FOR_PLT").Generate();
            using (SqlConnection conn = new SqlConnection(Configuration.ConnectionString))
            using (SqlCommand command = new SqlCommand(query, conn))
            {
                conn.Open();
                var data = command.ExecuteReader();

                while (data.Read())
                {
                    // The payment form name serves as both identifier and display name.
                    SLO ID_FOR_PLT = new SLO { ID_MAG = Configuration.StoreSymbol, NAZWA_POLA = "ID_FOR_PLT", IDENTYFIKATOR = data["NazwaFormy"].ToString(), NAZWA = data["NazwaFormy"].ToString() };
                    if (!_dataSLO.Contains(ID_FOR_PLT))
                        _dataSLO.Add(ID_FOR_PLT);
                }
                data.Close();

                // A fixed "0" payment form is added after the database rows unless an equal entry
                // is already present.
                SLO ID_FOR_PLT2 = new SLO { ID_MAG = Configuration.StoreSymbol, NAZWA_POLA = "ID_FOR_PLT", IDENTYFIKATOR = "0", NAZWA = "0" };
                if (!_dataSLO.Contains(ID_FOR_PLT2))
                    _dataSLO.Add(ID_FOR_PLT2);
            }
        }

        public ExportSettingsType ExportSettings
        {
            set
            {
                _exportSettings = value;
            }
        }
    }
}

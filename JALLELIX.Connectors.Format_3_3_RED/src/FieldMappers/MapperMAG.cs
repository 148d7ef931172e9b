/*
 * Fills a MAG record from configuration values, wraps it in a one-element list and adds that list
 * to the shared exportedData dictionary under the "MAG" key when the key is not there yet.
 */
using System.Collections.Generic;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
	/// <summary>
	/// Builds the single warehouse details record (MAG) purely from configuration, with no database
	/// access.
	/// </summary>
	public class MapperMAG : IFieldMapper
	{
		private ExportSettingsType _exportSettings;
		public ExportSettingsType ExportSettings
		{
			set { _exportSettings = value; }
		}

		public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
		{
			// ID_MAG takes StoreSymbol directly, with no fallback to StoreSymbolAlternative.
			// KODOWANIE is fixed to UTF-8, and SKROT repeats CompanyName.
			MAG mag = new MAG
			{
				EMAIL = Configuration.Email,
				FAX = Configuration.Fax,
				ID_DYST = Configuration.DistributorCode,
				ID_MAG = Configuration.StoreSymbol,
				KOD = Configuration.StorePostCode,
				KODOWANIE = "UTF-8",
				MIASTO = Configuration.StorePlace,
				NAZWA = Configuration.CompanyName,
				NIP = Configuration.CompanyNIP,
				NR_LOK = Configuration.StoreNo,
				SKROT = Configuration.CompanyName,
				TEL = Configuration.Tel,
				ULICA = Configuration.StoreStreet
			};

			List<object> list = new List<object>();
			list.Add(mag);

			// The list holds exactly one record, so this always logs 1.
			JallelixLogger.Trace("MAG - rows number: " + list.Count.ToString());

			// An existing MAG entry is kept.
			if (!exportedData.ContainsKey("MAG"))
			{
				exportedData.Add("MAG", list);
			}
		}
	}
}

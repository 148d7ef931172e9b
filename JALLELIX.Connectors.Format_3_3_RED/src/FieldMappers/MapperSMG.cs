/*
 * Derives one stock record ("SMG") from each ASO record, stamped with the current time. The net
 * value is STAN_PP times CENA_NETTO, so 4 units at 2.50 give 10.00. The list is stored under "SMG"
 * unless that key already exists.
 */
using System.Collections.Generic;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using System;
using JALLELIX.Common.Helpers;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
	public class MapperSMG : IFieldMapper
	{
		private ExportSettingsType _exportSettings;

		public ExportSettingsType ExportSettings
		{
			set { _exportSettings = value; }
		}

		public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
		{
			List<object> smg = new List<object>();

			// exportedData["ASO"] throws if that section has not been mapped yet, so the ASO
			// mapper must run before this one.
			foreach (ASO aso in exportedData["ASO"])
			{
				SMG smgElement = new SMG
				{
					ID_MAG = aso.ID_MAG,
					ID_ASO = aso.ID_ASO,
					DATA_STANU = DateTime.Now,
					STAN = aso.STAN_PP,
					ID_PROD = aso.ID_PROD,
					ID_JED = aso.ID_JED,
					WART_NETTO = aso.STAN_PP * aso.CENA_NETTO,
					ID_WALUTA = aso.ID_WALUTA
				};

				smg.Add(smgElement);
			}
			JallelixLogger.Trace("SMG - rows number: " + smg.Count.ToString());

			// An existing "SMG" list is kept, and the records built here are then dropped.
			if (!exportedData.ContainsKey("SMG"))
			{
				exportedData.Add("SMG", smg);
			}
		}
	}
}

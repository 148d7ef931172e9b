/*
 * DataOd and DataDo hold an export date range as settable properties. Each helper builds the same
 * Producent key, runs a single-value query through SqlHelper.Instance.GetScalar, parses the
 * returned text as a date, and falls back to a fixed date on any failure.
 */
namespace JALLELIX.Common.Types
{
    using JALLELIX.Common;
    using JALLELIX.Common.Helpers;
    using System;

    /// <summary>
    /// The two private helpers read the newest JALLELIX_ASK_Header range for this connector version and
    /// default manufacturer.
    /// </summary>
    public class DatyExportu
    {
        public System.DateTime DataOd { get; set; }
        public System.DateTime DataDo { get; set; }

        private DateTime DataExOd()
        {
            // The key is the connector version text, one space, and then the default manufacturer
            // text.
            string ver = JallelixConf.Configuration.ConnectorVersion.ToString() + " " + JallelixConf.Configuration.DefaultManufacturer.ToString();
            // Single quotes in the key are doubled so it stays inside one SQL string literal.
            string sqlBegin = string.Format("select TOP 1 data_od from JALLELIX_ASK_Header where Producent = '{0}' order by RecordCreateDate desc ", ver.Replace("'", "''"));
            DateTime dataOd = DateTime.Parse("2010-01-01T00:00:01-0:01");
            try
            {
                // A null scalar throws on ToString and text that is not a date throws in Parse,
                // which uses the current culture. In either case the catch restores the fallback
                // date.
                dataOd = DateTime.Parse(SqlHelper.Instance.GetScalar(sqlBegin).ToString());
            }
            catch (Exception)
            {
                dataOd = DateTime.Parse("2010-01-01T00:00:01-0:01");
            }
            return dataOd;
        }

        private DateTime DataExDo()
        {
            string ver = JallelixConf.Configuration.ConnectorVersion.ToString() + " " + JallelixConf.Configuration.DefaultManufacturer.ToString();
            string sqlEnd = string.Format("select TOP 1 data_do from JALLELIX_ASK_Header where Producent = '{0}' order by RecordCreateDate desc ", ver.Replace("'", "''"));
            DateTime dataDo = DateTime.Parse("2010-01-01T00:00:01-0:01");
            try
            {
                dataDo = DateTime.Parse(SqlHelper.Instance.GetScalar(sqlEnd).ToString());
            }
            catch (Exception)
            {
                dataDo = DateTime.Parse("2010-01-01T00:00:01-0:01");
            }
            return dataDo;
        }
    }
}

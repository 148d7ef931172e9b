/*
 * Looks up a unit's Id_jednostki in the jednostka table by company id and short name, through the
 * shared SqlHelper instance, and returns it as a long.
 */
using JALLELIX.Common.Helpers;
using System;
using System.Data.SqlClient;

namespace JALLELIX.Common.FieldMappersSolutions
{
    /// <summary>
    /// Mapowanie jednostek 
    /// </summary>
    public class UnitMappers_ID_JED
    {
        /// <summary>
        /// Metoda zwraca Id_jednostki dla konkretnego skrotu
        /// </summary>
        /// <param name="idfirmy"></param>
        /// <param name="skrotjednostki"></param>
        /// <returns></returns>
        public static long MapujJednostki(string idfirmy, string skrotjednostki)
        {
            try
            {
                string cmdText = @"select top 1 Id_jednostki from jednostka where id_firmy=@idfirmy and skrot=@skrot";
                // Null arguments are sent as empty strings. When no row matches, GetScalar yields
                // null and the ToString call throws before Int64.Parse runs.
                return System.Int64.Parse(SqlHelper.Instance.GetScalar(cmdText,
                    new SqlParameter("@idfirmy", idfirmy ?? string.Empty),
                    new SqlParameter("@skrot", skrotjednostki ?? string.Empty)).ToString());
            }
            catch(Exception)
            {
                throw;
            }
        }
    }
}

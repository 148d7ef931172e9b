/*
 * Looks up a warehouse ID by its symbol through the shared SqlHelper, turning any failure into one
 * generic error.
 */
using JALLELIX.Common.Helpers;
using System;
using System.Data.SqlClient;

namespace JALLELIX.Common.FieldMappersSolutions
{
    public class StoreSymbol_ID_MAG
    {
        public static long PodajIdMagazynu(string symbol)
        {
            string cmdText;

            try
            {
                cmdText = @"select top 1 ID_MAGAZYNU from MAGAZYN where SYMBOL=@symbol";
                // No matching row makes GetScalar return null, so ToString throws; connection
                // errors are also replaced by this message.
                return System.Int64.Parse(SqlHelper.Instance.GetScalar(cmdText,
                    new SqlParameter("@symbol", symbol ?? string.Empty)).ToString());
            }
            catch(Exception)
            {
                throw new Exception("Błędny symbol magazynu!");
            }
        }

    }
}

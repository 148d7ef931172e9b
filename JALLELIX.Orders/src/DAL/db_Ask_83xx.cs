using System;
using System.Data;
using System.Data.SqlClient;
using JALLELIX.Orders.Types;

namespace JALLELIX.Orders.DAL
{
  /// <summary>
  /// Wrappers for recording an inquiry (ASK) and its items under the caller's transaction.
  /// </summary>
  public class db_Ask_83xx
  {
        /// <summary>
        /// Registers an inquiry for a firm with its period; the dates are sent as DateTime, so
        /// the procedure receives a datetime type for them.
        /// </summary>
        public static void JALLELIX_DodajAsk(SqlContext sqlContext, long id_firmy, string id_ask, DateTime data_od, DateTime data_do, string producent)
    {
      SqlCommand sqlCommand = new SqlCommand { CommandText = "JALLELIX_DodajAsk", CommandType = CommandType.StoredProcedure, Connection = sqlContext.Connection, Transaction = sqlContext.Transaction };

      sqlCommand.Parameters.AddWithValue("@IdFirmy", id_firmy);
      sqlCommand.Parameters.AddWithValue("@ID_ASK", id_ask);
      sqlCommand.Parameters.AddWithValue("@DATA_OD", data_od);
      sqlCommand.Parameters.AddWithValue("@data_do", data_do);
      sqlCommand.Parameters.AddWithValue("@PRODUCENT", producent);
       
      sqlCommand.ExecuteNonQuery();
    }

        public static void JALLELIX_DodajPozycjeAsk(SqlContext sqlContext, string id_ask, long id_artykulu, string id_mag, string id_kat_aso, string zrodlo_cel, string nazwa)
    {
      SqlCommand sqlCommand = new SqlCommand { CommandText = "JALLELIX_DodajPozycjeAsk", CommandType = CommandType.StoredProcedure, Connection = sqlContext.Connection, Transaction = sqlContext.Transaction };

      sqlCommand.Parameters.AddWithValue("@ID_ASK", id_ask);
      // The article id is sent under the name @ID_ASO, so the procedure parameter name, not the C#
      // argument name, is what must match.
      sqlCommand.Parameters.AddWithValue("@ID_ASO", id_artykulu);
      sqlCommand.Parameters.AddWithValue("@ID_MAG", id_mag);
      sqlCommand.Parameters.AddWithValue("@ID_KAT_ASO", id_kat_aso);
      sqlCommand.Parameters.AddWithValue("@ZRODLO_CEL", zrodlo_cel);
      sqlCommand.Parameters.AddWithValue("@NAZWA", nazwa);
       
      sqlCommand.ExecuteNonQuery();
    }

  }
}

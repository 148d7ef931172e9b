/*
 * Sends an order header and its items to two stored procedures, each call being a single
 * ExecuteNonQuery bound to the caller's SqlContext connection and transaction. Both methods take
 * the same CompId, WarId, DateMod, DelInd, DocumentId and Number values, so each item carries the
 * identifying values of its header. Neither method returns an id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using JALLELIX.Orders.Types;

namespace JALLELIX.Orders.DAL
{
  public class db_Mobile_78xx
  {
        /// <summary>
        /// DateMod and IssueDate are sent as SQL datetime, and values below that type's range, such
        /// as DateTime.MinValue, throw SqlTypeException before the procedure runs. CustomerId is a
        /// decimal and goes as SQL decimal, not bigint.
        /// </summary>
        public static void KZ_DodajZamowienie_Mobile(SqlContext sqlContext, long CompId, long WarId, DateTime DateMod, int DelInd, string DocumentId, string Number, DateTime IssueDate, decimal WorthNet, decimal WorthGross, string Remarks, string UserId, decimal CustomerId)
    {
      SqlCommand sqlCommand = new SqlCommand { CommandText = "KZ_DodajZamowienie_Mobile", CommandType = CommandType.StoredProcedure, Connection = sqlContext.Connection, Transaction = sqlContext.Transaction };

      sqlCommand.Parameters.AddWithValue("@CompId", CompId);
      sqlCommand.Parameters.AddWithValue("@WarId", WarId);
      sqlCommand.Parameters.AddWithValue("@DateMod", DateMod);
      sqlCommand.Parameters.AddWithValue("@DelInd", DelInd);
      sqlCommand.Parameters.AddWithValue("@DocumentId", DocumentId);
      sqlCommand.Parameters.AddWithValue("@Number", Number);
      sqlCommand.Parameters.AddWithValue("@IssueDate", IssueDate);
      sqlCommand.Parameters.AddWithValue("@WorthNet", WorthNet);
      sqlCommand.Parameters.AddWithValue("@WorthGross", WorthGross);
      sqlCommand.Parameters.AddWithValue("@Remarks", Remarks);
      sqlCommand.Parameters.AddWithValue("@UserId", UserId);
      sqlCommand.Parameters.AddWithValue("@CustomerId", CustomerId);
       
      sqlCommand.ExecuteNonQuery();
    }

        /// <summary>
        /// Adds one item for the header identified by the same DocumentId and Number values.
        /// Ordinal goes as int and Quantity as decimal, with no check for duplicates or sign.
        /// </summary>
        public static void KZ_DodajPozycjeZamowienia_Mobile(SqlContext sqlContext, long CompId, long WarId, DateTime DateMod, int DelInd, string DocumentId, string Number, string ProductUniqueId, int Ordinal, decimal Quantity, string UnitId)
    {
      SqlCommand sqlCommand = new SqlCommand { CommandText = "KZ_DodajPozycjeZamowienia_Mobile", CommandType = CommandType.StoredProcedure, Connection = sqlContext.Connection, Transaction = sqlContext.Transaction };

      sqlCommand.Parameters.AddWithValue("@CompId", CompId);
      sqlCommand.Parameters.AddWithValue("@WarId", WarId);
      sqlCommand.Parameters.AddWithValue("@DateMod", DateMod);
      sqlCommand.Parameters.AddWithValue("@DelInd", DelInd);
      sqlCommand.Parameters.AddWithValue("@DocumentId", DocumentId);
      sqlCommand.Parameters.AddWithValue("@Number", Number);
      sqlCommand.Parameters.AddWithValue("@ProductUniqueId", ProductUniqueId);
      sqlCommand.Parameters.AddWithValue("@Ordinal", Ordinal);
      sqlCommand.Parameters.AddWithValue("@Quantity", Quantity);
      sqlCommand.Parameters.AddWithValue("@UnitId", UnitId);
       
      sqlCommand.ExecuteNonQuery();
    }

  }
}

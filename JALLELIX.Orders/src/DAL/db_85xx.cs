/*
 * Wraps five stored procedures for the order flow: create a header, refresh prices with an extra
 * id_kontr value, confirm, add lines, and total the order. Each runs as one ExecuteNonQuery on the
 * connection and transaction taken from the caller's SqlContext. Ids and sums come back only
 * through typed output parameters read after execution. The order id produced by
 * RM_DodajZamowienie_Server is the input every other method takes. The methods share no state
 * beyond the SqlContext, and none of them commits or rolls back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using JALLELIX.Orders.Types;

namespace JALLELIX.Orders.DAL
{
  /// <summary>
  /// A static-only class with no fields; every call creates a fresh SqlCommand on the shared
  /// SqlContext.
  /// </summary>
  public class db_85xx
  {
        /// <summary>
        /// Creates an order header and returns its id through id_zamowienia. Any exception from
        /// ExecuteNonQuery propagates before the out value is assigned.
        /// </summary>
        public static void RM_DodajZamowienie_Server(SqlContext sqlContext, long id_firmy, long id_kontrahenta, long id_magazynu, int typ, long data, long semafor, int trybrejestracji, string brutto_netto, int flaga_stanu, out long id_zamowienia)
    {
      SqlParameter id_zamowienia_DbParam;
      // Enlisting in sqlContext.Transaction is needed, because SqlClient rejects a command on a
      // connection with a pending local transaction unless the command carries that transaction.
      SqlCommand sqlCommand = new SqlCommand { CommandText = "RM_DodajZamowienie_Server", CommandType = CommandType.StoredProcedure, Connection = sqlContext.Connection, Transaction = sqlContext.Transaction };

      // The types are inferred from the CLR values: long becomes bigint, int becomes int and
      // string becomes nvarchar. A null string leaves that parameter unsent, so the procedure's
      // default is used.
      sqlCommand.Parameters.AddWithValue("@id_firmy", id_firmy);
      sqlCommand.Parameters.AddWithValue("@id_kontrahenta", id_kontrahenta);
      sqlCommand.Parameters.AddWithValue("@id_magazynu", id_magazynu);
      sqlCommand.Parameters.AddWithValue("@typ", typ);
      sqlCommand.Parameters.AddWithValue("@data", data);
      sqlCommand.Parameters.AddWithValue("@semafor", semafor);
      sqlCommand.Parameters.AddWithValue("@trybrejestracji", trybrejestracji);
      sqlCommand.Parameters.AddWithValue("@brutto_netto", brutto_netto);
      sqlCommand.Parameters.AddWithValue("@flaga_stanu", flaga_stanu);

      // The BigInt type is declared explicitly because an output parameter has no value for
      // AddWithValue to infer from.
      id_zamowienia_DbParam = new SqlParameter { ParameterName = "@id_zamowienia", Direction = ParameterDirection.Output, SqlDbType = SqlDbType.BigInt, IsNullable = false };
      sqlCommand.Parameters.Add(id_zamowienia_DbParam);
        
      sqlCommand.ExecuteNonQuery();
      // If the procedure sets the output to 7, id_zamowienia is 7. If the output is left NULL,
      // DBNull reaches Convert.ToInt64 and it throws.
      id_zamowienia = Convert.ToInt64(id_zamowienia_DbParam.Value);
    }

      public static void RM_UstawCenyAktualne(SqlContext sqlContext, long id_zamowienia, int id_sesji, int uzycie,long id_kontr)
    {
      SqlCommand sqlCommand = new SqlCommand { CommandText = "RM_UstawCenyAktualne", CommandType = CommandType.StoredProcedure, Connection = sqlContext.Connection, Transaction = sqlContext.Transaction };

      sqlCommand.Parameters.AddWithValue("@ID_ZAMOWIENIA", id_zamowienia);
      sqlCommand.Parameters.AddWithValue("@ID_SESJI", id_sesji);
      sqlCommand.Parameters.AddWithValue("@UZYCIE", uzycie);
	  // id_kontr is sent as bigint, and its position is irrelevant since parameters bind by name.
	  sqlCommand.Parameters.AddWithValue("@ID_KONTR", id_kontr);
       
	  sqlCommand.ExecuteNonQuery();
    }

        /// <summary>
        /// Confirms the order with 29 named inputs and no outputs, so the only failure signal is a
        /// SqlException from ExecuteNonQuery.
        /// </summary>
        public static void RM_ZatwierdzZamowienie_Server(SqlContext sqlContext, long id_zamowienia, long id_kontrahenta, int id_typu, string numer, string num_format, int num_okresnumeracji, int num_auto, int num_niezalezny, int autonumer, long id_firmy, long id_mag, long data, long data_realizacji, decimal zaliczka, int priorytet, int auto_rezerwacja, string nr_zam_klienta, int typ, int id_pracownika, decimal przelicznik_wal, long data_kurs_wal, string sym_wal, int dok_wal, int flaga_stanu, int trybrejestracji, decimal rabat_narzut, int znak_rabatu, string uwagi, string informacje_dodatkowe)
    {
      SqlCommand sqlCommand = new SqlCommand { CommandText = "RM_ZatwierdzZamowienie_Server", CommandType = CommandType.StoredProcedure, Connection = sqlContext.Connection, Transaction = sqlContext.Transaction };

      sqlCommand.Parameters.AddWithValue("@ID_ZAMOWIENIA", id_zamowienia);
      sqlCommand.Parameters.AddWithValue("@ID_KONTRAHENTA", id_kontrahenta);
      sqlCommand.Parameters.AddWithValue("@ID_TYPU", id_typu);
      sqlCommand.Parameters.AddWithValue("@NUMER", numer);
      sqlCommand.Parameters.AddWithValue("@NUM_FORMAT", num_format);
      sqlCommand.Parameters.AddWithValue("@NUM_OKRESNUMERACJI", num_okresnumeracji);
      sqlCommand.Parameters.AddWithValue("@NUM_AUTO", num_auto);
      sqlCommand.Parameters.AddWithValue("@NUM_NIEZALEZNY", num_niezalezny);
      sqlCommand.Parameters.AddWithValue("@AUTONUMER", autonumer);
      sqlCommand.Parameters.AddWithValue("@ID_FIRMY", id_firmy);
      sqlCommand.Parameters.AddWithValue("@ID_MAG", id_mag);
      // DATA, DATA_REALIZACJI and DATA_KURS_WAL are long values and go as bigint, so no datetime
      // conversion happens on the client.
      sqlCommand.Parameters.AddWithValue("@DATA", data);
      sqlCommand.Parameters.AddWithValue("@DATA_REALIZACJI", data_realizacji);
      // zaliczka, przelicznik_wal and rabat_narzut go as SQL decimal, with precision and scale
      // derived from each value.
      sqlCommand.Parameters.AddWithValue("@ZALICZKA", zaliczka);
      sqlCommand.Parameters.AddWithValue("@PRIORYTET", priorytet);
      sqlCommand.Parameters.AddWithValue("@AUTO_REZERWACJA", auto_rezerwacja);
      sqlCommand.Parameters.AddWithValue("@NR_ZAM_KLIENTA", nr_zam_klienta);
      sqlCommand.Parameters.AddWithValue("@TYP", typ);
      sqlCommand.Parameters.AddWithValue("@ID_PRACOWNIKA", id_pracownika);
      sqlCommand.Parameters.AddWithValue("@PRZELICZNIK_WAL", przelicznik_wal);
      sqlCommand.Parameters.AddWithValue("@DATA_KURS_WAL", data_kurs_wal);
      sqlCommand.Parameters.AddWithValue("@SYM_WAL", sym_wal);
      sqlCommand.Parameters.AddWithValue("@DOK_WAL", dok_wal);
      sqlCommand.Parameters.AddWithValue("@FLAGA_STANU", flaga_stanu);
      sqlCommand.Parameters.AddWithValue("@trybrejestracji", trybrejestracji);
      sqlCommand.Parameters.AddWithValue("@RABAT_NARZUT", rabat_narzut);
      sqlCommand.Parameters.AddWithValue("@ZNAK_RABATU", znak_rabatu);
      sqlCommand.Parameters.AddWithValue("@UWAGI", uwagi);
      sqlCommand.Parameters.AddWithValue("@InformacjeDodatkowe", informacje_dodatkowe);
       
      sqlCommand.ExecuteNonQuery();
    }

        public static void RM_DodajPozycjeZamowienia_Server(SqlContext sqlContext, out long id_pozycji_zamowienia, long id_zamowienia, long id_artykulu, string kod_vat, decimal zamowiono, decimal zrealizowano, decimal zarezerwowano, decimal do_rezerwacji, decimal cena_netto, decimal cena_brutto, decimal cena_netto_wal, decimal cena_brutto_wal, decimal przelicznik, string jednostka, decimal narzut, string opis, int znak_narzutu, int trybrejestracji, long id_dostawy_rez)
    {
      SqlParameter id_pozycji_zamowienia_DbParam;
      SqlCommand sqlCommand = new SqlCommand { CommandText = "RM_DodajPozycjeZamowienia_Server", CommandType = CommandType.StoredProcedure, Connection = sqlContext.Connection, Transaction = sqlContext.Transaction };

      // The output parameter is registered before the inputs. That is fine because
      // stored-procedure parameters are matched by name, not position.
      id_pozycji_zamowienia_DbParam = new SqlParameter { ParameterName = "@ID_POZYCJI_ZAMOWIENIA", Direction = ParameterDirection.Output, SqlDbType = SqlDbType.BigInt, IsNullable = false };
      sqlCommand.Parameters.Add(id_pozycji_zamowienia_DbParam);
      sqlCommand.Parameters.AddWithValue("@ID_ZAMOWIENIA", id_zamowienia);
      sqlCommand.Parameters.AddWithValue("@ID_ARTYKULU", id_artykulu);
      sqlCommand.Parameters.AddWithValue("@KOD_VAT", kod_vat);
      sqlCommand.Parameters.AddWithValue("@ZAMOWIONO", zamowiono);
      sqlCommand.Parameters.AddWithValue("@ZREALIZOWANO", zrealizowano);
      sqlCommand.Parameters.AddWithValue("@ZAREZERWOWANO", zarezerwowano);
      sqlCommand.Parameters.AddWithValue("@DO_REZERWACJI", do_rezerwacji);
      sqlCommand.Parameters.AddWithValue("@CENA_NETTO", cena_netto);
      sqlCommand.Parameters.AddWithValue("@CENA_BRUTTO", cena_brutto);
      sqlCommand.Parameters.AddWithValue("@CENA_NETTO_WAL", cena_netto_wal);
      sqlCommand.Parameters.AddWithValue("@CENA_BRUTTO_WAL", cena_brutto_wal);
      sqlCommand.Parameters.AddWithValue("@PRZELICZNIK", przelicznik);
      sqlCommand.Parameters.AddWithValue("@JEDNOSTKA", jednostka);
      sqlCommand.Parameters.AddWithValue("@NARZUT", narzut);
      sqlCommand.Parameters.AddWithValue("@OPIS", opis);
      sqlCommand.Parameters.AddWithValue("@ZNAK_NARZUTU", znak_narzutu);
      sqlCommand.Parameters.AddWithValue("@TRYBREJESTRACJI", trybrejestracji);
      sqlCommand.Parameters.AddWithValue("@ID_DOSTAWY_REZ", id_dostawy_rez);
       
      sqlCommand.ExecuteNonQuery();
      // The unboxing cast relies on the BigInt output arriving as a boxed long. A NULL output
      // (DBNull) makes it throw InvalidCastException.
      id_pozycji_zamowienia = (long)id_pozycji_zamowienia_DbParam.Value;
    }

        /// <summary>
        /// Totals an order; all four sums come back as Money, with their fractional amounts.
        /// </summary>
        public static void RM_SumujZamowienie_Server(SqlContext sqlContext, long id_zamowienia, out decimal suma_netto, out decimal suma_brutto, out decimal suma_netto_wal, out decimal suma_brutto_wal)
    {
      SqlParameter suma_netto_DbParam;
      SqlParameter suma_brutto_DbParam;
      SqlParameter suma_netto_wal_DbParam;
      SqlParameter suma_brutto_wal_DbParam;
      // Only @ID_ZAMOWIENIA is an input. Everything else this call produces arrives through the
      // four Money outputs declared below.
      SqlCommand sqlCommand = new SqlCommand { CommandText = "RM_SumujZamowienie_Server", CommandType = CommandType.StoredProcedure, Connection = sqlContext.Connection, Transaction = sqlContext.Transaction };

      sqlCommand.Parameters.AddWithValue("@ID_ZAMOWIENIA", id_zamowienia);

      // Declaring SqlDbType.Money fixes how the value is returned. Money keeps four fractional
      // digits, so a server total of 12.3456 arrives as 12.3456m.
      suma_netto_DbParam = new SqlParameter { ParameterName = "@SUMA_NETTO", Direction = ParameterDirection.Output, SqlDbType = SqlDbType.Money, IsNullable = false };
      sqlCommand.Parameters.Add(suma_netto_DbParam);

      suma_brutto_DbParam = new SqlParameter { ParameterName = "@SUMA_BRUTTO", Direction = ParameterDirection.Output, SqlDbType = SqlDbType.Money, IsNullable = false };
      sqlCommand.Parameters.Add(suma_brutto_DbParam);

      suma_netto_wal_DbParam = new SqlParameter { ParameterName = "@SUMA_NETTO_WAL", Direction = ParameterDirection.Output, SqlDbType = SqlDbType.Money, IsNullable = false };
      sqlCommand.Parameters.Add(suma_netto_wal_DbParam);

      suma_brutto_wal_DbParam = new SqlParameter { ParameterName = "@SUMA_BRUTTO_WAL", Direction = ParameterDirection.Output, SqlDbType = SqlDbType.Money, IsNullable = false };
      sqlCommand.Parameters.Add(suma_brutto_wal_DbParam);
 
      // Output values are filled in once ExecuteNonQuery completes. A SqlException thrown here
      // leaves all four out arguments unassigned.
      sqlCommand.ExecuteNonQuery();
      // Outputs are read in the order they were declared, after ExecuteNonQuery; any of them being
      // DBNull makes Convert.ToDecimal throw.
      suma_netto = Convert.ToDecimal(suma_netto_DbParam.Value);
      suma_brutto = Convert.ToDecimal(suma_brutto_DbParam.Value);
      suma_netto_wal = Convert.ToDecimal(suma_netto_wal_DbParam.Value);
      suma_brutto_wal = Convert.ToDecimal(suma_brutto_wal_DbParam.Value);
    }

  }
}

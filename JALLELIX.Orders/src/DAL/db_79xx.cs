/*
 * Wraps four stored procedures that create an order header, refresh its prices, confirm it and add
 * order lines. Each one runs as a single ExecuteNonQuery on the connection and transaction carried
 * by the caller's SqlContext. Arguments flow into named parameters, and the two insert wrappers
 * return a new id through a BigInt output parameter. The order id returned by
 * RM_DodajZamowienie_Server is the key the other three methods take, so a caller needs it before
 * pricing, confirming or adding lines. Nothing here commits or rolls back; that is left to whoever
 * owns the SqlContext.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using JALLELIX.Orders.Types;

namespace JALLELIX.Orders.DAL
{
  /// <summary>
  /// Has only static methods and no fields. Each call builds its own SqlCommand, so the only state
  /// shared between calls is the SqlContext passed in.
  /// </summary>
  public class db_79xx
  {
        /// <summary>
        /// Creates an order header and hands back its database id through id_zamowienia. The long
        /// and int arguments, including data and semafor, are forwarded as bigint and int without
        /// any check here.
        /// </summary>
        public static void RM_DodajZamowienie_Server(SqlContext sqlContext, long id_firmy, long id_kontrahenta, long id_magazynu, int typ, long data, long semafor, int trybrejestracji, string brutto_netto, int flaga_stanu, out long id_zamowienia)
    {
      SqlParameter id_zamowienia_DbParam;
      // Setting Transaction is required: if the connection has a pending local transaction,
      // SqlClient refuses to run a command that is not enlisted in it.
      SqlCommand sqlCommand = new SqlCommand { CommandText = "RM_DodajZamowienie_Server", CommandType = CommandType.StoredProcedure, Connection = sqlContext.Connection, Transaction = sqlContext.Transaction };

      // AddWithValue infers the SQL type from the CLR type, so long goes as bigint and int as int.
      // A null string value means the parameter is not sent at all, so the procedure's default
      // applies, or it fails if there is none.
      sqlCommand.Parameters.AddWithValue("@id_firmy", id_firmy);
      sqlCommand.Parameters.AddWithValue("@id_kontrahenta", id_kontrahenta);
      sqlCommand.Parameters.AddWithValue("@id_magazynu", id_magazynu);
      sqlCommand.Parameters.AddWithValue("@typ", typ);
      sqlCommand.Parameters.AddWithValue("@data", data);
      sqlCommand.Parameters.AddWithValue("@semafor", semafor);
      sqlCommand.Parameters.AddWithValue("@trybrejestracji", trybrejestracji);
      sqlCommand.Parameters.AddWithValue("@brutto_netto", brutto_netto);
      sqlCommand.Parameters.AddWithValue("@flaga_stanu", flaga_stanu);

      // An output parameter has no value to infer from, so its SqlDbType must be given. Its place
      // in the collection does not matter, because stored-procedure parameters are bound by name.
      id_zamowienia_DbParam = new SqlParameter { ParameterName = "@id_zamowienia", Direction = ParameterDirection.Output, SqlDbType = SqlDbType.BigInt, IsNullable = false };
      sqlCommand.Parameters.Add(id_zamowienia_DbParam);
        
      // An error raised by the procedure comes back as a SqlException, and id_zamowienia is then
      // left unassigned. The affected-row count returned here is discarded.
      sqlCommand.ExecuteNonQuery();
      // Output values can be read as soon as ExecuteNonQuery returns. For example, if the
      // procedure sets @id_zamowienia to 1042, Value holds a boxed long 1042 and id_zamowienia
      // becomes 1042. A NULL arrives as DBNull, and Convert.ToInt64 then throws
      // InvalidCastException.
      id_zamowienia = Convert.ToInt64(id_zamowienia_DbParam.Value);
    }

        /// <summary>
        /// Runs the price procedure for an existing order. id_sesji and uzycie are forwarded as int
        /// and are not interpreted here.
        /// </summary>
        public static void RM_UstawCenyAktualne(SqlContext sqlContext, long id_zamowienia, int id_sesji, int uzycie)
    {
      SqlCommand sqlCommand = new SqlCommand { CommandText = "RM_UstawCenyAktualne", CommandType = CommandType.StoredProcedure, Connection = sqlContext.Connection, Transaction = sqlContext.Transaction };

      sqlCommand.Parameters.AddWithValue("@ID_ZAMOWIENIA", id_zamowienia);
      sqlCommand.Parameters.AddWithValue("@ID_SESJI", id_sesji);
      sqlCommand.Parameters.AddWithValue("@UZYCIE", uzycie);
       
      sqlCommand.ExecuteNonQuery();
    }

        /// <summary>
        /// Confirms an order by sending 29 input parameters and reading nothing back, so success
        /// shows only as the absence of a SqlException. The flag-like values such as num_auto,
        /// autonumer and auto_rezerwacja travel as int, not bit.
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
      // data, data_realizacji and data_kurs_wal travel as bigint, not datetime, so whatever
      // encoding the caller uses reaches the procedure unchanged.
      sqlCommand.Parameters.AddWithValue("@DATA", data);
      sqlCommand.Parameters.AddWithValue("@DATA_REALIZACJI", data_realizacji);
      // Decimal arguments such as zaliczka, przelicznik_wal and rabat_narzut are sent as SQL
      // decimal, with precision and scale taken from the value itself.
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

        /// <summary>
        /// Adds one line to the order given by id_zamowienia and returns the new line's id. The
        /// quantities and the net and gross prices, in both base and foreign currency, are passed
        /// as given; nothing here checks them against each other.
        /// </summary>
        public static void RM_DodajPozycjeZamowienia_Server(SqlContext sqlContext, out long id_pozycji_zamowienia, long id_zamowienia, long id_artykulu, string kod_vat, decimal zamowiono, decimal zrealizowano, decimal zarezerwowano, decimal do_rezerwacji, decimal cena_netto, decimal cena_brutto, decimal cena_netto_wal, decimal cena_brutto_wal, decimal przelicznik, string jednostka, decimal narzut, string opis, int znak_narzutu, int trybrejestracji, long id_dostawy_rez)
    {
      SqlParameter id_pozycji_zamowienia_DbParam;
      SqlCommand sqlCommand = new SqlCommand { CommandText = "RM_DodajPozycjeZamowienia_Server", CommandType = CommandType.StoredProcedure, Connection = sqlContext.Connection, Transaction = sqlContext.Transaction };

      // This output parameter is added ahead of the inputs, unlike in the header insert. The order
      // is harmless because binding is by name.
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
      // This is an unboxing cast rather than Convert. It works because a BigInt output comes back
      // as a boxed long, and it throws InvalidCastException if the procedure leaves the output
      // NULL.
      id_pozycji_zamowienia = (long)id_pozycji_zamowienia_DbParam.Value;
    }
  }
}

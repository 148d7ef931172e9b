/*
 * Calls three stored procedures that create an order header, confirm it, and add one order line,
 * mapping each C# argument to a named procedure parameter. Each method builds a SqlCommand on the
 * connection and transaction carried by the SqlContext it receives. Calls made with one context
 * therefore run inside the same transaction, and the caller opens, commits or rolls it back. The
 * order id returned by RM_DodajZamowienie_Server through its out parameter is the value that the
 * other two methods take as id_zamowienia.
 */
using JALLELIX.Common.Helpers;
using JALLELIX.Orders.Types;
using System;
using System.Data;
using System.Data.SqlClient;

namespace JALLELIX.Orders.DAL
{
    /// <summary>
    /// Holds only static methods and keeps no state; everything a call needs comes through the
    /// SqlContext argument.
    /// </summary>
    public class db_74xx
    {
        #region RM_DodajZamowienie_Server
        /// <summary>
        ///  procedura dodająca zamówienie
        /// </summary>

        public static void RM_DodajZamowienie_Server(SqlContext sqlContext,
            long id_firmy,
            long id_kontrahenta,
            long id_magazynu,
            int typ,
            long data,
            long semafor,
            int trybrejestracji,
            string brutto_netto,
            int flaga_stanu,
            out long id_zamowienia
            )
        {
            // The context's connection must already be open. SqlClient also needs Transaction set
            // whenever that connection has a pending local transaction, or ExecuteNonQuery throws.
            SqlCommand sqlCommand = new SqlCommand("RM_DodajZamowienie_Server", sqlContext.Connection)
            {
                Transaction = sqlContext.Transaction,
                CommandType = CommandType.StoredProcedure,
            };
            // AddWithValue infers the SQL type from the C# type: long becomes bigint, int becomes
            // int, and string becomes nvarchar. Procedure parameters are bound by name, not by
            // position.
            sqlCommand.Parameters.AddWithValue("@id_firmy", id_firmy);
            sqlCommand.Parameters.AddWithValue("@id_kontrahenta", id_kontrahenta);
            sqlCommand.Parameters.AddWithValue("@id_magazynu", id_magazynu);
            sqlCommand.Parameters.AddWithValue("@typ", typ);
            sqlCommand.Parameters.AddWithValue("@data", data);
            sqlCommand.Parameters.AddWithValue("@semafor", semafor);
            sqlCommand.Parameters.AddWithValue("@trybrejestracji", trybrejestracji);
            // If a string argument is null, SqlClient treats the parameter as not supplied, so the
            // procedure falls back to its default or fails. The same applies to every string
            // argument in this class.
            sqlCommand.Parameters.AddWithValue("@brutto_netto", brutto_netto);
            sqlCommand.Parameters.AddWithValue("@flaga_stanu", flaga_stanu);
            // An output parameter has no value to infer a type from, so BigInt is set explicitly
            // to match the long read back below.
            SqlParameter id_zamowienia_Param = new SqlParameter()
            {
                ParameterName = "@id_zamowienia",
                Direction = ParameterDirection.Output,
                SqlDbType = SqlDbType.BigInt,
                IsNullable = false
            };
            sqlCommand.Parameters.Add(id_zamowienia_Param);
            // The output parameter's Value is filled only after the procedure has run.
            sqlCommand.ExecuteNonQuery();

            // If the procedure leaves the output NULL, Convert.ToInt64 gets DBNull and throws
            // InvalidCastException, so a missing id is never returned as 0.
            id_zamowienia = Convert.ToInt64(id_zamowienia_Param.Value);
        }
        #endregion

        #region RM_ZatwierdzZamowienie_Server
        /// <summary>
        /// Takes the id produced by RM_DodajZamowienie_Server along with numbering, date, currency
        /// and discount settings. Nothing is returned, so the outcome shows only as database
        /// changes or a thrown SqlException.
        /// </summary>
        public static void RM_ZatwierdzZamowienie_Server(SqlContext sqlContext,
            long id_zamowienia,
            long id_kontrahenta,
            int id_typu,
            string numer,
            string num_format,
            int num_okresnumeracji,
            int num_auto,
            int num_niezalezny,
            int autonumer,
            long id_firmy,
            long id_mag,
            long data,
            long data_realizacji,
            decimal zaliczka,
            int priorytet,
            int auto_rezerwacja,
            string nr_zam_klienta,
            int typ,
            int id_pracownika,
            decimal przelicznik_wal,
            long data_kurs_wal,
            string sym_wal,
            int dok_wal,
            int flaga_stanu,
            int trybrejestracji,
            decimal rabat_narzut,
            int znak_rabatu,
            string uwagi
            )
        {
            SqlCommand sqlCommand = new SqlCommand("RM_ZatwierdzZamowienie_Server", sqlContext.Connection)
            {
                Transaction = sqlContext.Transaction,
                CommandType = CommandType.StoredProcedure,
            };
            sqlCommand.Parameters.AddWithValue("@ID_ZAMOWIENIA", id_zamowienia);
            sqlCommand.Parameters.AddWithValue("@ID_KONTRAHENTA", id_kontrahenta);
            sqlCommand.Parameters.AddWithValue("@ID_TYPU", id_typu);
            // numer, num_format, nr_zam_klienta, sym_wal and uwagi are strings, so a null for any
            // of them is sent as an unsupplied parameter.
            sqlCommand.Parameters.AddWithValue("@NUMER", numer);
            sqlCommand.Parameters.AddWithValue("@NUM_FORMAT", num_format);
            sqlCommand.Parameters.AddWithValue("@NUM_OKRESNUMERACJI", num_okresnumeracji);
            sqlCommand.Parameters.AddWithValue("@NUM_AUTO", num_auto);
            sqlCommand.Parameters.AddWithValue("@NUM_NIEZALEZNY", num_niezalezny);
            sqlCommand.Parameters.AddWithValue("@AUTONUMER", autonumer);
            sqlCommand.Parameters.AddWithValue("@ID_FIRMY", id_firmy);
            sqlCommand.Parameters.AddWithValue("@ID_MAG", id_mag);
            sqlCommand.Parameters.AddWithValue("@DATA", data);
            sqlCommand.Parameters.AddWithValue("@DATA_REALIZACJI", data_realizacji);
            // Decimal arguments get their precision and scale from the value itself, and SQL
            // Server converts them to the procedure's declared types.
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

            // Nothing is read back, so any change made by the procedure is seen only through later
            // queries.
            sqlCommand.ExecuteNonQuery();
        }
        #endregion

        #region RM_DodajPozycjeZamowienia_Server
        /// <summary>
        /// procedura dodajaca pojedyncza pozycje zamówienia
        /// </summary>
        public static void RM_DodajPozycjeZamowienia_Server(SqlContext sqlContext,
            out long id_pozycji_zamowienia,
            long id_zamowienia,
            long id_artykulu,
            string kod_vat,
            decimal zamowiono,
            decimal zrealizowano,
            decimal zarezerwowano,
            decimal do_rezerwacji,
            decimal cena_netto,
            decimal cena_brutto,
            decimal cena_netto_wal,
            decimal cena_brutto_wal,
            decimal przelicznik,
            string jednostka,
            decimal narzut,
            string opis,
            int znak_narzutu,
            int trybrejestracji,
            long id_dostawy_rez
            )
        {
            // Same command setup as above: it runs on the context's connection and transaction, so
            // the new line joins the caller's unit of work.
            SqlCommand sqlCommand = new SqlCommand("RM_DodajPozycjeZamowienia_Server", sqlContext.Connection)
            {
                Transaction = sqlContext.Transaction,
                CommandType = CommandType.StoredProcedure,
            };
            // The output parameter is added before the inputs, which is harmless because stored
            // procedure parameters are matched by name.
            SqlParameter id_pozycji_zamowienia_Param = new SqlParameter()
            {
                ParameterName = "@ID_POZYCJI_ZAMOWIENIA",
                Direction = ParameterDirection.Output,
                SqlDbType = SqlDbType.BigInt,
                IsNullable = false
            };
            sqlCommand.Parameters.Add(id_pozycji_zamowienia_Param);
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
            // This is a direct unboxing cast. It works because a BigInt output comes back as a
            // boxed long, and it throws InvalidCastException if the procedure returns NULL.
            id_pozycji_zamowienia = (Int64)id_pozycji_zamowienia_Param.Value;
        }
        #endregion
    }
}

/*
 * Wraps the stored procedures that build an order in the database. Creating the header and adding
 * an item each hand back a bigint id through an output parameter. The other two calls only execute
 * and return nothing. Each method builds a fresh SqlCommand on the SqlContext's connection and
 * transaction, so a caller can run them in sequence and commit or roll back as one unit. The order
 * id returned by the header call is what the item, price and submit calls need.
 */
using JALLELIX.Common;
using JALLELIX.Orders.Types;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace JALLELIX.Orders.DAL
{
		public class db_77xx
	{

		public static void RM_DodajZamowienie_Server( SqlContext sqlContext, long id_firmy, long id_kontrahenta, long id_magazynu, int typ, long data, long semafor, int trybrejestracji, string brutto_netto, int flaga_stanu, out long id_zamowienia)
		{
			SqlCommand sqlCmd = new SqlCommand("RM_DodajZamowienie_Server", sqlContext.Connection);
			// When the context's transaction is null, the command runs in autocommit mode and each
			// procedure's writes stand on their own.
			sqlCmd.Transaction = sqlContext.Transaction;
			sqlCmd.CommandType = CommandType.StoredProcedure;
			sqlCmd.Parameters.AddWithValue("@id_firmy", id_firmy);
			sqlCmd.Parameters.AddWithValue("@id_kontrahenta", id_kontrahenta);
			sqlCmd.Parameters.AddWithValue("@id_magazynu", id_magazynu);
			sqlCmd.Parameters.AddWithValue("@typ", typ);
			// The date travels as a long and binds as bigint, and its encoding is left to the
			// procedure.
			sqlCmd.Parameters.AddWithValue("@data", data);
			sqlCmd.Parameters.AddWithValue("@semafor", semafor);
			sqlCmd.Parameters.AddWithValue("@trybrejestracji", trybrejestracji);
			sqlCmd.Parameters.AddWithValue("@brutto_netto", brutto_netto);
			sqlCmd.Parameters.AddWithValue("@flaga_stanu", flaga_stanu);
			// An output parameter has no value to infer a type from, so SqlDbType.BigInt is given
			// here and must match the procedure's declaration.
			SqlParameter pout_id_zamowienia = new SqlParameter() { ParameterName = "@id_zamowienia", Direction = ParameterDirection.Output, SqlDbType = SqlDbType.BigInt, IsNullable = false };
			sqlCmd.Parameters.Add(pout_id_zamowienia);
			sqlCmd.ExecuteNonQuery();
			// Convert.ToInt64 unboxes the returned bigint. A DBNull result throws
			// InvalidCastException, so a NULL id never reaches the caller as zero.
			id_zamowienia = Convert.ToInt64(pout_id_zamowienia.Value);
		}

		/// <summary>
		/// Applies the price procedure to one order, passing a session number and a usage value
		/// alongside the order id.
		/// </summary>
		public static void RM_UstawCenyAktualne( SqlContext sqlContext, long id_zamowienia, int id_sesji, int uzycie)
		{
			SqlCommand sqlCmd = new SqlCommand("RM_UstawCenyAktualne", sqlContext.Connection);
			sqlCmd.Transaction = sqlContext.Transaction;
			sqlCmd.CommandType = CommandType.StoredProcedure;
			sqlCmd.Parameters.AddWithValue("@ID_ZAMOWIENIA", id_zamowienia);
			sqlCmd.Parameters.AddWithValue("@ID_SESJI", id_sesji);
			sqlCmd.Parameters.AddWithValue("@UZYCIE", uzycie);
			sqlCmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Submits the remaining order data in one round trip. A SqlException from the procedure
		/// propagates unchanged and leaves the caller's transaction for the caller to roll back.
		/// </summary>
		public static void RM_ZatwierdzZamowienie_Server( SqlContext sqlContext, long id_zamowienia, long id_kontrahenta, int id_typu, string numer, string num_format, int num_okresnumeracji, int num_auto, int num_niezalezny, int autonumer, long id_firmy, long id_mag, long data, long data_realizacji, decimal zaliczka, int priorytet, int auto_rezerwacja, string nr_zam_klienta, int typ, int id_pracownika, decimal przelicznik_wal, long data_kurs_wal, string sym_wal, int dok_wal, int flaga_stanu, int trybrejestracji, decimal rabat_narzut, int znak_rabatu, string uwagi)
		{
			SqlCommand sqlCmd = new SqlCommand("RM_ZatwierdzZamowienie_Server", sqlContext.Connection);
			sqlCmd.Transaction = sqlContext.Transaction;
			sqlCmd.CommandType = CommandType.StoredProcedure;
			sqlCmd.Parameters.AddWithValue("@ID_ZAMOWIENIA", id_zamowienia);
			sqlCmd.Parameters.AddWithValue("@ID_KONTRAHENTA", id_kontrahenta);
			sqlCmd.Parameters.AddWithValue("@ID_TYPU", id_typu);
			sqlCmd.Parameters.AddWithValue("@NUMER", numer);
			sqlCmd.Parameters.AddWithValue("@NUM_FORMAT", num_format);
			sqlCmd.Parameters.AddWithValue("@NUM_OKRESNUMERACJI", num_okresnumeracji);
			sqlCmd.Parameters.AddWithValue("@NUM_AUTO", num_auto);
			sqlCmd.Parameters.AddWithValue("@NUM_NIEZALEZNY", num_niezalezny);
			sqlCmd.Parameters.AddWithValue("@AUTONUMER", autonumer);
			sqlCmd.Parameters.AddWithValue("@ID_FIRMY", id_firmy);
			sqlCmd.Parameters.AddWithValue("@ID_MAG", id_mag);
			sqlCmd.Parameters.AddWithValue("@DATA", data);
			sqlCmd.Parameters.AddWithValue("@DATA_REALIZACJI", data_realizacji);
			sqlCmd.Parameters.AddWithValue("@ZALICZKA", zaliczka);
			sqlCmd.Parameters.AddWithValue("@PRIORYTET", priorytet);
			sqlCmd.Parameters.AddWithValue("@AUTO_REZERWACJA", auto_rezerwacja);
			sqlCmd.Parameters.AddWithValue("@NR_ZAM_KLIENTA", nr_zam_klienta);
			sqlCmd.Parameters.AddWithValue("@TYP", typ);
			sqlCmd.Parameters.AddWithValue("@ID_PRACOWNIKA", id_pracownika);
			// Decimal values take their precision and scale from the value itself, so rounding to
			// the procedure's declared precision happens on the server.
			sqlCmd.Parameters.AddWithValue("@PRZELICZNIK_WAL", przelicznik_wal);
			sqlCmd.Parameters.AddWithValue("@DATA_KURS_WAL", data_kurs_wal);
			sqlCmd.Parameters.AddWithValue("@SYM_WAL", sym_wal);
			sqlCmd.Parameters.AddWithValue("@DOK_WAL", dok_wal);
			sqlCmd.Parameters.AddWithValue("@FLAGA_STANU", flaga_stanu);
			sqlCmd.Parameters.AddWithValue("@trybrejestracji", trybrejestracji);
			sqlCmd.Parameters.AddWithValue("@RABAT_NARZUT", rabat_narzut);
			sqlCmd.Parameters.AddWithValue("@ZNAK_RABATU", znak_rabatu);
			sqlCmd.Parameters.AddWithValue("@UWAGI", uwagi);
			sqlCmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Adds a line item to an order and returns its id. The out parameter comes second in the
		/// signature, unlike the header method, where it is last.
		/// </summary>
		public static void RM_DodajPozycjeZamowienia_Server( SqlContext sqlContext, out long id_pozycji_zamowienia, long id_zamowienia, long id_artykulu, string kod_vat, decimal zamowiono, decimal zrealizowano, decimal zarezerwowano, decimal do_rezerwacji, decimal cena_netto, decimal cena_brutto, decimal cena_netto_wal, decimal cena_brutto_wal, decimal przelicznik, string jednostka, decimal narzut, string opis, int znak_narzutu, int trybrejestracji, long id_dostawy_rez)
		{
			SqlCommand sqlCmd = new SqlCommand("RM_DodajPozycjeZamowienia_Server", sqlContext.Connection);
			sqlCmd.Transaction = sqlContext.Transaction;
			sqlCmd.CommandType = CommandType.StoredProcedure;
			// Because SqlClient binds procedure parameters by name, adding the output first has no
			// effect on which value reaches which argument.
			SqlParameter pout_id_pozycji_zamowienia = new SqlParameter() { ParameterName = "@ID_POZYCJI_ZAMOWIENIA", Direction = ParameterDirection.Output, SqlDbType = SqlDbType.BigInt, IsNullable = false };
			sqlCmd.Parameters.Add(pout_id_pozycji_zamowienia);
			sqlCmd.Parameters.AddWithValue("@ID_ZAMOWIENIA", id_zamowienia);
			sqlCmd.Parameters.AddWithValue("@ID_ARTYKULU", id_artykulu);
			sqlCmd.Parameters.AddWithValue("@KOD_VAT", kod_vat);
			sqlCmd.Parameters.AddWithValue("@ZAMOWIONO", zamowiono);
			sqlCmd.Parameters.AddWithValue("@ZREALIZOWANO", zrealizowano);
			sqlCmd.Parameters.AddWithValue("@ZAREZERWOWANO", zarezerwowano);
			sqlCmd.Parameters.AddWithValue("@DO_REZERWACJI", do_rezerwacji);
			sqlCmd.Parameters.AddWithValue("@CENA_NETTO", cena_netto);
			sqlCmd.Parameters.AddWithValue("@CENA_BRUTTO", cena_brutto);
			sqlCmd.Parameters.AddWithValue("@CENA_NETTO_WAL", cena_netto_wal);
			sqlCmd.Parameters.AddWithValue("@CENA_BRUTTO_WAL", cena_brutto_wal);
			sqlCmd.Parameters.AddWithValue("@PRZELICZNIK", przelicznik);
			sqlCmd.Parameters.AddWithValue("@JEDNOSTKA", jednostka);
			sqlCmd.Parameters.AddWithValue("@NARZUT", narzut);
			sqlCmd.Parameters.AddWithValue("@OPIS", opis);
			sqlCmd.Parameters.AddWithValue("@ZNAK_NARZUTU", znak_narzutu);
			sqlCmd.Parameters.AddWithValue("@TRYBREJESTRACJI", trybrejestracji);
			sqlCmd.Parameters.AddWithValue("@ID_DOSTAWY_REZ", id_dostawy_rez);
			sqlCmd.ExecuteNonQuery();
			// A NULL item id comes back as DBNull and makes this cast throw InvalidCastException.
			id_pozycji_zamowienia = (long)pout_id_pozycji_zamowienia.Value;
		}
	}
}

/*
 * Static wrappers around SQL Server stored procedures for order headers, their lines, current
 * prices and totals. Each method builds a stored-procedure command on the connection and
 * transaction carried by the SqlContext and binds its arguments by parameter name. It then runs
 * the command with ExecuteNonQuery and copies any output parameters into its out arguments. The
 * header insert returns an order id, and the other four methods take an order id as their
 * id_zamowienia input. No method opens, commits or closes anything, so the caller owns the
 * connection and transaction for the whole sequence.
 */
using System.Data;
using System.Data.SqlClient;
using JALLELIX.Orders.Types;

namespace JALLELIX.Orders.DAL
{
    /// <summary>
    /// Holds no fields, so every call depends only on its arguments and the SqlContext passed in.
    /// </summary>
    public class db_87xx
    {
/// <summary>
/// Header insert; the new order id comes back through the output parameter and is read only after
/// execution.
/// </summary>
public static void RM_DodajZamowienie_Server(JALLELIX.Orders.Types.SqlContext sqlContext, System.Int64 id_firmy,   System.Int64 id_kontrahenta,    System.Int64 id_magazynu,   System.Int32 typ,   System.Int64 data,   System.Int64 semafor,    System.Int32 trybrejestracji,   System.String brutto_netto,    System.Int32 flaga_stanu,   out System.Int64 id_zamowienia)
{
// Both Connection and Transaction come from the context. SqlClient rejects a command that has no
// Transaction set while its connection has a pending local transaction, so this assignment keeps
// the insert in the caller's unit of work. The connection must already be open or ExecuteNonQuery
// throws.
var cmd = new System.Data.SqlClient.SqlCommand(@"RM_DodajZamowienie_Server", sqlContext.Connection){Transaction= sqlContext.Transaction, CommandType  = System.Data.CommandType.StoredProcedure};

			// AddWithValue infers the SQL type from the CLR type, so the Int64 arguments go as
			// BigInt and the Int32 ones as Int.
			cmd.Parameters.AddWithValue("@id_firmy",id_firmy);
			cmd.Parameters.AddWithValue("@id_kontrahenta",id_kontrahenta);
			cmd.Parameters.AddWithValue("@id_magazynu",id_magazynu);
			cmd.Parameters.AddWithValue("@typ",typ);
			cmd.Parameters.AddWithValue("@data",data);
			cmd.Parameters.AddWithValue("@semafor",semafor);
			cmd.Parameters.AddWithValue("@trybrejestracji",trybrejestracji);
			// A string goes as NVarChar sized to its length. A null reference, unlike
			// DBNull.Value, leaves the parameter unsent, so the procedure then uses its own
			// default or fails.
			cmd.Parameters.AddWithValue("@brutto_netto",brutto_netto);
			cmd.Parameters.AddWithValue("@flaga_stanu",flaga_stanu);
// The output needs an explicit BigInt type because there is no input value to infer it from.
SqlParameter param = new SqlParameter() { ParameterName ="@id_zamowienia", Direction  = System.Data.ParameterDirection.Output,  SqlDbType  = System.Data.SqlDbType.BigInt, IsNullable  = false};
			cmd.Parameters.Add(param);
			// The output parameter is filled only when this call returns, so it cannot be read any
			// earlier.
			cmd.ExecuteNonQuery();

						// Convert.ToInt64 throws if the procedure leaves the output as DBNull, and
						// that exception rolls the caller's transaction back.
						id_zamowienia = System.Convert.ToInt64(param.Value);
}



/// <summary>
/// Unlike the older layouts, this version takes a contractor id as well.
/// </summary>
public static void RM_UstawCenyAktualne(JALLELIX.Orders.Types.SqlContext sqlContext, System.Int64 id_zamowienia,   System.Int32 id_sesji,   System.Int32 uzycie,    System.Int64 id_kontr)
{
// Same command setup as the header insert. This procedure has no outputs, so its effect stays in
// the database.
var cmd = new System.Data.SqlClient.SqlCommand(@"RM_UstawCenyAktualne", sqlContext.Connection){Transaction= sqlContext.Transaction, CommandType  = System.Data.CommandType.StoredProcedure};

			cmd.Parameters.AddWithValue("@ID_ZAMOWIENIA",id_zamowienia);
			cmd.Parameters.AddWithValue("@ID_SESJI",id_sesji);
			cmd.Parameters.AddWithValue("@UZYCIE",uzycie);
			cmd.Parameters.AddWithValue("@ID_KONTR",id_kontr);
			// The affected-row count that ExecuteNonQuery returns is discarded, so a call that
			// changes no rows still looks successful.
			cmd.ExecuteNonQuery();
}



/// <summary>
/// Also takes an additional information text beyond what the older-layout callers pass.
/// </summary>
public static void RM_ZatwierdzZamowienie_Server(JALLELIX.Orders.Types.SqlContext sqlContext, System.Int64 id_zamowienia,   System.Int64 id_kontrahenta,    System.Int32 id_typu,   System.String numer,    System.String num_format,   System.Int32 num_okresnumeracji,   System.Int32 num_auto,    System.Int32 num_niezalezny,    System.Int32 autonumer,   System.Int64 id_firmy,    System.Int64 id_mag,  System.Int64 data,  System.Int64 data_realizacji,  System.Decimal zaliczka,    System.Int32 priorytet,   System.Int32 auto_rezerwacja,    System.String nr_zam_klienta,   System.Int32 typ,   System.Int32 id_pracownika,   System.Decimal przelicznik_wal,  System.Int64 data_kurs_wal,   System.String sym_wal,    System.Int32 dok_wal,   System.Int32 flaga_stanu,    System.Int32 trybrejestracji,   System.Decimal rabat_narzut, System.Int32 znak_rabatu,   System.String uwagi, System.String informacje_dodatkowe)
{
// Takes twenty-nine inputs and has no outputs, so the caller learns of a failure only through an
// exception.
var cmd = new System.Data.SqlClient.SqlCommand(@"RM_ZatwierdzZamowienie_Server", sqlContext.Connection){Transaction= sqlContext.Transaction, CommandType  = System.Data.CommandType.StoredProcedure};

			cmd.Parameters.AddWithValue("@ID_ZAMOWIENIA",id_zamowienia);
			cmd.Parameters.AddWithValue("@ID_KONTRAHENTA",id_kontrahenta);
			cmd.Parameters.AddWithValue("@ID_TYPU",id_typu);
			// numer, num_format, nr_zam_klienta, sym_wal, uwagi and informacje_dodatkowe are
			// strings, so the null-reference rule above applies to each of them.
			cmd.Parameters.AddWithValue("@NUMER",numer);
			cmd.Parameters.AddWithValue("@NUM_FORMAT",num_format);
			cmd.Parameters.AddWithValue("@NUM_OKRESNUMERACJI",num_okresnumeracji);
			cmd.Parameters.AddWithValue("@NUM_AUTO",num_auto);
			cmd.Parameters.AddWithValue("@NUM_NIEZALEZNY",num_niezalezny);
			cmd.Parameters.AddWithValue("@AUTONUMER",autonumer);
			cmd.Parameters.AddWithValue("@ID_FIRMY",id_firmy);
			cmd.Parameters.AddWithValue("@ID_MAG",id_mag);
			cmd.Parameters.AddWithValue("@DATA",data);
			cmd.Parameters.AddWithValue("@DATA_REALIZACJI",data_realizacji);
			// Decimals go as Decimal, with precision and scale taken from the value itself. For
			// example, 150.25m is sent with scale 2.
			cmd.Parameters.AddWithValue("@ZALICZKA",zaliczka);
			cmd.Parameters.AddWithValue("@PRIORYTET",priorytet);
			cmd.Parameters.AddWithValue("@AUTO_REZERWACJA",auto_rezerwacja);
			cmd.Parameters.AddWithValue("@NR_ZAM_KLIENTA",nr_zam_klienta);
			cmd.Parameters.AddWithValue("@TYP",typ);
			cmd.Parameters.AddWithValue("@ID_PRACOWNIKA",id_pracownika);
			cmd.Parameters.AddWithValue("@PRZELICZNIK_WAL",przelicznik_wal);
			cmd.Parameters.AddWithValue("@DATA_KURS_WAL",data_kurs_wal);
			cmd.Parameters.AddWithValue("@SYM_WAL",sym_wal);
			cmd.Parameters.AddWithValue("@DOK_WAL",dok_wal);
			cmd.Parameters.AddWithValue("@FLAGA_STANU",flaga_stanu);
			cmd.Parameters.AddWithValue("@trybrejestracji",trybrejestracji);
			cmd.Parameters.AddWithValue("@RABAT_NARZUT",rabat_narzut);
			cmd.Parameters.AddWithValue("@ZNAK_RABATU",znak_rabatu);
			cmd.Parameters.AddWithValue("@UWAGI",uwagi);
			cmd.Parameters.AddWithValue("@InformacjeDodatkowe",informacje_dodatkowe);
			cmd.ExecuteNonQuery();
}



/// <summary>
/// Unlike the header insert, this method lists its out parameter first in the signature, so
/// positional callers must put the out argument before the order id.
/// </summary>
public static void RM_DodajPozycjeZamowienia_Server(JALLELIX.Orders.Types.SqlContext sqlContext, out System.Int64 id_pozycji_zamowienia,   System.Int64 id_zamowienia, System.Int64 id_artykulu,   System.String kod_vat,    System.Decimal zamowiono,    System.Decimal zrealizowano, System.Decimal zarezerwowano, System.Decimal do_rezerwacji,   System.Decimal cena_netto, System.Decimal cena_brutto,  System.Decimal cena_netto_wal,   System.Decimal cena_brutto_wal,    System.Decimal przelicznik,  System.String jednostka, System.Decimal narzut,   System.String opis,   System.Int32 znak_narzutu,   System.Int32 trybrejestracji,    System.Int64 id_dostawy_rez)
{
// Uses the same context-bound command setup, so the line joins the same transaction as its header.
var cmd = new System.Data.SqlClient.SqlCommand(@"RM_DodajPozycjeZamowienia_Server", sqlContext.Connection){Transaction= sqlContext.Transaction, CommandType  = System.Data.CommandType.StoredProcedure};
// The output parameter is added before the inputs; parameters are matched by name, so their order
// does not matter.
SqlParameter param = new SqlParameter() { ParameterName ="@ID_POZYCJI_ZAMOWIENIA", Direction  = System.Data.ParameterDirection.Output,  SqlDbType  = System.Data.SqlDbType.BigInt, IsNullable  = false};
			// Registering the output before the inputs changes nothing, because binding is by
			// name.
			cmd.Parameters.Add(param);
			cmd.Parameters.AddWithValue("@ID_ZAMOWIENIA",id_zamowienia);
			cmd.Parameters.AddWithValue("@ID_ARTYKULU",id_artykulu);
			cmd.Parameters.AddWithValue("@KOD_VAT",kod_vat);
			cmd.Parameters.AddWithValue("@ZAMOWIONO",zamowiono);
			cmd.Parameters.AddWithValue("@ZREALIZOWANO",zrealizowano);
			cmd.Parameters.AddWithValue("@ZAREZERWOWANO",zarezerwowano);
			cmd.Parameters.AddWithValue("@DO_REZERWACJI",do_rezerwacji);
			cmd.Parameters.AddWithValue("@CENA_NETTO",cena_netto);
			cmd.Parameters.AddWithValue("@CENA_BRUTTO",cena_brutto);
			cmd.Parameters.AddWithValue("@CENA_NETTO_WAL",cena_netto_wal);
			cmd.Parameters.AddWithValue("@CENA_BRUTTO_WAL",cena_brutto_wal);
			cmd.Parameters.AddWithValue("@PRZELICZNIK",przelicznik);
			cmd.Parameters.AddWithValue("@JEDNOSTKA",jednostka);
			cmd.Parameters.AddWithValue("@NARZUT",narzut);
			cmd.Parameters.AddWithValue("@OPIS",opis);
			cmd.Parameters.AddWithValue("@ZNAK_NARZUTU",znak_narzutu);
			cmd.Parameters.AddWithValue("@TRYBREJESTRACJI",trybrejestracji);
			// id_dostawy_rez is a plain Int64, so this signature cannot express a missing value as
			// null.
			cmd.Parameters.AddWithValue("@ID_DOSTAWY_REZ",id_dostawy_rez);
			// After this call, param.Value holds whatever the procedure assigned to
			// @ID_POZYCJI_ZAMOWIENIA.
			cmd.ExecuteNonQuery();

						// A direct cast: it throws if the output comes back as DBNull instead of a
						// long.
						id_pozycji_zamowienia = (System.Int64)param.Value;
}

		

/// <summary>
/// All four totals are declared Money, so the procedure's values keep their fractional parts.
/// </summary>
public static void RM_SumujZamowienie_Server(JALLELIX.Orders.Types.SqlContext sqlContext, System.Int64 id_zamowienia,   out System.Decimal suma_netto,  out System.Decimal suma_brutto, out System.Decimal suma_netto_wal,   out System.Decimal suma_brutto_wal)
{
// Takes one input and returns four outputs, with no result set read.
var cmd = new System.Data.SqlClient.SqlCommand(@"RM_SumujZamowienie_Server", sqlContext.Connection){Transaction= sqlContext.Transaction, CommandType  = System.Data.CommandType.StoredProcedure};

			cmd.Parameters.AddWithValue("@ID_ZAMOWIENIA",id_zamowienia);
// Each of the four totals gets its own output parameter object, so each value can be read
// separately after execution.
SqlParameter suma_netto_DbParam = new SqlParameter() { ParameterName ="@SUMA_NETTO", Direction  = System.Data.ParameterDirection.Output,  SqlDbType  = System.Data.SqlDbType.Money, IsNullable  = false};
			cmd.Parameters.Add(suma_netto_DbParam);
SqlParameter suma_brutto_DbParam = new SqlParameter() { ParameterName ="@SUMA_BRUTTO", Direction  = System.Data.ParameterDirection.Output,  SqlDbType  = System.Data.SqlDbType.Money, IsNullable  = false};
			cmd.Parameters.Add(suma_brutto_DbParam);
SqlParameter suma_netto_wal_DbParam = new SqlParameter() { ParameterName ="@SUMA_NETTO_WAL", Direction  = System.Data.ParameterDirection.Output,  SqlDbType  = System.Data.SqlDbType.Money, IsNullable  = false};
			cmd.Parameters.Add(suma_netto_wal_DbParam);
SqlParameter suma_brutto_wal_DbParam = new SqlParameter() { ParameterName ="@SUMA_BRUTTO_WAL", Direction  = System.Data.ParameterDirection.Output,  SqlDbType  = System.Data.SqlDbType.Money, IsNullable  = false};
			cmd.Parameters.Add(suma_brutto_wal_DbParam);
			// All four outputs are filled together when this call returns.
			cmd.ExecuteNonQuery();

						// A Money output of 1234.5600 arrives boxed as decimal 1234.5600 and
						// converts unchanged. A DBNull throws InvalidCastException, so the method
						// ends with an exception and none of the sums reach the caller.
						suma_netto = System.Convert.ToDecimal(suma_netto_DbParam.Value);
			suma_brutto = System.Convert.ToDecimal(suma_brutto_DbParam.Value);
			suma_netto_wal = System.Convert.ToDecimal(suma_netto_wal_DbParam.Value);
			suma_brutto_wal = System.Convert.ToDecimal(suma_brutto_wal_DbParam.Value);
}

		
	}
}

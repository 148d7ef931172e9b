using System;
using System.Data;
using System.Data.SqlClient;

namespace JALLELIX.Common.Helpers
{
    /// <summary>
    /// Process-wide singleton; every caller shares one pair of connection strings, so a change made
    /// through either Use method affects all later queries.
    /// </summary>
    public class SqlHelper
    {
        private static SqlHelper _instance;
        private string _sqlConnectionString;
        private string _sqlConnectionStringMobile;

        public static SqlHelper Instance
        {
            get { return _instance; }
        }

        private SqlHelper()
        {
        }

        /// <summary>
        /// Runs once, before first use of Instance, and takes the default connection string from
        /// JallelixConf; the mobile string stays null until UseConnectionStringMobile is called.
        /// </summary>
        static SqlHelper()
        {
            _instance = new SqlHelper();

            _instance._sqlConnectionString = JallelixConf.Configuration.ConnectionString;
        }

        /// <summary>
        /// Writes to the shared instance and returns it, so calls can be chained, e.g.
        /// Instance.UseConnectionString(a).GetScalar(q).
        /// </summary>
        public SqlHelper UseConnectionString(string sqlConnectionString)
        {
            _instance._sqlConnectionString = sqlConnectionString;
            return this;
        }

        public SqlHelper UseConnectionStringMobile(string sqlConnectionStringMobile)
        {
            _instance._sqlConnectionStringMobile = sqlConnectionStringMobile;
            return this;
        }

        /// <summary>
        /// Dodawanie danych do obiektu SQLCommand
        /// </summary>
        /// <param name="sqlCmd">Obiekt SQLCommand do którego zostania dodane parametry</param>
        /// <param name="paramId">Nazwa parametru</param>
        /// <param name="sqlType">Typ danych</param>
        /// <param name="paramSize">Rozmiar</param>
        /// <param name="paramDirection">Wyjście / Wejście</param>
        /// <param name="paramvalue">Wartość</param>
        public static void AddParamToSQLCmd(SqlCommand sqlCmd, string paramId, SqlDbType sqlType, int paramSize, ParameterDirection paramDirection, object paramvalue)
        {
            if (sqlCmd == null)
            {
                throw new ArgumentNullException("sqlCmd");
            }
            // Only the empty string is rejected here; a null paramId passes this check.
            if (paramId == string.Empty)
            {
                throw new ArgumentOutOfRangeException("paramId");
            }
            SqlParameter param = new SqlParameter();
            param.ParameterName = paramId;
            param.SqlDbType = sqlType;
            param.Direction = paramDirection;
            param.IsNullable = true;

            // Size is set only for positive values; zero or negative keeps the provider's default
            // size.
            if (paramSize > 0)
            {
                param.Size = paramSize;
            }

            if (paramvalue != null)
            {
                param.Value = paramvalue;
            }
            else
            {
                param.Value = System.DBNull.Value;
            }

            // Gdy przekazane ID = 0, ustawiamy do bazy NULL
            if (sqlType == SqlDbType.Int && paramDirection == ParameterDirection.Input)
            {
                if (paramvalue != null && paramvalue.ToString() == "0")
                    param.Value = System.DBNull.Value;
            }

            sqlCmd.Parameters.Add(param);
        }

        /// <summary>
        /// Zaciąga DataSeta na podstawie połączenia do bazy i zapytania sqlStr
        /// </summary>
        public DataSet GetDataSet(string sqlStr)
        {
            DataSet result = new DataSet();
            using (SqlConnection connection = new SqlConnection(_sqlConnectionString))
            {
                connection.Open();
                SqlDataAdapter adapter = new SqlDataAdapter(
                    new SqlCommand(sqlStr) { Connection = connection, CommandTimeout = 0 });
                adapter.Fill(result);
            }
            return result;
        }

        /// <summary>
        /// Zaciąga Scalara ExecuteScalar na podstawie połączenia do bazy i zapytania sqlStr
        /// </summary>
        public object GetScalar(string sqlStr)
        {
            object result = null;

            // Any failure to open is replaced by one generic message about conf.xml, and the inner
            // exception is not kept. Errors from the query itself are not wrapped.
            using (SqlConnection sqlConnection = new SqlConnection(_sqlConnectionString))
            {
                // sprawdz czy jest mozliwosc polaczenia do bazy
                try
                {
                    sqlConnection.Open();
                }
                catch
                {
                    throw new Exception("Błędna nazwa serwera lub bazy danych, zmodyfikuj parametry w pliku conf.xml");
                }

                SqlCommand mySqlCommand = new SqlCommand(sqlStr) { Connection = sqlConnection, CommandTimeout = 0 };
                // Returns null when there are no rows and DBNull.Value when the first column is
                // NULL; callers must handle both.
                result = mySqlCommand.ExecuteScalar();
            }

            return result;
        }

        /// <summary>
        /// Zaciąga Scalara ExecuteScalar na podstawie połączenia do bazy, zapytania sqlStr i jego parametrów
        /// </summary>
        public object GetScalar(string sqlStr, params SqlParameter[] sqlParams)
        {
            object result = null;

            using (SqlConnection sqlConnection = new SqlConnection(_sqlConnectionString))
            {
                // sprawdz czy jest mozliwosc polaczenia do bazy
                try
                {
                    sqlConnection.Open();
                }
                catch
                {
                    throw new Exception("Błędna nazwa serwera lub bazy danych, zmodyfikuj parametry w pliku conf.xml");
                }

                SqlCommand mySqlCommand = new SqlCommand(sqlStr) { Connection = sqlConnection, CommandTimeout = 0 };
                // A null array is skipped. The parameters are attached to this command, so the
                // same SqlParameter objects cannot be passed to another command afterwards.
                if (sqlParams != null)
                {
                    mySqlCommand.Parameters.AddRange(sqlParams);
                }
                result = mySqlCommand.ExecuteScalar();
            }

            return result;
        }

        /// <summary>
        /// Zaciąga DataSeta na podstawie połączenia do bazy, zapytania sqlStr i jego parametrów
        /// </summary>
        public DataSet GetDataSet(string sqlStr, params SqlParameter[] sqlParams)
        {
            DataSet result = new DataSet();
            using (SqlConnection connection = new SqlConnection(_sqlConnectionString))
            {
                connection.Open();
                SqlCommand command = new SqlCommand(sqlStr) { Connection = connection, CommandTimeout = 0 };
                if (sqlParams != null)
                {
                    command.Parameters.AddRange(sqlParams);
                }
                new SqlDataAdapter(command).Fill(result);
            }
            return result;
        }

        /// <summary>
        /// Zaciąga Scalara ExecuteScalar na podstawie połączenia do bazy z aplikacji mobilnej i zapytania sqlStr
        /// </summary>
        public object GetScalarMobile(string sqlStr)
        {
            object result = null;

            // Uses the mobile connection string, which must be set through
            // UseConnectionStringMobile first. Open errors are not wrapped here.
            using (SqlConnection sqlConnection = new SqlConnection(_sqlConnectionStringMobile))
            {
                sqlConnection.Open();
                SqlCommand mySqlCommand = new SqlCommand(sqlStr) { Connection = sqlConnection, CommandTimeout = 0 };
                result = mySqlCommand.ExecuteScalar();
            }

            return result;
        }

        /// <summary>
        /// Wykonuje przekazane zapytanie (ExecuteNonQuery)
        /// </summary>
        public int ExecuteSql(string sqlStr)
        {
            int nrOfRowsAffected;
            using (SqlConnection con = new SqlConnection(_sqlConnectionString))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand(sqlStr) { Connection = con, CommandTimeout = 0 };
                nrOfRowsAffected = cmd.ExecuteNonQuery();
            }
            return nrOfRowsAffected;
        }

        /// <summary>
        /// Wykonuje przekazane zapytanie (ExecuteNonQuery) z jego parametrami
        /// </summary>
        public int ExecuteSql(string sqlStr, params SqlParameter[] sqlParams)
        {
            int nrOfRowsAffected;
            using (SqlConnection con = new SqlConnection(_sqlConnectionString))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand(sqlStr) { Connection = con, CommandTimeout = 0 };
                if (sqlParams != null)
                {
                    cmd.Parameters.AddRange(sqlParams);
                }
                nrOfRowsAffected = cmd.ExecuteNonQuery();
            }
            return nrOfRowsAffected;
        }
    }
}

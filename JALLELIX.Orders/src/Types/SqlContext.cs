/*
 * Pairs an open SQL connection with its transaction so that data-access calls can run their
 * commands inside that transaction. The constructor sets only the connection and the transaction.
 */
using System.Data.SqlClient;

namespace JALLELIX.Orders.Types
{
    public class SqlContext
    {
        public string ConnectionString { get; set; }

        public SqlConnection Connection { get; set; }

        public SqlTransaction Transaction { get; set; }

        public SqlContext(SqlConnection connection, SqlTransaction transaction)
        {
            Connection = connection;
            Transaction = transaction;
        }
    }
}

using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;

namespace DataUtils
{
    /// <summary>
    /// Runs the T-SQL of the Z-Admin modules against the database whose connection string Installer wrote to App_Data/cnnstring.config.
    /// </summary>
    public class SqlInvoker
    {
        private static string ConnectionString
        {
            get { return File.ReadAllText(HttpContext.Current.Server.MapPath("~/App_Data/cnnstring.config")).Trim(); }
        }

        private static SqlCommand CreateCommand(SqlConnection connection, string sql, string paramNames, object[] values)
        {
            SqlCommand command = new SqlCommand(sql, connection);
            string[] names = (paramNames ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < names.Length; i++)
            {
                command.Parameters.AddWithValue(names[i].Trim(), values[i] ?? DBNull.Value);
            }
            return command;
        }

        public static DataTable ExecuteReader(string sql)
        {
            return ExecuteReader(sql, false, string.Empty);
        }

        /// <summary>
        /// Gets the rows of a query; with singleRow only the first row is read.
        /// </summary>
        public static DataTable ExecuteReader(string sql, bool singleRow, string paramNames, params object[] values)
        {
            DataTable table = new DataTable();
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlDataAdapter adapter = new SqlDataAdapter(CreateCommand(connection, sql, paramNames, values)))
            {
                if (singleRow)
                    adapter.Fill(0, 1, table);
                else
                    adapter.Fill(table);
            }
            return table;
        }

        public static int ExecuteNonQuery(string sql)
        {
            return ExecuteNonQuery(sql, string.Empty);
        }

        public static int ExecuteNonQuery(string sql, string paramNames, params object[] values)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                return CreateCommand(connection, sql, paramNames, values).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Gets the first column of the first row, or null when no row comes back.
        /// </summary>
        public static object ExecuteScalar(string sql, string paramNames, params object[] values)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                return CreateCommand(connection, sql, paramNames, values).ExecuteScalar();
            }
        }
    }
}

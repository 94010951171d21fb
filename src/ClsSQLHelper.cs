/*
 * Wraps ADO.NET calls to stored procedures or text commands, all built through CreateCommand.
 * ExecuteReader works on a connection the caller opened with OpenDatabaseConnection and must close
 * later with CloseDatabaseConncetion. ExecuteNonQuery and ExecuteScalar instead open and dispose
 * their own connection for each call.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Core
{
    /// <summary>
    /// Runs the stored procedures on SQL Server. The connection string is read from the setting
    /// EVENT_DB.
    /// </summary>
    public class ClsSQLHelper
    {
        public string connString()
        {
            // Null when EVENT_DB is unset; the SqlConnection then has an empty connection string
            // and Open throws InvalidOperationException.
            return Environment.GetEnvironmentVariable("EVENT_DB");
        }

        public SqlConnection OpenDatabaseConnection()
        {
            SqlConnection lSqlCnn = new SqlConnection(connString());
            lSqlCnn.Open();
            return lSqlCnn;
        }

        /// <summary>
        /// The connection may be null when opening it failed.
        /// </summary>
        public void CloseDatabaseConncetion(SqlConnection vSqlCnn)
        {
            if (vSqlCnn != null)
            {
                vSqlCnn.Close();
            }
        }

        public SqlDataReader ExecuteReader(SqlConnection vSqlCnn, CommandType vCommandType, string vCommandText, params SqlParameter[] vSqlParam)
        {
            // The reader needs vSqlCnn to stay open until all rows are read, so the caller owns
            // the connection and closes it afterwards.
            return CreateCommand(vSqlCnn, vCommandType, vCommandText, vSqlParam).ExecuteReader();
        }

        public int ExecuteNonQuery(string vConnString, CommandType vCommandType, string vCommandText, SqlParameter[] vSqlParam)
        {
            using (SqlConnection lSqlCnn = new SqlConnection(vConnString))
            {
                lSqlCnn.Open();
                return CreateCommand(lSqlCnn, vCommandType, vCommandText, vSqlParam).ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(string vConnString, CommandType vCommandType, string vCommandText, SqlParameter[] vSqlParam)
        {
            using (SqlConnection lSqlCnn = new SqlConnection(vConnString))
            {
                lSqlCnn.Open();
                return CreateCommand(lSqlCnn, vCommandType, vCommandText, vSqlParam).ExecuteScalar();
            }
        }

        private SqlCommand CreateCommand(SqlConnection vSqlCnn, CommandType vCommandType, string vCommandText, SqlParameter[] vSqlParam)
        {
            SqlCommand lSqlCmd = new SqlCommand(vCommandText, vSqlCnn);
            lSqlCmd.CommandType = vCommandType;
            // Null means no parameters; a params call with none passes an empty array instead,
            // which AddRange also accepts.
            if (vSqlParam != null)
            {
                lSqlCmd.Parameters.AddRange(vSqlParam);
            }
            return lSqlCmd;
        }
    }
}

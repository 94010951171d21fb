/*
 * Looks up an event's guests, a user's guest id and type, and a user's role in an event through
 * stored procedures. Each method clears the error state first. On any exception it sets ErrorFlag
 * and an ErrorLog prefixed with "DB_" and its name, and returns null or 0 instead of throwing, so
 * callers must check ErrorFlag after each call. The two list methods open a connection, copy the
 * reader's rows into a new DataTable and close the connection in finally.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Guest
{
    public class Guest
    {
        Core.ClsSQLHelper ocSql;
        /// <summary>
        /// Reset by ClearErrors at the start of every query method, so it describes only the last
        /// call.
        /// </summary>
        private bool cErrorFlag;
        private string cErrorLog;
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }
        public bool ErrorFlag
        {
            get { return cErrorFlag; }
            set { cErrorFlag = value; }
        }
        public string ErrorLog
        {
            get { return cErrorLog; }
            set { cErrorLog = value; }
        }
        public Guest()
        {
            ocSql = new Core.ClsSQLHelper();
        }

        /// <summary>
        /// The user ids of the event's guests, one row each.
        /// </summary>
        public DataTable GetGstListByEventId(int vEventId)
        {
            // Declared outside the try so finally can close it; it stays null when opening fails,
            // which CloseDatabaseConncetion skips.
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("GuestId");
                string lStrQuery = "spGetGstListByEventId";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                lSqlCnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    // The SQL column Guest_Id is copied into GuestId, one table row per reader
                    // row, so an event without guests gives an empty table rather than null.
                    dt.Rows.Add(dr["Guest_Id"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGstListByEventId :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// The guest's id and type: 1 or 2 for a guest who is a user, another type for one who is
        /// not.
        /// </summary>
        public DataTable GetGuestIdAndType(int vUserId)
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("GuestId");
                dt.Columns.Add("GuestType");
                string lStrQuery = "spGetGuestIdAndType";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[0].Value = vUserId;
                lSqlCnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["Guest_Id"], dr["Guest_Type"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGuestIdAndType :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// The user's role in the event; 0 when none or on failure.
        /// </summary>
        public int GetUserEventRole(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spGetUserEventRole";
                SqlParameter[] lSqlParam = new SqlParameter[2];
                lSqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[0].Value = vUserId;
                lSqlParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[1].Value = vEventId;
                // ExecuteScalar yields the first column of the first row. No row gives null, which
                // Convert.ToInt32 turns into 0 with ErrorFlag false. A NULL role gives DBNull,
                // which throws, so the result is again 0 but with ErrorFlag true.
                return Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam));
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserEventRole :" + ex.Message;
                return 0;
            }
        }
    }
}

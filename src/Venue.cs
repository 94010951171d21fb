/*
 * Reads, checks, stores and updates venue records through stored procedures, all of them through
 * the Core.ClsSQLHelper made in the constructor. Each public method clears the error state first.
 * On any exception it sets ErrorFlag and an ErrorLog prefixed with "DB_" and its name, and returns
 * null, false or 0 instead of throwing. StoreVenueMaster and GetVenueId share the six parameters
 * built by VenueParams, so the values just stored can be passed back to look up that row's id.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Event
{
    public class Venue
    {
        /// <summary>
        /// Holds no connection between calls; each method opens and closes its own.
        /// </summary>
        Core.ClsSQLHelper ocSql;
        /// <summary>
        /// Describes only the most recent call, since each query method resets it through
        /// ClearErrors before doing anything else.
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
        public Venue()
        {
            ocSql = new Core.ClsSQLHelper();
        }

        public DataTable GetVenueMaster()
        {
            // Declared outside the try so finally can close it; if OpenDatabaseConnection throws,
            // it stays null, which CloseDatabaseConncetion skips.
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("VenueId");
                dt.Columns.Add("VenueName");
                dt.Columns.Add("VenuePhoto");
                string lStrQuery = "spGetVenueMaster";
                lSqlCnn = ocSql.OpenDatabaseConnection();
                // No parameters are passed, so the params array is empty and CreateCommand adds
                // nothing.
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery);
                while (dr.Read())
                {
                    // Id, Venue_Name and Venue_Photo go by position into VenueId, VenueName and
                    // VenuePhoto; a database NULL is kept as DBNull in the row.
                    dt.Rows.Add(dr["Id"], dr["Venue_Name"], dr["Venue_Photo"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetVenueMaster :" + ex.Message;
                // A failure is marked by null, not by an empty table, so callers must test for
                // null or check ErrorFlag before reading Rows.
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        public DataTable GetVenueDetailsById(int vVenueId)
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("VenueId");
                dt.Columns.Add("VenueName");
                dt.Columns.Add("VenueAddress");
                dt.Columns.Add("VenuePhoto");
                string lStrQuery = "spGetVenueDetailsById";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@VenueId", SqlDbType.BigInt);
                lSqlParam[0].Value = vVenueId;
                lSqlCnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    // Every returned row is copied, so an unknown id gives an empty table with
                    // ErrorFlag false.
                    dt.Rows.Add(dr["Id"], dr["Venue_Name"], dr["Venue_Address"], dr["Venue_Photo"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetVenueDetailsById :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// The venues whose name and address are both the ones given; an empty table when none.
        /// </summary>
        public DataTable CheckVenueNameAdd(string vVenueName, string vVenueAddress)
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("VenueId");
                string lStrQuery = "spCheckVenueNameAdd";
                SqlParameter[] lSqlParam = new SqlParameter[2];
                lSqlParam[0] = new SqlParameter("@VenueName", SqlDbType.NVarChar);
                lSqlParam[0].Value = vVenueName;
                lSqlParam[1] = new SqlParameter("@VenueAddress", SqlDbType.NVarChar);
                lSqlParam[1].Value = vVenueAddress;
                lSqlCnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    // Only the ids are kept, and a caller reads the answer from Rows.Count: 0 when
                    // the name and address pair is new, 1 or more when it already exists.
                    dt.Rows.Add(dr["Id"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckVenueNameAdd :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        public bool StoreVenueMaster(string vVenueName, string vVenueAddress, string vVenuePhoto, string vLatitude,
                    string vLongitude, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spStoreVenueMaster";
                // The affected-row count is discarded, so true means only that the procedure ran
                // without throwing, even if it changed no row.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery,
                    VenueParams(vVenueName, vVenueAddress, vVenuePhoto, vLatitude, vLongitude, vCreatedBy));
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreVenueMaster :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// The id of the venue stored with these values; 0 when none matches or on failure.
        /// </summary>
        public int GetVenueId(string vVenueName, string vVenueAddress, string vVenuePhoto, string vLatitude,
                    string vLongitude, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spGetVenueId";
                // ExecuteScalar yields the first column of the first row. No match gives null,
                // which Convert.ToInt32 turns into 0 with no error. A NULL id gives DBNull, which
                // throws and is logged, and the result is also 0.
                return Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, lStrQuery,
                    VenueParams(vVenueName, vVenueAddress, vVenuePhoto, vLatitude, vLongitude, vCreatedBy)));
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetVenueId :" + ex.Message;
                return 0;
            }
        }
        /// <summary>
        /// A fresh array is needed on every call, because SqlClient throws when a SqlParameter
        /// already held by one command's collection is added to another. Sharing one set between
        /// StoreVenueMaster and GetVenueId calls would therefore fail.
        /// </summary>
        private SqlParameter[] VenueParams(string vVenueName, string vVenueAddress, string vVenuePhoto, string vLatitude,
                    string vLongitude, int vCreatedBy)
        {
            SqlParameter[] lSqlParam = new SqlParameter[6];
            lSqlParam[0] = new SqlParameter("@VenueName", SqlDbType.NVarChar);
            lSqlParam[0].Value = vVenueName;
            lSqlParam[1] = new SqlParameter("@VenueAddress", SqlDbType.NVarChar);
            lSqlParam[1].Value = vVenueAddress;
            lSqlParam[2] = new SqlParameter("@VenuePhoto", SqlDbType.NVarChar);
            lSqlParam[2].Value = vVenuePhoto;
            // Latitude and longitude are sent as text, so they reach the procedure exactly as the
            // caller formatted them.
            lSqlParam[3] = new SqlParameter("@Latitude", SqlDbType.NVarChar);
            lSqlParam[3].Value = vLatitude;
            lSqlParam[4] = new SqlParameter("@Longitude", SqlDbType.NVarChar);
            lSqlParam[4].Value = vLongitude;
            // The int creator id is widened to BIGINT; the other five values are NVARCHAR.
            lSqlParam[5] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
            lSqlParam[5].Value = vCreatedBy;
            return lSqlParam;
        }
        public bool UpdateVanueMaster(int vVenueId, string vVenueName, string vVenueAddress)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spUpdateVanueMaster";
                SqlParameter[] lSqlParam = new SqlParameter[3];
                lSqlParam[0] = new SqlParameter("@VenueId", SqlDbType.BigInt);
                lSqlParam[0].Value = vVenueId;
                lSqlParam[1] = new SqlParameter("@VenueName", SqlDbType.NVarChar);
                lSqlParam[1].Value = vVenueName;
                lSqlParam[2] = new SqlParameter("@VenueAddress", SqlDbType.NVarChar);
                lSqlParam[2].Value = vVenueAddress;
                // As in StoreVenueMaster, the row count is ignored, so an unknown vVenueId still
                // returns true.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateVanueMaster :" + ex.Message;
                return false;
            }
        }
    }
}

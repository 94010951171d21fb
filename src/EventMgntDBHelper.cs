/*
 * Wraps stored-procedure calls for events, occasions, save-the-date images, guests and seating
 * tables behind one method per procedure, each building its SqlParameter array and running it
 * through the shared ocSql helper. Writes use ExecuteNonQuery and return true, single values use
 * ExecuteScalar converted to int or string, and lists copy a data reader row by row into a new
 * DataTable whose column names are the class's own rather than the database's. Each database
 * method clears the error state first. On any exception it sets ErrorFlag and ErrorLog and returns
 * false, 0, null or an empty string instead of throwing, so callers must check ErrorFlag to tell a
 * failure from a genuine zero or empty result. Three private builders give a store call and its
 * matching lookup, update or log call identically formatted parameters.
 */
using ErrorHandler;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using System;
using System.Data;
using System.Data.SqlClient;
using Guest;
using Budgets;
using Common;

namespace Event
{
    public partial class EventMgntDBHelper
    {
        /// <summary>
        /// Created once in the constructor and used by each database call for the connection
        /// string, command execution and opening and closing connections, so all calls on one
        /// instance go through the same helper object.
        /// </summary>
        Core.ClsSQLHelper ocSql;
        /// <summary>
        /// Set to true by whichever call last failed and reset by ClearErrors at the start of the
        /// next call, so it describes only the most recent call on this instance, not any earlier
        /// one.
        /// </summary>
        private bool cErrorFlag;
        /// <summary>
        /// Holds the failing method's tag followed by the exception text, for example
        /// "DB_DeleteEvent :" plus the message; it is empty after ClearErrors and stays empty after
        /// a successful call.
        /// </summary>
        private string cErrorLog;
        /// <summary>
        /// Each database method calls this as the first step inside its try block, so a successful
        /// call never leaves behind the flag or text of an earlier failure.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }
        /// <summary>
        /// Callers read this after a call that returned false, 0, null or an empty string, because
        /// those values are also what a failure returns; the setter lets a caller reset or force it
        /// directly.
        /// </summary>
        public bool ErrorFlag
        {
            get { return cErrorFlag; }
            set { cErrorFlag = value; }
        }
        /// <summary>
        /// Meaningful only while ErrorFlag is true; each successful call leaves it as an empty
        /// string.
        /// </summary>
        public string ErrorLog
        {
            get { return cErrorLog; }
            set { cErrorLog = value; }
        }
        /// <summary>
        /// GetEventMasterId hands its failure text to this object in addition to storing it in
        /// ErrorLog.
        /// </summary>
        ErrorHandlerClass ocError = new ErrorHandlerClass();
        /// <summary>
        /// The helper is built here, so each EventMgntDBHelper has its own ocSql, and error state
        /// lives in this object rather than in the helper.
        /// </summary>
        public EventMgntDBHelper()
        {
            ocSql = new Core.ClsSQLHelper();
        }

        /// <summary>
        /// Sets the image name on one save-the-date record and sends the event, the user and the
        /// current time with it. True means only that the procedure ran without throwing, not that
        /// any row changed.
        /// </summary>
        public bool UpdateSaveTheDateImgName(int vSTDId, string vImageName, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "sp_UpdateSaveTheDateImgName";
                SqlParameter[] lSqlParam = new SqlParameter[5];
                lSqlParam[0] = new SqlParameter("@STDId", SqlDbType.BigInt);
                lSqlParam[0].Value = vSTDId;
                lSqlParam[1] = new SqlParameter("@ImageName", SqlDbType.NVarChar);
                lSqlParam[1].Value = vImageName;
                lSqlParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[2].Value = vEventId;
                lSqlParam[3] = new SqlParameter("@UseId", SqlDbType.BigInt);
                lSqlParam[3].Value = vUserId;
                lSqlParam[4] = new SqlParameter("@CurrDate", SqlDbType.DateTime);
                // Taken from the local clock when the call runs and formatted to whole seconds, so
                // a time of 14:30:45.678 is sent as 14:30:45; the string is converted to DateTime
                // when the command executes.
                lSqlParam[4].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The row count ExecuteNonQuery returns is ignored; only an exception turns the
                // result into false.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The tag names the method, so a log line shows which call failed without a stack
                // trace.
                cErrorLog = "DB_UpdateSaveTheDateImgName :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Stores one image-fill record for a save-the-date: image name, filter id, zoom as text
        /// and four row strings, with the user and the current time. It returns the int the
        /// procedure gives as its scalar, or 0 on failure, so a real 0 can be told apart only
        /// through ErrorFlag.
        /// </summary>
        public int AddSTDImgFillMaster(int vSTDIFMId, int vSTDId, string vImageName, int vFiltId,
             string vZoomCount, string vRow0, string vRow1, string vRow2, string vRow3, int vUserId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "sp_AddSTDImgFillMast";
                SqlParameter[] lSqlParam = new SqlParameter[11];

                lSqlParam[0] = new SqlParameter("@STDIFM_Id", SqlDbType.BigInt);
                lSqlParam[0].Value = vSTDIFMId;
                lSqlParam[1] = new SqlParameter("@STD_Id", SqlDbType.BigInt);
                lSqlParam[1].Value = vSTDId;
                lSqlParam[2] = new SqlParameter("@Image_Name", SqlDbType.NVarChar);
                lSqlParam[2].Value = vImageName;
                lSqlParam[3] = new SqlParameter("@Filter_Id", SqlDbType.Int);
                lSqlParam[3].Value = vFiltId;
                lSqlParam[4] = new SqlParameter("@Zoom_Count", SqlDbType.NVarChar);
                lSqlParam[4].Value = vZoomCount;
                lSqlParam[5] = new SqlParameter("@Row0", SqlDbType.NVarChar);
                lSqlParam[5].Value = vRow0;
                lSqlParam[6] = new SqlParameter("@Row1", SqlDbType.NVarChar);
                lSqlParam[6].Value = vRow1;
                lSqlParam[7] = new SqlParameter("@Row2", SqlDbType.NVarChar);
                lSqlParam[7].Value = vRow2;
                lSqlParam[8] = new SqlParameter("@Row3", SqlDbType.NVarChar);
                lSqlParam[8].Value = vRow3;
                lSqlParam[9] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[9].Value = vUserId;
                lSqlParam[10] = new SqlParameter("@CurrDate", SqlDbType.DateTime);
                lSqlParam[10].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Convert.ToInt32 maps a null scalar to 0. A DBNull scalar, or a value beyond the
                // Int32 range, throws instead, and the catch below turns that into a 0 return with
                // ErrorFlag set.
                int lStrOutput = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam));
                return lStrOutput;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_AddSTDImgFillMaster :" + ex.Message;
                return 0;
            }
        }
        /// <summary>
        /// Lists the image-fill records of one save-the-date as a DataTable with eight columns. It
        /// returns an empty table when the procedure yields no rows and null on failure, so callers
        /// must check for null before reading Rows.
        /// </summary>
        public DataTable GetSTDImgFilMaster(int vSTDId)
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                // Columns added by name only are string columns, so each value copied below is
                // stored in its string form (a bigint 42 becomes "42"), and DBNull stays DBNull.
                DataTable dt = new DataTable();
                dt.Columns.Add("Id");
                dt.Columns.Add("ImageName");
                dt.Columns.Add("FilterId");
                dt.Columns.Add("ZoomCount");
                dt.Columns.Add("Row0");
                dt.Columns.Add("Row1");
                dt.Columns.Add("Row2");
                dt.Columns.Add("Row3");
                string lStrQuery = "sp_GetSTDImgFilMaster";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@STDId", SqlDbType.BigInt);
                lSqlParam[0].Value = vSTDId;
                // Opened inside the try so an open failure is logged like any other error; in that
                // case lSqlCnn stays null, and null is what the finally block passes on.
                lSqlCnn = ocSql.OpenDatabaseConnection();
                // The reader depends on this open connection, so the connection stays open until
                // the loop ends and is closed only in the finally block.
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    // Rows.Add fills the columns by position, so these reader fields must stay in
                    // the same order as the Columns.Add calls above. This is where database names
                    // such as Image_Name map to table names such as ImageName. A field the result
                    // set lacks throws, and the method returns null.
                    dt.Rows.Add(dr["Id"],
                        dr["Image_Name"],
                        dr["Filter_id"],
                        dr["Zoom_count"],
                        dr["Row0"],
                        dr["Row1"],
                        dr["Row2"],
                        dr["Row3"]
                        );
                }
                // The reader is closed before returning; the finally block then closes the
                // connection whether the read succeeded or threw.
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetSTDImgFilMaster :" + ex.Message;
                return null;
            }
            finally
            {
                // Runs on both success and failure, including when opening the connection threw
                // and lSqlCnn is still null.
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// Lists the detail rows of one save-the-date's image fill, each with a shape id, X and Y
        /// coordinates and an image frame, as five string columns. It returns an empty table when
        /// there are none and null on failure.
        /// </summary>
        public DataTable GetSTDImgFillDetBySTDId(int vSTDId)
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("Id");
                dt.Columns.Add("ShapeId");
                dt.Columns.Add("XCoords");
                dt.Columns.Add("YCoords");
                dt.Columns.Add("ImageFrame");
                string lStrQuery = "sp_GetSTDImgFillDetBySTDId";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@STDId", SqlDbType.BigInt);
                lSqlParam[0].Value = vSTDId;
                // The connection is opened the same way as in the other reader methods, and the
                // same finally block closes it.
                lSqlCnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    // Five reader fields in column order; Shape_Id, X_Coords and Y_Coords are
                    // renamed here to ShapeId, XCoords and YCoords.
                    dt.Rows.Add(dr["Id"],
                        dr["Shape_Id"],
                        dr["X_Coords"],
                        dr["Y_Coords"],
                        dr["ImageFrame"]
                        );
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetSTDImgFillDetBySTDId :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        public DataTable GetSTDImgFillShape(int STDIFDId)
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("Id");
                dt.Columns.Add("AttributeId");
                dt.Columns.Add("AttributeValue");
                string lStrQuery = "sp_GetSTDImgFillShape";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@STDIFDId", SqlDbType.BigInt);
                lSqlParam[0].Value = STDIFDId;
                lSqlCnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    // Attribute_Value is kept as a string, so callers parse it themselves if they
                    // need a number.
                    dt.Rows.Add(dr["Id"],
                        dr["Attribute_Id"],
                        dr["Attribute_Value"]
                        );
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetSTDImgFillShape :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// Runs sp_DeleteEvent for one event id. True means only that the call raised no exception;
        /// what gets deleted, and what happens for an id that matches nothing, is decided inside
        /// the procedure.
        /// </summary>
        public bool DeleteEvent(int vEventId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "sp_DeleteEvent";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                // No connection is opened here: non-query and scalar calls pass the connection
                // string and leave opening and closing to ocSql.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_DeleteEvent :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Updates a user's first and last name together. The arguments come in the order first
        /// name, user id, last name, so callers passing positionally must keep that order.
        /// </summary>
        public bool UpdateFirstNameUserDetails(string vFName, int vUserId, string vLName)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "sp_UpdateFirstNameUserDetails";
                // Stored-procedure parameters bind by name, so the order of entries in this array
                // does not have to match the argument order or the procedure's own declaration.
                SqlParameter[] lSqlParam = new SqlParameter[3];
                lSqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[0].Value = vUserId;
                lSqlParam[1] = new SqlParameter("@FirstName", SqlDbType.NVarChar);
                lSqlParam[1].Value = vFName;
                lSqlParam[2] = new SqlParameter("@LastName", SqlDbType.NVarChar);
                lSqlParam[2].Value = vLName;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateFirstNameUserDetails :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// The row is chosen by vUserEventId, the id of a user-event link, not by a user id;
        /// vUserType is sent as Int.
        /// </summary>
        public bool UpdateUserType(int vUserEventId, int vUserType)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "sp_UpdateUserType";
                SqlParameter[] lSqlParam = new SqlParameter[2];
                lSqlParam[0] = new SqlParameter("@UserEventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vUserEventId;
                lSqlParam[1] = new SqlParameter("@UserType", SqlDbType.Int);
                lSqlParam[1].Value = vUserType;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateUserType :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Updates first name, phone number, dial code and last name for one user id in a single
        /// call. Phone and dial code are sent as NVarChar text, so leading zeros and a leading plus
        /// sign reach the database unchanged.
        /// </summary>
        public bool UpdateFPDInOccGuestNonUser(int vUserId, string vFirstName, string vPhoneNo, string vDialCode, string vLName)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "sp_UpdateFPDInOccGuestNonUser";
                SqlParameter[] lSqlParam = new SqlParameter[5];
                lSqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[0].Value = vUserId;
                lSqlParam[1] = new SqlParameter("@FirstName", SqlDbType.NVarChar);
                lSqlParam[1].Value = vFirstName;
                lSqlParam[2] = new SqlParameter("@PhoneNo", SqlDbType.NVarChar);
                lSqlParam[2].Value = vPhoneNo;
                lSqlParam[3] = new SqlParameter("@DialCode", SqlDbType.NVarChar);
                lSqlParam[3].Value = vDialCode;
                lSqlParam[4] = new SqlParameter("LastName", SqlDbType.NVarChar);
                lSqlParam[4].Value = vLName;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateFPDInOccGuestNonUser :" + ex.Message;
                return false;
            }
        }
        public bool UpdateEventName(int vEventId, string vEventName)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "sp_UpdateEventName";
                SqlParameter[] lSqlParam = new SqlParameter[2];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                lSqlParam[1] = new SqlParameter("@EventName", SqlDbType.NVarChar);
                lSqlParam[1].Value = vEventName;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateEventName :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Runs spDeteleSaveTheDateTemplate for one save-the-date and event, recording the user and
        /// the local time of the change to whole seconds. True means only that the call did not
        /// throw.
        /// </summary>
        public bool InvalidSaveThedateTemplate(int vSTDId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spDeteleSaveTheDateTemplate";
                SqlParameter[] lSqlParam = new SqlParameter[4];
                lSqlParam[0] = new SqlParameter("@STDId", SqlDbType.BigInt);
                lSqlParam[0].Value = vSTDId;
                lSqlParam[1] = new SqlParameter("@Eventd", SqlDbType.BigInt);
                lSqlParam[1].Value = vEventId;
                lSqlParam[2] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                lSqlParam[2].Value = vUserId;
                lSqlParam[3] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // Uses the same whole-second local time format as the other time stamps in this
                // class.
                lSqlParam[3].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_InvalidSaveThedateDetails: " + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Sends only the save-the-date id; unlike the template call above, it records no user and
        /// no time.
        /// </summary>
        public bool InvalidSaveThedateDetails(int vSTDId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spInvalidSaveThedateDetails";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@STDId", SqlDbType.BigInt);
                lSqlParam[0].Value = vSTDId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_InvalidSaveThedateDetails: " + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Stores a guest entry for an occasion with a guest status, vCompCount, a parent id and
        /// the creating user. The creation time comes from the caller rather than from the clock,
        /// so callers that reuse one DateTime across several stores get identical time stamps.
        /// </summary>
        public bool StoreOccGuestMaster(int vOccId, int vUserId, int vGuestStatus, int vCompCount, int vParentId, int vCreatedBy, DateTime vCreateDate)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spStoreOccGuestMaster";
                SqlParameter[] lSqlParam = new SqlParameter[7];
                lSqlParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                lSqlParam[0].Value = vOccId;
                lSqlParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[1].Value = vUserId;
                lSqlParam[2] = new SqlParameter("@GuestStatus", SqlDbType.Int);
                lSqlParam[2].Value = vGuestStatus;
                lSqlParam[3] = new SqlParameter("@CompCount", SqlDbType.Int);
                lSqlParam[3].Value = vCompCount;
                lSqlParam[4] = new SqlParameter("@ParentId", SqlDbType.BigInt);
                lSqlParam[4].Value = vParentId;
                lSqlParam[5] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                lSqlParam[5].Value = vCreatedBy;
                lSqlParam[6] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Only the string format changes what is sent: whole seconds, no fraction.
                lSqlParam[6].Value = vCreateDate.ToString("yyyy-MM-dd HH:mm:ss");
                // A failure is logged with the tag DB_StoreOccGuestNonUser, so search for that
                // text when tracing errors from this method.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreOccGuestNonUser: " + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Returns the single int the procedure yields for an event. Like the other scalar calls,
        /// it gives 0 both when the scalar is null and on failure, and only ErrorFlag separates the
        /// two.
        /// </summary>
        public int GetTop1EntryOfOccImage(int vEventId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spGetOccImageTop1Entry";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                int lStrOutput = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam));
                return lStrOutput;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetTop1EntryOfOccImage :" + ex.Message;
                return 0;
            }
        }
        /// <summary>
        /// Lists id and image-name pairs chosen by an id, a vEventSubEventType code and a vType
        /// code, all passed straight through to the procedure. It returns an empty table when
        /// nothing matches and null on failure.
        /// </summary>
        public DataTable GetDefaultOccImgDetails(int vId, int vEventSubEventType, int vType)
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("Id");
                dt.Columns.Add("ImageName");
                string lStrQuery = "spGetDefaultOccImageDetails";
                SqlParameter[] lSqlParam = new SqlParameter[3];
                lSqlParam[0] = new SqlParameter("@Id", SqlDbType.BigInt);
                lSqlParam[0].Value = vId;
                lSqlParam[1] = new SqlParameter("@EventSubEventType", SqlDbType.Int);
                lSqlParam[1].Value = vEventSubEventType;
                lSqlParam[2] = new SqlParameter("@Type", SqlDbType.Int);
                lSqlParam[2].Value = vType;
                // Opened only after all three parameters are built, so an exception while building
                // them never leaves a connection open.
                lSqlCnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["Id"],
                        dr["Image_Name"]
                        );
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetDefaultOccImgDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// Lists id and image-name pairs for every row the procedure returns, with no filter
        /// argument. It returns an empty table when there are none and null on failure.
        /// </summary>
        public DataTable GetAllDefImages()
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("Id");
                dt.Columns.Add("ImageName");
                string lStrQuery = "spGetAllDefImages";
                lSqlCnn = ocSql.OpenDatabaseConnection();
                // Passes null as the parameter array because this procedure is called with no
                // arguments.
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, null);
                while (dr.Read())
                {
                    dt.Rows.Add(dr["Id"],
                        dr["Image_Name"]
                        );
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetAllDefImages :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// Copies every row the procedure returns for the event, with EventType_Id and
        /// EventSubTypeId as strings. Callers that want a single pair should check Rows.Count
        /// before reading Rows[0], since an unknown event gives an empty table.
        /// </summary>
        public DataTable GetEventTypeAndSubTypeById(int vEventId)
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("EventType");
                dt.Columns.Add("SubEventType");
                string lStrQuery = "spGetEventTypeAndSubTypeById";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                lSqlCnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    // Only the two id columns are read; any further fields in the result set are
                    // ignored.
                    dt.Rows.Add(dr["EventType_Id"],
                        dr["EventSubTypeId"]
                        );
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventTypeAndSubTypeById :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// Like GetDefaultOccImgDetails, but chosen only by the vEventSubEventType and vType codes,
        /// with no id.
        /// </summary>
        public DataTable GetDefImage(int vEventSubEventType, int vType)
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("Id");
                dt.Columns.Add("ImageName");
                string lStrQuery = "spGetDefImage";
                SqlParameter[] lSqlParam = new SqlParameter[2];
                lSqlParam[0] = new SqlParameter("@EventSubEventType", SqlDbType.Int);
                lSqlParam[0].Value = vEventSubEventType;
                lSqlParam[1] = new SqlParameter("@Type", SqlDbType.Int);
                lSqlParam[1].Value = vType;
                lSqlCnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    // Same two-column mapping as the other image lists, so callers can treat all
                    // of these tables alike.
                    dt.Rows.Add(dr["Id"],
                        dr["Image_Name"]
                        );
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetDefImage :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// Lists the users the procedure returns for an event, each with names, user type, phone
        /// number, dialing code and status. It returns an empty table when there are none and null
        /// on failure.
        /// </summary>
        public DataTable GetBrideGroomDataByEventId(int vEventId)
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("UserId");
                dt.Columns.Add("FirstName");
                dt.Columns.Add("LastName");
                dt.Columns.Add("UserType");
                dt.Columns.Add("PhoneNumber");
                // Unlike most columns in this class, Dialing_Code keeps the database's own name.
                dt.Columns.Add("Dialing_Code");
                dt.Columns.Add("UserStatus");
                string lStrQuery = "spGetBrideGroomDataByEventId";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                lSqlCnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    // UserType_Id from the database lands in UserType and User_Id in UserId; the
                    // seven fields must keep this order.
                    dt.Rows.Add(dr["User_Id"],
                        dr["FirstName"],
                        dr["LastName"],
                        dr["UserType_Id"],
                        dr["PhoneNumber"],
                        dr["Dialing_Code"],
                        dr["UserStatus"]
                        );
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetBrideGroomDataByEventId :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        public bool StoreEventMaster(int vVenueId, DateTime vEventDate, DateTime vEventTime, string vEventName,
                    string vDiscription, int vCreatedBy, DateTime vCreatedOn, int vEventId, int vReorderCount)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spStoreEvent";
                SqlParameter[] lSqlParam = new SqlParameter[10];
                lSqlParam[0] = new SqlParameter("@VenueId", SqlDbType.BigInt);
                lSqlParam[0].Value = vVenueId;
                lSqlParam[1] = new SqlParameter("@EventDate", SqlDbType.DateTime);
                // Only the date is sent, because the format drops the time of day; any time
                // carried in vEventDate becomes midnight.
                lSqlParam[1].Value = vEventDate.ToString("yyyy-MM-dd");
                lSqlParam[2] = new SqlParameter("@EventTime", SqlDbType.DateTime);
                // The digits and dashes in this format are copied literally, so only hour and
                // minute come from vEventTime: 14:30:45 becomes "1900-01-01 14:30", and both the
                // seconds and vEventTime's own date are dropped.
                lSqlParam[2].Value = vEventTime.ToString("1900-01-01 HH:mm");
                // Size 50 limits what is sent: a 60-character name goes out as its first 50
                // characters instead of failing.
                lSqlParam[3] = new SqlParameter("@EventName", SqlDbType.NVarChar, 50);
                lSqlParam[3].Value = vEventName;
                lSqlParam[4] = new SqlParameter("@Discription", SqlDbType.NVarChar);
                lSqlParam[4].Value = vDiscription;
                lSqlParam[5] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                lSqlParam[5].Value = vCreatedBy;
                lSqlParam[6] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                lSqlParam[6].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                lSqlParam[7] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[7].Value = vEventId;
                lSqlParam[8] = new SqlParameter("@IsMain", SqlDbType.TinyInt);
                // Always 0 from this method; no argument can change it.
                lSqlParam[8].Value = 0;
                lSqlParam[9] = new SqlParameter("@Reorder", SqlDbType.TinyInt);
                // TinyInt holds only 0 to 255, so a reorder count outside that range fails when
                // the command runs and the method returns false.
                lSqlParam[9].Value = vReorderCount;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "db_StoreEventMaster :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Looks up an occasion id from the same values StoreEventMaster sends, formatted
        /// identically but without the reorder count and main flag. Because of the formatting, two
        /// times that differ only in seconds, or names that differ only after 50 characters,
        /// produce identical parameters.
        /// </summary>
        public int GetEventMasterId(int vVenueId, DateTime vEventDate, DateTime vEventTime, string vEventName,
                    string vDiscription, int vCreatedBy, DateTime vCreatedOn, int vEventId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spGetEventIdByData";
                SqlParameter[] lSqlParam = new SqlParameter[8];
                lSqlParam[0] = new SqlParameter("@VenueId", SqlDbType.BigInt);
                lSqlParam[0].Value = vVenueId;
                lSqlParam[1] = new SqlParameter("@EventDate", SqlDbType.DateTime);
                lSqlParam[1].Value = vEventDate.ToString("yyyy-MM-dd");
                lSqlParam[2] = new SqlParameter("@EventTime", SqlDbType.DateTime);
                // Same literal 1900-01-01 prefix as in StoreEventMaster; both must use the same
                // format, or a lookup would send values that differ from the stored ones.
                lSqlParam[2].Value = vEventTime.ToString("1900-01-01 HH:mm");
                lSqlParam[3] = new SqlParameter("@EventName", SqlDbType.NVarChar, 50);
                lSqlParam[3].Value = vEventName;
                lSqlParam[4] = new SqlParameter("@Discription", SqlDbType.NVarChar);
                lSqlParam[4].Value = vDiscription;
                lSqlParam[5] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                lSqlParam[5].Value = vCreatedBy;
                lSqlParam[6] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                lSqlParam[6].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                lSqlParam[7] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[7].Value = vEventId;
                // The scalar goes through Convert.ToInt32 as in the other lookups: 0 for null, and
                // an exception, reported as 0 with ErrorFlag set, for DBNull or an out-of-range
                // value.
                int lStrOutput = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam));
                return lStrOutput;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventMasterId :" + ex.Message;
                // On failure this method also hands the text, prefixed with
                // "GetEventMasterIdAfetr", to ocError.GetErrorMessage together with the tag
                // "Wedding".
                ocError.GetErrorMessage("GetEventMasterIdAfetr" + cErrorLog, "Wedding");
                return 0;
            }
        }
        /// <summary>
        /// Stores an occasion's table set-up: table type, number of tables and chairs per table,
        /// with the creator and time. The seven parameters it builds inline match the ones
        /// OccTableParams builds, so GetEventTableId can find the stored set-up from the same
        /// arguments.
        /// </summary>
        public bool StoreEventTable(int vOccId, int vTableType, int vNoOfTable, int vChairsPerTable,
                    int vCreatedBy, DateTime vCreatedOn, int vEventId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spStoreOccTable";
                SqlParameter[] lSqlParam = new SqlParameter[7];
                lSqlParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                lSqlParam[0].Value = vOccId;
                lSqlParam[1] = new SqlParameter("@TableType", SqlDbType.Int);
                lSqlParam[1].Value = vTableType;
                lSqlParam[2] = new SqlParameter("@NoOfTable", SqlDbType.Int);
                lSqlParam[2].Value = vNoOfTable;
                lSqlParam[3] = new SqlParameter("@chairTable", SqlDbType.Int);
                lSqlParam[3].Value = vChairsPerTable;
                lSqlParam[4] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                lSqlParam[4].Value = vCreatedBy;
                lSqlParam[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The time is cut to whole seconds here and in OccTableParams alike, so the store
                // and the lookup send equal time stamps.
                lSqlParam[5].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                lSqlParam[6] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[6].Value = vEventId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "db_StoreEventTable :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists every table type as id and name strings. It returns an empty table when there are
        /// none and null on failure.
        /// </summary>
        public DataTable GetTableType()
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("TableTypeId");
                dt.Columns.Add("TableTypeName");
                string lStrQuery = "spGetTableType";
                lSqlCnn = ocSql.OpenDatabaseConnection();
                // Uses the ExecuteReader overload that takes no parameter argument.
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery);
                while (dr.Read())
                {
                    // Id and Table_Type become TableTypeId and TableTypeName, in that order.
                    dt.Rows.Add(dr["Id"], dr["Table_Type"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetTableType :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// Lists every relation as id and name strings, following the same pattern as GetTableType.
        /// </summary>
        public DataTable GetRelationMaster()
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("RelationId");
                dt.Columns.Add("RelationName");
                string lStrQuery = "spGetRelationMaster";
                lSqlCnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery);
                while (dr.Read())
                {
                    // Id and Relation_Name become RelationId and RelationName.
                    dt.Rows.Add(dr["Id"], dr["Relation_Name"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetRelationMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// The type of the event, by id and name.
        /// </summary>
        public DataTable GetEventTypename(int vEventId)
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("EventTypeId");
                dt.Columns.Add("EventTypeName");
                string lStrQuery = "spGetEventTypename";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                lSqlCnn = ocSql.OpenDatabaseConnection();
                // Each row read becomes one id and name pair; an unknown event gives an empty
                // table rather than null.
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    // Id and Event_Type become EventTypeId and EventTypeName.
                    dt.Rows.Add(dr["Id"], dr["Event_Type"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventTypename :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// The users who host the event, one row each.
        /// </summary>
        public DataTable GetEventHosts(int vEventId)
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("UserId");
                string lStrQuery = "spGetEventHosts";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                lSqlCnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    // Only User_Id is copied from each row, into the single UserId column.
                    dt.Rows.Add(dr["User_Id"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventHosts :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// The companions the user brings to the event, one row each.
        /// </summary>
        public DataTable GetUserCompanionList(int vUserId, int vEventId)
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("UserId");
                string lStrQuery = "spGetUserCompanionList";
                // Two parameters, the user and the event, since the list depends on both.
                SqlParameter[] lSqlParam = new SqlParameter[2];
                lSqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[0].Value = vUserId;
                lSqlParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[1].Value = vEventId;
                lSqlCnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    // As in GetEventHosts, each row becomes a one-column row holding the user id
                    // as a string.
                    dt.Rows.Add(dr["User_Id"]);
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserCompanionList :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// One occasion with its table set-up and how many of its guests attend, do not attend or
        /// have not answered yet. An unknown occasion gives an empty table.
        /// </summary>
        public DataTable GetEventDetailsById(int vOccId, int vEventId)
        {
            SqlConnection lSqlCnn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("EventId");
                dt.Columns.Add("VenueId");
                dt.Columns.Add("VenueName");
                dt.Columns.Add("EventName");
                // Typed as DateTime, unlike the other columns, so Occ_Date and Occ_Time stay
                // DateTime values. A database value that cannot be converted makes Rows.Add throw,
                // and the method returns null.
                dt.Columns.Add("EventDate", typeof(DateTime));
                dt.Columns.Add("EventTime", typeof(DateTime));
                dt.Columns.Add("Discription");
                dt.Columns.Add("TableTypeId");
                // The column is named TableTyppe, and callers must read it with exactly that
                // spelling.
                dt.Columns.Add("TableTyppe");
                dt.Columns.Add("NoOfTable");
                dt.Columns.Add("ChairTable");
                dt.Columns.Add("AttendCount");
                dt.Columns.Add("NotAttendCount");
                dt.Columns.Add("WaitingCount");
                dt.Columns.Add("EventImage");
                dt.Columns.Add("VenueAddress");
                string lStrQuery = "spGetEventDetailsById";
                SqlParameter[] lSqlParam = new SqlParameter[2];
                lSqlParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                lSqlParam[0].Value = vOccId;
                lSqlParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[1].Value = vEventId;
                lSqlCnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(lSqlCnn, CommandType.StoredProcedure, lStrQuery, lSqlParam);
                while (dr.Read())
                {
                    // Sixteen fields in the order of the columns above; Occ_Name, Occ_Date and
                    // Occ_Time from the database land in EventName, EventDate and EventTime.
                    dt.Rows.Add(dr["Id"],
                        dr["Venue_Id"],
                        dr["Venue_Name"],
                        dr["Occ_Name"],
                        dr["Occ_Date"],
                        dr["Occ_Time"],
                        dr["Discription"],
                        dr["TableType_Id"],
                        dr["Table_Type"],
                        dr["No_Of_Table"],
                        dr["Chair_Table"],
                        dr["Attend_Count"],
                        dr["NotAttend_Count"],
                        dr["Waiting_Count"],
                        dr["Event_Image"],
                        dr["Venue_Address"]
                        );
                }
                dr.Close();
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventDetailsById :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(lSqlCnn);
            }
        }
        /// <summary>
        /// The event's name; "" when there is none or on failure.
        /// </summary>
        public string GetEventName(int vEventId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spGetEventName";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                lSqlParam[0].Value = vEventId;
                // Convert.ToString turns both a null and a DBNull scalar into an empty string, so
                // "" is returned when there is no name as well as on failure; only ErrorFlag tells
                // them apart.
                return Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam));
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventName :" + ex.Message;
                return string.Empty;
            }
        }
        /// <summary>
        /// 1 when the user wants to be told of changes to the occasions they answered, else 0.
        /// </summary>
        public int CheckUserAttNotAttNoti(int vUserId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spCheckUserAttNotAttNoti";
                SqlParameter[] lSqlParam = new SqlParameter[1];
                lSqlParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                lSqlParam[0].Value = vUserId;
                // The int is passed through unchanged; 0 is also what a failure returns, so check
                // ErrorFlag before treating 0 as an answer.
                return Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam));
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckUserAttNotAttNoti :" + ex.Message;
                return 0;
            }
        }
        /// <summary>
        /// Links an image, by name and by id, to an occasion. True means only that the call did not
        /// throw.
        /// </summary>
        public bool StoreEventImage(int vOccId, string vImageName, int vImageId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spStoreEventImage";
                SqlParameter[] lSqlParam = new SqlParameter[3];
                lSqlParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                lSqlParam[0].Value = vOccId;
                lSqlParam[1] = new SqlParameter("@ImageName", SqlDbType.NVarChar);
                lSqlParam[1].Value = vImageName;
                lSqlParam[2] = new SqlParameter("@ImageId", SqlDbType.BigInt);
                lSqlParam[2].Value = vImageId;
                // The row count is not checked, as in the other non-query calls.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery, lSqlParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreEventImage :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// The id of the table set-up stored by StoreEventTable with the same values; 0 when none
        /// matches or on failure.
        /// </summary>
        public int GetEventTableId(int vOccId, int vTableType, int vNoOfTable, int vChairsPerTable,
                    int vCreatedBy, DateTime vCreatedOn, int vEventId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spGetEventTableId";
                // Uses OccTableParams, the builder shared with UpdateEventTable and
                // StoreEventTablelog, so all three send identically formatted values for the same
                // arguments.
                return Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, lStrQuery,
                    OccTableParams(vOccId, vTableType, vNoOfTable, vChairsPerTable, vCreatedBy, vCreatedOn, vEventId)));
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventTableId :" + ex.Message;
                return 0;
            }
        }
        public bool UpdateEventTable(int vOccId, int vTableType, int vNoOfTable, int vChairsPerTable,
                    int vUpdatedBy, DateTime vUpdatedOn, int vEventId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spUpdateEventTable";
                // A fresh parameter array is built for this command rather than reused from an
                // earlier call.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery,
                    OccTableParams(vOccId, vTableType, vNoOfTable, vChairsPerTable, vUpdatedBy, vUpdatedOn, vEventId));
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateEventTable :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Logs the table set-up the occasion had before an edit.
        /// </summary>
        public bool StoreEventTablelog(int vOccId, int vTableType, int vNoOfTable, int vChairsPerTable,
                    int vCreatedBy, DateTime vCreatedOn, int vEventId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spStoreEventTableLog";
                // Sends the same seven parameters as the update, so the logged row carries exactly
                // the values the caller passes in.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery,
                    OccTableParams(vOccId, vTableType, vNoOfTable, vChairsPerTable, vCreatedBy, vCreatedOn, vEventId));
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreEventTablelog :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Builds the seven occasion-table parameters. It returns a new array on each call because
        /// a SqlParameter can belong to only one command's collection at a time, and sharing one
        /// across calls would throw.
        /// </summary>
        private SqlParameter[] OccTableParams(int vOccId, int vTableType, int vNoOfTable, int vChairsPerTable,
                    int vCreatedBy, DateTime vCreatedOn, int vEventId)
        {
            SqlParameter[] lSqlParam = new SqlParameter[7];
            lSqlParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
            lSqlParam[0].Value = vOccId;
            lSqlParam[1] = new SqlParameter("@TableType", SqlDbType.Int);
            lSqlParam[1].Value = vTableType;
            lSqlParam[2] = new SqlParameter("@NoOfTable", SqlDbType.Int);
            lSqlParam[2].Value = vNoOfTable;
            lSqlParam[3] = new SqlParameter("@chairTable", SqlDbType.Int);
            lSqlParam[3].Value = vChairsPerTable;
            lSqlParam[4] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
            lSqlParam[4].Value = vCreatedBy;
            lSqlParam[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
            // Whole seconds, as in StoreEventTable, so values from both paths match.
            lSqlParam[5].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
            lSqlParam[6] = new SqlParameter("@EventId", SqlDbType.BigInt);
            lSqlParam[6].Value = vEventId;
            return lSqlParam;
        }
        /// <summary>
        /// Stores one table of an event with its name, chair count, type, creator and time, using
        /// TableMasterParams so GetTableMasterId can send the same values.
        /// </summary>
        public bool StoreTableMaster(int vTableId, string vTableName, int vEventId, int vChairsPerTable,
                    int vCreatedBy, DateTime vCreatedOn, int vTableType)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spStoreTableMaster";
                // True means only that the procedure raised no exception; the new table's id comes
                // from GetTableMasterId.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery,
                    TableMasterParams(vTableId, vTableName, vEventId, vChairsPerTable, vCreatedBy, vCreatedOn, vTableType));
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreTableMaster :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// The id of the table stored by StoreTableMaster with the same values; 0 when none
        /// matches or on failure.
        /// </summary>
        public int GetTableMasterId(int vTableId, string vTableName, int vEventId, int vChairsPerTable,
                    int vCreatedBy, DateTime vCreatedOn, int vTableType)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spGetTableMasterId";
                // Same builder as StoreTableMaster, so a lookup made with the arguments just
                // stored sends identical parameter values.
                return Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, lStrQuery,
                    TableMasterParams(vTableId, vTableName, vEventId, vChairsPerTable, vCreatedBy, vCreatedOn, vTableType)));
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetTableMasterId :" + ex.Message;
                return 0;
            }
        }
        private SqlParameter[] TableMasterParams(int vTableId, string vTableName, int vEventId, int vChairsPerTable,
                    int vCreatedBy, DateTime vCreatedOn, int vTableType)
        {
            SqlParameter[] lSqlParam = new SqlParameter[7];
            lSqlParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
            lSqlParam[0].Value = vTableId;
            lSqlParam[1] = new SqlParameter("@TableName", SqlDbType.NVarChar);
            lSqlParam[1].Value = vTableName;
            lSqlParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
            lSqlParam[2].Value = vEventId;
            lSqlParam[3] = new SqlParameter("@NoOfChair", SqlDbType.Int);
            lSqlParam[3].Value = vChairsPerTable;
            lSqlParam[4] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
            lSqlParam[4].Value = vCreatedBy;
            lSqlParam[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
            // Cut to whole seconds, so a store and a lookup made with the same DateTime send equal
            // strings.
            lSqlParam[5].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
            lSqlParam[6] = new SqlParameter("@TableTypeId", SqlDbType.Int);
            lSqlParam[6].Value = vTableType;
            return lSqlParam;
        }
        public bool UpdateEventMaster(int vOccId, int vVenueId, DateTime vEventDate, DateTime vEventTime, string vEventName,
                    string vDiscription, int vUpdatedBy, DateTime vUpdatedOn, int vEventId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spUpdateEvent";
                // Date and time are cut the same way as on store: the date to midnight and the
                // time to hour and minute on the 1900-01-01 date.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery,
                    OccParams(vOccId, vVenueId, vEventDate, vEventTime, vEventName, vDiscription, vUpdatedBy, vUpdatedOn, vEventId));
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateEventMaster :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Logs the values the occasion had before an edit.
        /// </summary>
        public bool StoreEventMasterlog(int vOccId, int vVenueId, DateTime vEventDate, DateTime vEventTime, string vEventName,
                    string vDiscription, int vCreatedBy, DateTime vCreatedOn, int vEventId)
        {
            try
            {
                ClearErrors();
                string lStrQuery = "spStoreEventLog";
                // Uses the same builder as UpdateEventMaster, so a log call made with the old
                // values records them in exactly the format an update would have sent.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, lStrQuery,
                    OccParams(vOccId, vVenueId, vEventDate, vEventTime, vEventName, vDiscription, vCreatedBy, vCreatedOn, vEventId));
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreEventMasterlog :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// The occasion's values, formatted as StoreEventMaster sends them.
        /// </summary>
        private SqlParameter[] OccParams(int vOccId, int vVenueId, DateTime vEventDate, DateTime vEventTime, string vEventName,
                    string vDiscription, int vCreatedBy, DateTime vCreatedOn, int vEventId)
        {
            // Nine entries: the eight StoreEventMaster values it shares (everything except the
            // main flag and reorder count), plus @OccId.
            SqlParameter[] lSqlParam = new SqlParameter[9];
            lSqlParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
            lSqlParam[0].Value = vOccId;
            lSqlParam[1] = new SqlParameter("@VenueId", SqlDbType.BigInt);
            lSqlParam[1].Value = vVenueId;
            lSqlParam[2] = new SqlParameter("@EventDate", SqlDbType.DateTime);
            lSqlParam[2].Value = vEventDate.ToString("yyyy-MM-dd");
            lSqlParam[3] = new SqlParameter("@EventTime", SqlDbType.DateTime);
            // The same literal-prefix format as StoreEventMaster: 09:05:59 becomes "1900-01-01
            // 09:05".
            lSqlParam[3].Value = vEventTime.ToString("1900-01-01 HH:mm");
            // Names longer than 50 characters are cut here too, exactly as on store.
            lSqlParam[4] = new SqlParameter("@EventName", SqlDbType.NVarChar, 50);
            lSqlParam[4].Value = vEventName;
            lSqlParam[5] = new SqlParameter("@Discription", SqlDbType.NVarChar);
            lSqlParam[5].Value = vDiscription;
            lSqlParam[6] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
            lSqlParam[6].Value = vCreatedBy;
            lSqlParam[7] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
            // Whole seconds, matching the creation time StoreEventMaster sends.
            lSqlParam[7].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
            lSqlParam[8] = new SqlParameter("@EventId", SqlDbType.BigInt);
            lSqlParam[8].Value = vEventId;
            return lSqlParam;
        }
    }
}

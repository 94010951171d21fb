/*
 * Data-access methods for events, guests, event type lookups, tasks, save-the-date images and
 * their text layout, venues, menus and drinks, each wrapping a single stored procedure. Every
 * method first calls ClearErrors, then either reads rows into a new DataTable or runs a non-query
 * or scalar call. Any exception is caught and turned into a sentinel result: null, false or 0. The
 * reason is kept in the shared cErrorFlag and cErrorLog fields. Read methods open a connection
 * through ocSql and hand it back to CloseDatabaseConncetion in a finally block; write methods pass
 * ocSql.connString() instead and open nothing here.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Core;

namespace Event
{
    public partial class EventMgntDBHelper
    {

        /// <summary>
        /// Returns one row per record the procedure yields, with its User_Id and User_Token copied
        /// into UserId and UserToken. Returns an empty table when nothing matches and null when
        /// anything throws, so callers must check for null before reading rows.
        /// </summary>
        public DataTable GetUserToken(string vUserId)
        {
            // Declared outside the try so the finally block can reach it; it stays null if
            // OpenDatabaseConnection throws, and that null is what CloseDatabaseConncetion then
            // receives.
            SqlConnection SqlCon = null;
            try
            {
                // Resets the instance's error state, so a caller must read cErrorFlag and
                // cErrorLog after a call and before the next one, which clears them again.
                ClearErrors();
                DataTable dtResponse = new DataTable();
                // Columns added by name alone are of type string, so reader values are stored in
                // their text form, and DBNull values stay DBNull.
                dtResponse.Columns.Add("UserId");
                dtResponse.Columns.Add("UserToken");
                string cQry = "spGetUserToken";

                SqlParameter[] Params = new SqlParameter[1];

                // No size is given, so SqlClient derives the parameter length from the string
                // passed in vUserId.
                Params[0] = new SqlParameter("@UserIds", SqlDbType.NVarChar);
                Params[0].Value = vUserId;

                SqlCon = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry, Params);
                // Rows.Add is positional: the reader values must stay in the same order as the
                // columns added above, or they land under the wrong names.
                while (Reader.Read())
                {
                    // A reader column that the procedure does not return makes the indexer throw;
                    // the catch below then turns that into a null result.
                    dtResponse.Rows.Add(Reader["User_Id"], Reader["User_Token"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                // Failure is reported through fields rather than an exception, so the caller sees
                // only null plus these two values.
                cErrorFlag = true;
                cErrorLog = "DB_GetUserToken :" + ex.Message;
                return null;
            }
            finally
            {
                // Runs on success and on failure alike, so the connection opened above is handed
                // back whether rows were read or the call threw.
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }


        /// <summary>
        /// Lists the attending guests for an occasion and event pair as user id, first name, last
        /// name and adult status.
        /// </summary>
        public DataTable GetEventAllAttendGuest(int vOccId, int vEventId)
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                // Unlike the other columns in this file, UserId is typed int, so each User_Id
                // value must convert to Int32 when the row is added; a value that does not convert
                // throws, and the method returns null.
                dtResponse.Columns.Add("UserId", typeof(int));
                dtResponse.Columns.Add("FirstName");
                dtResponse.Columns.Add("LastName");
                dtResponse.Columns.Add("AdultStatus");
                string cQry = "spGetEventAllAttendGuest";

                SqlParameter[] Params = new SqlParameter[2];

                // The int arguments are widened into BigInt parameters, so any int value fits.
                Params[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                Params[0].Value = vOccId;

                Params[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                Params[1].Value = vEventId;

                SqlCon = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry, Params);
                while (Reader.Read())
                {
                    dtResponse.Rows.Add(Reader["User_Id"], Reader["FirstName"], Reader["LastName"], Reader["Adult_Status"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventAllAttendGuest :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }


        /// <summary>
        /// Reads the full event list; this call has no parameters, so it uses the ExecuteReader
        /// overload without a parameter array.
        /// </summary>
        public DataTable GetAllEvents()
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                dtResponse.Columns.Add("EventId");
                dtResponse.Columns.Add("EventName");
                string cQry = "spGetAllEvents";

                SqlCon = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry);
                while (Reader.Read())
                {
                    // The procedure's Id and Event_Name columns are renamed here to EventId and
                    // EventName for callers.
                    dtResponse.Rows.Add(Reader["Id"], Reader["Event_Name"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetAllEvents :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }

        /// <summary>
        /// Returns the event type lookup list as id and name pairs.
        /// </summary>
        public DataTable GetEventTypeMaster()
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                dtResponse.Columns.Add("EventTypeId");
                dtResponse.Columns.Add("EventTypeName");
                string cQry = "spGetEventTypeMaster";

                SqlCon = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry);
                while (Reader.Read())
                {
                    dtResponse.Rows.Add(Reader["Id"], Reader["Event_Type"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventTypeMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }

        /// <summary>
        /// Returns the subtypes that belong to one event type, with vEventTypeId passed as the
        /// procedure's only filter.
        /// </summary>
        public DataTable GetEventSubTypeMaster(int vEventTypeId)
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                dtResponse.Columns.Add("EventSubTypeId");
                dtResponse.Columns.Add("EventSubTypeName");
                string cQry = "spGetEventSubTypeMaster";

                SqlParameter[] Params = new SqlParameter[1];

                Params[0] = new SqlParameter("@EventTypeId", SqlDbType.BigInt);
                Params[0].Value = vEventTypeId;

                SqlCon = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry, Params);
                while (Reader.Read())
                {
                    dtResponse.Rows.Add(Reader["Id"], Reader["EventSub_Type"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventSubTypeMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }

        /// <summary>
        /// Returns occasion ids and names for an event subtype, narrowed by an entity type code;
        /// the procedure called here is the ByEntity variant, not a name derived from the method
        /// name.
        /// </summary>
        public DataTable GetEventSubTypeOcc(int vEventSubTypeId,int vEntityType)
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                dtResponse.Columns.Add("OccId");
                dtResponse.Columns.Add("OccName");
                string cQry = "spGetEventSubTypeOccByEntity";

                SqlParameter[] Params = new SqlParameter[2];

                Params[0] = new SqlParameter("@EventSubTypeId", SqlDbType.BigInt);
                Params[0].Value = vEventSubTypeId;

                // The entity type goes over as a plain Int, while the subtype id uses BigInt.
                Params[1] = new SqlParameter("@EntityType", SqlDbType.Int);
                Params[1].Value = vEntityType;

                SqlCon = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry, Params);
                while (Reader.Read())
                {
                    dtResponse.Rows.Add(Reader["Id"], Reader["Occ_Type"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventSubTypeOcc :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }

        /// <summary>
        /// Changes an event's date; the method returns true when the procedure runs without
        /// throwing and false with the error fields set when it throws.
        /// </summary>
        public bool UpdateEventDate(int vEventId, DateTime vEventDate)
        {
            try
            {
                ClearErrors();
                string cQry = "spUpdateEventDate";
                SqlParameter[] Params = new SqlParameter[2];

                Params[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                Params[0].Value = vEventId;

                Params[1] = new SqlParameter("@EventDate", SqlDbType.DateTime);
                // Only the day part is formatted into the string, so a value at 18:45 reaches the
                // DateTime parameter as that day at midnight.
                Params[1].Value = vEventDate.ToString("yyyy-MM-dd");

                // Passes a connection string rather than an opened connection, so there is no
                // connection for a finally block to close here.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cQry, Params);
                // True means only that no exception occurred; the number of rows the procedure
                // changed is not checked, so an unknown event id still returns true.
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateEventDate :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads the default task template list: id, days-before offset, task text and category.
        /// </summary>
        public DataTable GetTaskListDefault()
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                dtResponse.Columns.Add("TaskId");
                dtResponse.Columns.Add("TaskDays");
                dtResponse.Columns.Add("TaskName");
                dtResponse.Columns.Add("CategoryId");
                string cQry = "spGetTaskListDefault";

                SqlCon = ocSql.OpenDatabaseConnection();
                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry);
                while (Reader.Read())
                {
                    // DaysBefore and TaskList are mapped to TaskDays and TaskName; the argument
                    // order follows the column order above.
                    dtResponse.Rows.Add(Reader["Id"], Reader["DaysBefore"], Reader["TaskList"],Reader["Category_Id"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetTaskListDefault :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }

        /// <summary>
        /// Stores one task for an event from fourteen arguments, sending fifteen parameters because
        /// DefaultEntry is fixed inside the method; returns true unless the procedure call throws.
        /// </summary>
        public bool StoreTaskMgnt(string vTaskName,int vTaskPriority,DateTime vTaskDate,int vTaskCatId,string vNote,int vAssignToId,int vIsDone,int vUserId,DateTime vCreatedOn,int vEventId,DateTime vRemindme,int vTaskDefId,DateTime vTaskTime,DateTime vRemindDate)
        {
            try
            {
                ClearErrors();
                string cQry = "spStoreTaskMgnt";
                // The array length must match the number of slots filled below; any slot left null
                // would make the call throw and the method return false.
                SqlParameter[] Params = new SqlParameter[15];

                Params[0] = new SqlParameter("@TaskName", SqlDbType.NVarChar);
                Params[0].Value = vTaskName;

                // TinyInt holds 0 to 255, so a priority outside that range fails when the
                // parameter is converted and the method returns false; the same range applies to
                // vIsDone.
                Params[1] = new SqlParameter("@TaskPriority", SqlDbType.TinyInt);
                Params[1].Value = vTaskPriority;

                Params[2] = new SqlParameter("@TaskDate", SqlDbType.DateTime);
                // The task date is cut to its day; any time of day is carried separately by
                // vTaskTime.
                Params[2].Value = vTaskDate.ToString("yyyy-MM-dd");

                Params[3] = new SqlParameter("@TaskCatId", SqlDbType.Int);
                Params[3].Value = vTaskCatId;

                // The declared size of 100 means SqlClient sends at most 100 characters of the
                // note.
                Params[4] = new SqlParameter("@Note", SqlDbType.NVarChar,100);
                Params[4].Value = vNote;

                Params[5] = new SqlParameter("@AssignToId", SqlDbType.Int);
                Params[5].Value = vAssignToId;

                Params[6] = new SqlParameter("@IsDone", SqlDbType.TinyInt);
                Params[6].Value = vIsDone;

                Params[7] = new SqlParameter("@UserId", SqlDbType.BigInt);
                Params[7].Value = vUserId;

                Params[8] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // CreatedOn keeps seconds but drops fractions of a second because of this format.
                Params[8].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");

                Params[9] = new SqlParameter("@EventId", SqlDbType.BigInt);
                Params[9].Value = vEventId;

                Params[10] = new SqlParameter("@RemindMe", SqlDbType.DateTime);
                // Only hours and minutes of vRemindme are sent; its day and seconds are dropped,
                // and the reminder day travels on its own in vRemindDate.
                Params[10].Value = vRemindme.ToString("HH:mm");

                Params[11] = new SqlParameter("@DefaultEntry", SqlDbType.TinyInt);
                // Every task stored through this method carries DefaultEntry 0, whatever the
                // caller passes; no argument feeds this slot.
                Params[11].Value = "0";

                Params[12] = new SqlParameter("@TaskDefId", SqlDbType.Int);
                Params[12].Value = vTaskDefId;

                Params[13] = new SqlParameter("@TaskTime", SqlDbType.DateTime);
                // Like the reminder, only the hours and minutes of vTaskTime reach the procedure.
                Params[13].Value = vTaskTime.ToString("HH:mm");

                Params[14] = new SqlParameter("@RemindDate", SqlDbType.DateTime);
                Params[14].Value = vRemindDate.ToString("yyyy-MM-dd");

                // The result of the call is not read; success is judged only by the absence of an
                // exception.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cQry, Params);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreTaskMgnt :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns the default tasks still pending for an event, including the assignee and the
        /// template id that each row came from.
        /// </summary>
        public DataTable GetPenddingDefaultTask(int vEventId)
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                dtResponse.Columns.Add("TaskId");
                dtResponse.Columns.Add("AssignToId");
                dtResponse.Columns.Add("TaskDefId");
                dtResponse.Columns.Add("TaskName");
                dtResponse.Columns.Add("TaskDays");
                dtResponse.Columns.Add("CategoryId");
                string cQry = "spGetPenddingDefaultTask";
                SqlParameter[] Params = new SqlParameter[1];
                Params[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                Params[0].Value = vEventId;
                SqlCon = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry, Params);
                while (Reader.Read())
                {
                    // TaskDays is the fifth column here but the second in GetTaskListDefault, so
                    // code shared between the two tables should read columns by name, not by
                    // index.
                    dtResponse.Rows.Add(Reader["Id"], Reader["Assign_To_Id"],Reader["TaskDefId"], Reader["TaskList"], Reader["DaysBefore"], Reader["Category_Id"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetPenddingDefaultTask :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }

        /// <summary>
        /// Deletes a task, passing the event id with the task id to the procedure; returns true
        /// whenever the call does not throw, even if no row matched.
        /// </summary>
        public bool DeleteTaskMgnt(int vTaskId,int vEventId)
        {
            try
            {
                ClearErrors();

                string cQry = "spDeleteTaskMgnt";
                SqlParameter[] Params = new SqlParameter[2];

                Params[0] = new SqlParameter("@TaskId", SqlDbType.BigInt);
                Params[0].Value = vTaskId;

                Params[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                Params[1].Value = vEventId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cQry, Params);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_DeleteTaskMgnt :" + ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Reads the save-the-date image list as id and image name pairs.
        /// </summary>
        public DataTable GetSaveTheDateMaster()
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                dtResponse.Columns.Add("STDId");
                dtResponse.Columns.Add("STDImage");
                string cQry = "spGetSaveTheDateMaster";

                SqlCon = ocSql.OpenDatabaseConnection();
                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry);
                while (Reader.Read())
                {
                    dtResponse.Rows.Add(Reader["Id"], Reader["Image_Name"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetSaveTheDateMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }

        /// <summary>
        /// Returns every text and layout row stored for one save-the-date id, each with its
        /// background image name.
        /// </summary>
        public DataTable GetSaveTheDateDateils(int vSTDId)
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                dtResponse.Columns.Add("DataText");
                dtResponse.Columns.Add("ImageSize");
                dtResponse.Columns.Add("ImageFont");
                dtResponse.Columns.Add("ImageColor");
                dtResponse.Columns.Add("ImagehorizonX");
                dtResponse.Columns.Add("ImageverticalY");
                dtResponse.Columns.Add("ImageFlag");
                dtResponse.Columns.Add("BackGroundImg");
                string cQry = "spGetSaveTheDateDateils";

                SqlParameter[] Params = new SqlParameter[1];

                Params[0] = new SqlParameter("@STDId", SqlDbType.BigInt);
                Params[0].Value = vSTDId;

                SqlCon = ocSql.OpenDatabaseConnection();
                
                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon,CommandType.StoredProcedure,cQry,Params);
                while (Reader.Read())
                {
                    // All eight values go into string columns, so sizes and coordinates come back
                    // as text and must be parsed by the caller.
                    dtResponse.Rows.Add(Reader["Data_Text"], Reader["ImageSize"], Reader["ImageFont"], Reader["ImageColor"], Reader["ImagehorizonX"], Reader["ImageverticalY"], Reader["ImageFlag"], Reader["BackGround_Image"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetSaveTheDateDateils :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }

        /// <summary>
        /// Returns the venues linked to an event; an event with no venue yields an empty table, not
        /// null.
        /// </summary>
        public DataTable GetEventVanue(int vEventId)
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                dtResponse.Columns.Add("VenueId");
                dtResponse.Columns.Add("VenueName");
                dtResponse.Columns.Add("VenueAddress");
                string cQry = "spGetEventVanue";

                SqlParameter[] Params = new SqlParameter[1];

                Params[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                Params[0].Value = vEventId;

                SqlCon = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry,Params);
                while (Reader.Read())
                {
                    dtResponse.Rows.Add(Reader["Venue_Id"], Reader["Venue_Name"], Reader["Venue_Address"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventVanue :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }

        /// <summary>
        /// Returns the event's date and time as two DateTime columns, one row per record the
        /// procedure yields.
        /// </summary>
        public DataTable GetEventDate(int vEventId)
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                // Both columns are typed DateTime, so the formatted strings added below are parsed
                // back into DateTime values when each row is stored.
                dtResponse.Columns.Add("EventDate", typeof(DateTime));
                dtResponse.Columns.Add("EventTime", typeof(DateTime));
                string cQry = "spGetEventDate";

                SqlParameter[] Params = new SqlParameter[1];

                Params[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                Params[0].Value = vEventId;

                SqlCon = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry, Params);
                while (Reader.Read())
                {
                    // The round trip through text keeps only the day in EventDate and only hours
                    // and minutes in EventTime; a DBNull in either source column makes
                    // Convert.ToDateTime throw, and the method returns null.
                    dtResponse.Rows.Add(Convert.ToDateTime(Reader["Occ_Date"]).ToString("yyyy-MM-dd"), Convert.ToDateTime(Reader["Occ_Time"]).ToString("HH:mm"));
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventDate :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }

        /// <summary>
        /// Creates a save-the-date record for an event and returns the integer the procedure yields
        /// as a scalar, or 0 when the call throws.
        /// </summary>
        public int StoreSaveTheDate(string vImageName,int vEventId,int vCreatedBy,int vBSTDId,int STDId)
        {
            try
            {
                ClearErrors();
                string cQry = "spStoreSaveTheDate";
                SqlParameter[] Params = new SqlParameter[6];

                // Image names are sent as at most 50 characters because of the declared size.
                Params[0] = new SqlParameter("@ImageName", SqlDbType.NVarChar,50);
                Params[0].Value = vImageName;

                // The parameter name must match the procedure's declared name exactly as written,
                // so it stays as it stands.
                Params[1] = new SqlParameter("@Eventd", SqlDbType.BigInt);
                Params[1].Value = vEventId;

                Params[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                Params[2].Value = vCreatedBy;

                Params[3] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The creation time is taken from this process's local clock at the moment of the
                // call, not supplied by the caller.
                Params[3].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                Params[4] = new SqlParameter("@BSTDId", SqlDbType.Int);
                Params[4].Value = vBSTDId;

                Params[5] = new SqlParameter("@STDId", SqlDbType.BigInt);
                Params[5].Value = STDId;

                // A null scalar converts to 0 without setting the error flag, so a 0 result alone
                // does not show whether the call failed; check cErrorFlag as well.
                int lastId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cQry, Params));

                return lastId;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreSaveTheDate :" + ex.Message;
                // 0 is the failure sentinel, so callers should treat it as an invalid id.
                return 0;
            }
        }

        /// <summary>
        /// Stores one text and layout entry for a save-the-date id; all layout values travel as
        /// strings of up to 50 characters.
        /// </summary>
        public bool StoreSaveTheDateDetails(int vSTDId,string vSData,string vImageSize,string vImageFont,string vImageColor,string vImagehorizonX,string vImageverticalY,string vImageFlag)
        {
            try
            {
                ClearErrors();
                string cQry = "spStoreSaveTheDateDetails";
                SqlParameter[] Params = new SqlParameter[8];

                Params[0] = new SqlParameter("@STDId", SqlDbType.BigInt);
                Params[0].Value = vSTDId;

                // Each NVarChar(50) parameter sends at most 50 characters of the matching
                // argument.
                Params[1] = new SqlParameter("@SSData", SqlDbType.NVarChar,50);
                Params[1].Value = vSData;

                Params[2] = new SqlParameter("@ImageSize", SqlDbType.NVarChar,50);
                Params[2].Value = vImageSize;

                Params[3] = new SqlParameter("@ImageFont", SqlDbType.NVarChar,50);
                Params[3].Value = vImageFont;

                Params[4] = new SqlParameter("@ImageColor", SqlDbType.NVarChar,50);
                Params[4].Value = vImageColor;

                Params[5] = new SqlParameter("@ImagehorizonX", SqlDbType.NVarChar,50);
                Params[5].Value = vImagehorizonX;

                Params[6] = new SqlParameter("@ImageverticalY", SqlDbType.NVarChar,50);
                Params[6].Value = vImageverticalY;

                Params[7] = new SqlParameter("@ImageFlag", SqlDbType.NVarChar,50);
                Params[7].Value = vImageFlag;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cQry, Params);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreSaveTheDateDetails :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists the save-the-date records for an event with their image name and favorite and
        /// selected flags.
        /// </summary>
        public DataTable GetSaveTheDate(int vEventId)
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                dtResponse.Columns.Add("STDId");
                dtResponse.Columns.Add("STDImage");
                dtResponse.Columns.Add("FavoriteFlag");
                dtResponse.Columns.Add("SelectedFlag");
                string cQry = "spGetSaveTheDate";

                SqlParameter[] Params = new SqlParameter[1];

                Params[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                Params[0].Value = vEventId;

                SqlCon = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry, Params);
                while (Reader.Read())
                {
                    // Favorite_Flag and Selected_Flag come back as text in string columns, so any
                    // flag test must compare text or parse first.
                    dtResponse.Rows.Add(Reader["Id"], Reader["ImageName"],Reader["Favorite_Flag"],Reader["Selected_Flag"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetSaveTheDate :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }

        /// <summary>
        /// Like GetSaveTheDateDateils, but it returns each detail row's own Id and leaves out the
        /// background image column.
        /// </summary>
        public DataTable GetEventSTDDetails(int vSTDId)
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                dtResponse.Columns.Add("Id");
                dtResponse.Columns.Add("DataText");
                dtResponse.Columns.Add("ImageSize");
                dtResponse.Columns.Add("ImageFont");
                dtResponse.Columns.Add("ImageColor");
                dtResponse.Columns.Add("ImagehorizonX");
                dtResponse.Columns.Add("ImageverticalY");
                dtResponse.Columns.Add("ImageFlag");
                string cQry = "spGetEventSTDDetails";

                SqlParameter[] Params = new SqlParameter[1];

                Params[0] = new SqlParameter("@STDId", SqlDbType.BigInt);
                Params[0].Value = vSTDId;

                SqlCon = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry, Params);
                while (Reader.Read())
                {
                    // The eight values must keep the column order set above, starting with Id.
                    dtResponse.Rows.Add(Reader["Id"], Reader["Data_Text"],Reader["ImageSize"],Reader["ImageFont"],Reader["ImageColor"],Reader["ImagehorizonX"],Reader["ImageverticalY"],Reader["ImageFlag"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventSTDDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }

        /// <summary>
        /// Returns the background images for a save-the-date id within an event, with BSTDId mapped
        /// to StdId.
        /// </summary>
        public DataTable GetSTDBackgroundImage(int vSTDId,int vEventId)
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                dtResponse.Columns.Add("StdId");
                dtResponse.Columns.Add("StdBack");
                string cQry = "spGetSTDBackgroundImage";

                SqlParameter[] Params = new SqlParameter[2];

                Params[0] = new SqlParameter("@STDId", SqlDbType.BigInt);
                Params[0].Value = vSTDId;

                Params[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                Params[1].Value = vEventId;

                SqlCon = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry, Params);
                while (Reader.Read())
                {
                    // BSTDId here is the kind of value StoreSaveTheDate accepts as vBSTDId.
                    dtResponse.Rows.Add(Reader["BSTDId"], Reader["BackGround_Image"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetSTDBackgroundImage :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }


        #region " For Automation "

        /// <summary>
        /// Updates a table's type, chair count and name, stamping the updater and the current local
        /// time; returns true unless the procedure call throws.
        /// </summary>
        public bool UpdateTableNew(int vTableId, int vTableTypeId, int vNoOfChair, int vUpdatedBy, String tablename)
        {
            try
            {
                ClearErrors();
                string cQry = "spUpdateTableNew";

                SqlParameter[] Params = new SqlParameter[6];

                Params[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                Params[0].Value = vTableId;

                Params[1] = new SqlParameter("@TableTypeId", SqlDbType.Int);
                Params[1].Value = vTableTypeId;

                Params[2] = new SqlParameter("@NoOfChair", SqlDbType.Int);
                Params[2].Value = vNoOfChair;

                Params[3] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                Params[3].Value = vUpdatedBy;

                Params[4] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // The update time is generated here, so two calls within the same second get the
                // same stamp.
                Params[4].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // No size is declared, so the length of tablename sets the parameter size.
                Params[5] = new SqlParameter("@TableName", SqlDbType.NVarChar);
                Params[5].Value = tablename;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cQry, Params);

                return true;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateTable :" + ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Reads the menu type lookup list as id and type pairs.
        /// </summary>
        public DataTable GetMenuMaster()
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                dtResponse.Columns.Add("MenuId");
                dtResponse.Columns.Add("MenuType");
                string cQry = "spGetMenuMaster";

                SqlCon = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry);
                while (Reader.Read())
                {
                    dtResponse.Rows.Add(Reader["Id"], Reader["Menu_Type"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetMenuMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }

        /// <summary>
        /// Reads the drink type lookup list as id and type pairs; on failure it returns null with
        /// the error text set like the others.
        /// </summary>
        public DataTable GetDrinkMaster()
        {
            SqlConnection SqlCon = null;
            try
            {
                ClearErrors();
                DataTable dtResponse = new DataTable();
                dtResponse.Columns.Add("DrinkId");
                dtResponse.Columns.Add("DrinkType");
                string cQry = "spGetDrinkMaster";

                SqlCon = ocSql.OpenDatabaseConnection();

                SqlDataReader Reader;
                Reader = ocSql.ExecuteReader(SqlCon, CommandType.StoredProcedure, cQry);
                while (Reader.Read())
                {
                    // Drink_Type is renamed to DrinkType; the Id column of this procedure is
                    // exposed as DrinkId.
                    dtResponse.Rows.Add(Reader["Id"], Reader["Drink_Type"]);
                }
                Reader.Close();
                return dtResponse;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetDrinkTypeJson :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(SqlCon);
            }
        }
        #endregion

    }
}

/*
 * Each public method here runs one named stored procedure through the shared ocSql helper and
 * turns the outcome into a plain return value. Read methods open a connection, copy every reader
 * row into a new DataTable whose column names are fixed in code, close the reader and return the
 * table, and a finally block closes the connection. Write methods and single-value reads pass
 * ocSql.connString() instead of an open connection and return a bool, a string or an int. All of
 * them call ClearErrors first. On any exception they set cErrorFlag and cErrorLog and return null,
 * false, an empty string or 0, so callers read those two fields to learn why a call failed.
 */
namespace Event
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Core;
    public partial class EventMgntDBHelper
    {
        #region Functions
        /// <summary>
        /// Used to Get Dress Code Master Details
        /// </summary>
        /// <returns></returns>
        public DataTable GetDressMaster()
        {
            // Declared before the try so the finally block can hand it to CloseDatabaseConncetion;
            // if OpenDatabaseConnection itself throws, the value passed there is still null.
            SqlConnection oCon = null;
            try
            {

                // ClearErrors runs before the first step that can throw; in this file only the
                // catch blocks assign cErrorFlag and cErrorLog.
                ClearErrors();
                // Built inside the try, so on failure this partly filled table is dropped and the
                // caller gets null instead.
                DataTable oDT = new DataTable();

                // Columns added without a type are string columns, so the reader's values are
                // stored as text. Callers index these names, not the database names: DressCodeId,
                // for example, holds the Id column. The third name is spelled DresType and must be
                // used as written.
                oDT.Columns.Add("DressCodeId");
                oDT.Columns.Add("DressCode");
                oDT.Columns.Add("DresType");

                String pSQL = "spGetDressMaster";

                oCon = ocSql.OpenDatabaseConnection();
                // Casting null to SqlParameter[] gives the argument a type, so the call binds to
                // the overload that takes a parameter array; the procedure receives no parameters.
                SqlDataReader oReader = ocSql.ExecuteReader(oCon, CommandType.StoredProcedure, pSQL, (SqlParameter[])null);
                while (oReader.Read())
                {
                    // Rows.Add fills columns by position, so the three reader values must stay in
                    // the same order as the three Columns.Add calls above; adding or moving a
                    // column means changing both places.
                    oDT.Rows.Add(
                    oReader["Id"],
                    oReader["Dress_Code"],
                    oReader["Dress_Type"]);
                }
                // The reader is closed inside the try before the table is returned; the connection
                // is left to the finally block, which runs after the return value is fixed.
                oReader.Close();
                return oDT;
            }
            catch (Exception ex)
            {
                // A failure returns null rather than an empty table, so a caller can tell no rows
                // (an empty DataTable) from a failed call (null, with cErrorFlag set).
                this.cErrorFlag = true;
                // The log prefix is DB_GetDressCodeType, not this method's name, so search logs by
                // this text.
                this.cErrorLog = "DB_GetDressCodeType :" + ex.Message;
                return null;
            }
            finally
            {
                // Runs on both the success and the failure path, after the return value has been
                // evaluated.
                ocSql.CloseDatabaseConncetion(oCon);
            }
        }

        /// <summary>
        /// This used to Get the Event user Details
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetEventUserOrderBy(int vEventId,int vOrderBy,string searchstring)
        {
            SqlConnection oCon = null;
            try
            {

                ClearErrors();
                DataTable oDT = new DataTable();

                oDT.Columns.Add("UserId");
                oDT.Columns.Add("FirstName");
                oDT.Columns.Add("LastName");
                oDT.Columns.Add("AdultStatus");
                oDT.Columns.Add("GenderId");

                String pSQL = "spGetEventUserOrderBy";

                // The three parameters bind by name to the procedure; the int event id is sent as
                // BigInt, which holds any int value.
                SqlParameter[] oParam = new SqlParameter[3];
                oParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[0].Value = vEventId;
                oParam[1] = new SqlParameter("@Orderby", SqlDbType.Int);
                // vOrderBy is passed through unchanged; what each number means is decided inside
                // the procedure.
                oParam[1].Value = vOrderBy;
                // With an explicit size of 50, SqlClient sends at most 50 characters, so a longer
                // search string reaches the procedure truncated. The name @SerchStr binds by name
                // and must stay spelled as the procedure declares it.
                oParam[2] = new SqlParameter("@SerchStr", SqlDbType.NVarChar,50);
                // If searchstring is null, the parameter value is null rather than DBNull.Value,
                // and ADO.NET then does not send the parameter at all. The procedure then either
                // uses its default or raises an error, which ends in the catch below.
                oParam[2].Value = searchstring;

                oCon = ocSql.OpenDatabaseConnection();
                SqlDataReader oReader = ocSql.ExecuteReader(oCon, CommandType.StoredProcedure, pSQL, oParam);
                while (oReader.Read())
                {
                    // Maps the reader columns User_Id, Adult_Status and the others onto UserId,
                    // AdultStatus and so on, by position; all five table columns are string-typed.
                    oDT.Rows.Add(
                    oReader["User_Id"],
                    oReader["FirstName"],
                    oReader["LastName"],
                    oReader["Adult_Status"],
                    oReader["GenderId"]);
                }
                oReader.Close();
                return oDT;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEventUserOrderBy :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oCon);
            }
        }

        /// <summary>
        /// This Used to getUserAllOccasions & getUserInfoAtStatus & getUserCommitAtStatus
        /// </summary>
        /// <param name="vUserId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vOccId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public DataTable GetUserAllOneOccByType(int vUserId, int vEventId,string vOccId,int type)
        {
            SqlConnection oCon = null;
            try
            {

                ClearErrors();
                DataTable oDT = new DataTable();

                // GETId receives the reader's Id column. Only GuestStatus is typed, so it is the
                // one column whose values are checked for type on insert.
                oDT.Columns.Add("GETId");
                oDT.Columns.Add("OccId");
                oDT.Columns.Add("OccName");
                // Typed as int so callers get numbers here. A Guest_Status value that can't
                // convert to int makes Rows.Add throw, which lands in the catch and turns the
                // whole result into null; a database NULL is stored as DBNull.
                oDT.Columns.Add("GuestStatus", typeof(int));
                

                String pSQL = "spGetUserAllOneOccByType";

                SqlParameter[] oParam = new SqlParameter[4];
                oParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                oParam[0].Value = vUserId;
                oParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[1].Value = vEventId;
                // The occasion id is a string here, unlike the int ids elsewhere in this file, and
                // is cut to 50 characters if longer.
                oParam[2] = new SqlParameter("@OccId", SqlDbType.NVarChar,50);
                oParam[2].Value = vOccId;
                // TinyInt holds 0 to 255. A type value outside that range can't be converted when
                // the command runs, so the call returns null and logs the error.
                oParam[3] = new SqlParameter("@Type", SqlDbType.TinyInt);
                oParam[3].Value = type;

                oCon = ocSql.OpenDatabaseConnection();
                // Runs the procedure with all four parameters; the rows it returns decide what the
                // table holds for the chosen type.
                SqlDataReader oReader = ocSql.ExecuteReader(oCon, CommandType.StoredProcedure, pSQL, oParam);
                while (oReader.Read())
                {
                    oDT.Rows.Add(
                    oReader["Id"],
                    oReader["Occ_Id"],
                    oReader["Occ_Name"],
                    oReader["Guest_Status"]);
                }
                oReader.Close();
                return oDT;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetUserAllOneOcc :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oCon);
            }
        }

        /// <summary>
        /// This Used to Get the Event Manu Showtime Details
        /// </summary>
        /// <param name="vRoleId"></param>
        /// <returns></returns>
        public DataTable GetShowTimeModules(int vRoleId)
        {
            // Created before the try, unlike the other readers; this makes no difference to
            // callers, because the catch still returns null rather than this table.
            DataTable oDT = new DataTable();
            SqlConnection oCon = null;
            try
            {
                ClearErrors();

                oDT.Columns.Add("ModuleId");
                oDT.Columns.Add("ModuleName");

                String pSQL = "spGetShowRoleModules";
                // Here the connection opens before the parameter array is built; neither step
                // depends on the other, so the order does not change the result.
                oCon = ocSql.OpenDatabaseConnection();
                
                SqlParameter[] oParam = new SqlParameter[1];
                // The procedure parameter is named @vRoleId, with the v prefix, and binds by that
                // exact name.
                oParam[0] = new SqlParameter("@vRoleId", SqlDbType.BigInt);
                oParam[0].Value = vRoleId;

                SqlDataReader oReader = ocSql.ExecuteReader(oCon, CommandType.StoredProcedure, pSQL, oParam);
                while (oReader.Read())
                {
                    // The reader column Name is stored as ModuleName; ModuleId keeps its name.
                    oDT.Rows.Add(
                    oReader["ModuleId"],
                    oReader["Name"]);
                }
                oReader.Close();
                return oDT;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                // No separator is written between the prefix and the exception message, so the log
                // entry reads as one run-on string.
                this.cErrorLog = "db_GetShowTimeModules" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oCon);
            }
        }

        /// <summary>
        /// Used to Get Event Occasion Details
        /// </summary>
        /// <param name="OccId"></param>
        /// <returns></returns>
        public DataTable GetOccDetByOccId(int OccId) 
        {
            SqlConnection oCon = null;
            try
            {

                ClearErrors();
                DataTable oDT = new DataTable();

                // OccId and VenueId are int columns; a value that can't convert makes Rows.Add
                // throw and the call return null.
                oDT.Columns.Add("OccId", typeof(int));
                oDT.Columns.Add("VenueId", typeof(int));
                oDT.Columns.Add("VenueName");
                oDT.Columns.Add("VenueAddr");
                oDT.Columns.Add("OccName");
                // OccDate and OccTime are DateTime columns even though the loop below adds
                // formatted strings; the DataTable parses each string back to a DateTime as the
                // row is added.
                oDT.Columns.Add("OccDate",typeof(DateTime));
                oDT.Columns.Add("OccTime",typeof(DateTime));
                oDT.Columns.Add("Discription");
                oDT.Columns.Add("OccImage");

                String pSQL = "spGetOccDetByOccId";
                oCon = ocSql.OpenDatabaseConnection();

                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = OccId;

                SqlDataReader oReader = ocSql.ExecuteReader(oCon, CommandType.StoredProcedure, pSQL, oParam);
                while (oReader.Read())
                {
                    // The date values make a round trip through text. Occ_Date, formatted as
                    // yyyy-MM-dd, loses its time part and parses back as midnight. Occ_Time,
                    // formatted as yyyy-MM-dd HH:mm, loses its seconds, so 18:45:30 is stored as
                    // 18:45:00 on the same day. A database NULL in either column makes
                    // Convert.ToDateTime throw, and then the whole call returns null.
                    oDT.Rows.Add(
                    oReader["Id"],
                    oReader["Venue_Id"],
                    oReader["Venue_Name"],
                    oReader["Venue_Addr"],
                    oReader["Occ_Name"],
                    Convert.ToDateTime(oReader["Occ_Date"]).ToString("yyyy-MM-dd"),
                    Convert.ToDateTime(oReader["Occ_Time"]).ToString("yyyy-MM-dd HH:mm"),
                    oReader["Discription"],
                    oReader["Event_Image"]);
                }
                oReader.Close();
                return oDT;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                // The log prefix is DB_GetEventMaster, not this method's name.
                this.cErrorLog = "DB_GetEventMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oCon);
            }
        }

        /// <summary>
        /// Used to Get the Current Status
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public string GetEventCurrentStatus(int vEventId)
        {
            try
            {
                // There is no connection variable and no finally block: ExecuteScalar is given
                // ocSql.connString() rather than an open connection, so this method holds no
                // connection of its own to close.
                ClearErrors();
              
                String pSQL = "spGetEventCurrentStatus";

                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@eventid", SqlDbType.BigInt);
                oParam[0].Value = vEventId;
                // Convert.ToString turns both a null result and DBNull into an empty string, so an
                // event with no status value comes back as an empty string.
                string vStatus = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam));
                return vStatus;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEventCurrentStatus :" + ex.Message;
                // A missing status also yields an empty string, so only cErrorFlag tells a failure
                // apart from no value.
                return string.Empty;
            }
        }
                
        /// <summary>
        /// Used to Get the RSVP Schedule Occasions
        /// </summary>
        /// <param name="vRSVPSchId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetRSVPScheduleOcc(int vRSVPSchId,int vEventId)
        {
            SqlConnection oCon = null;
            try
            {
                ClearErrors();

                DataTable oDT = new DataTable();
                // OccId is typed int here, so callers get numbers; OccName stays text.
                oDT.Columns.Add("OccId", typeof(int));
                oDT.Columns.Add("OccName");

                String pSQL = "spGetRSVPScheduleOcc";

                SqlParameter[] oParam = new SqlParameter[2];
                oParam[0] = new SqlParameter("@RSVPSchId", SqlDbType.BigInt);
                oParam[0].Value = vRSVPSchId;
                oParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[1].Value = vEventId;
                oCon = ocSql.OpenDatabaseConnection();
                SqlDataReader oReader = ocSql.ExecuteReader(oCon, CommandType.StoredProcedure, pSQL, oParam);
                
                while (oReader.Read())
                {
                    // Occ_Id and Occ_Name fill OccId and OccName by position.
                    oDT.Rows.Add(
                        oReader["Occ_Id"],
                        oReader["Occ_Name"]);
                }
                oReader.Close();
                return oDT;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetRSVPScheduleOcc :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oCon);
            }
        }

        /// <summary>
        /// Used to Update the save the date favorite status
        /// </summary>
        /// <param name="vSTDId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public bool StoreSTDFavorite(int vSTDId, int vEventId) 
        {
            try
            {
                ClearErrors();
                String pSQL = "spStoreSTDFavorite";
                SqlParameter[] oParam = new SqlParameter[2];
                oParam[0] = new SqlParameter("@STDId", SqlDbType.BigInt);
                oParam[0].Value = vSTDId;
                oParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[1].Value = vEventId;
               
                // Any value ExecuteNonQuery returns is not used, so true means only that no
                // exception came back; an id that matches no row also yields true, unless the
                // procedure itself raises an error.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreSTDFavorite :" + ex.Message;
                // false with cErrorFlag set is the only failure signal; no partial result is
                // reported.
                return false;
            }
        }

        /// <summary>
        /// Used to Update the save the date selected status
        /// </summary>
        /// <param name="vSTDId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public bool StoreSTDSelect(int vSTDId , int vEventId)
        {
            try
            {
                ClearErrors();
                String pSQL = "spStoreSTDSelect";
                SqlParameter[] oParam = new SqlParameter[2];
                oParam[0] = new SqlParameter("@STDId", SqlDbType.BigInt);
                oParam[0].Value = vSTDId;
                oParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[1].Value = vEventId;
                
                // Same contract as StoreSTDFavorite: the same two ids go to a different procedure,
                // and true only means no exception.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreSTDSelect :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Used to Get Save The Date
        /// </summary>
        /// <param name="vImageName"></param>
        /// <param name="vEventId"></param>
        /// <param name="vCreatedBy"></param>
        /// <param name="bSTDId"></param>
        /// <returns></returns>
        public DataTable GetSaveTheDateId(string vImageName, int vEventId, int vCreatedBy,int bSTDId) 
        {
            SqlConnection oCon = null;
            try
            {
                ClearErrors();

                DataTable oDT = new DataTable();
                oDT.Columns.Add("STDId");
                oDT.Columns.Add("STDImage");
                oDT.Columns.Add("FavoriteFlag");
                oDT.Columns.Add("SelectedFlag");

                String pSQL = "spGetSaveTheDateId";

                SqlParameter[] oParam = new SqlParameter[4];
                // An image name longer than 50 characters is truncated before it is sent.
                oParam[0] = new SqlParameter("@ImageName", SqlDbType.NVarChar,50);
                oParam[0].Value = vImageName;
                // The procedure parameter is named @Eventd. Binding is by name, so it must stay
                // spelled exactly as the procedure declares it.
                oParam[1] = new SqlParameter("@Eventd", SqlDbType.BigInt);
                oParam[1].Value = vEventId;
                oParam[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                oParam[2].Value = vCreatedBy;
                // bSTDId goes out as Int, while the other two ids go out as BigInt.
                oParam[3] = new SqlParameter("@BSTDId", SqlDbType.Int);
                oParam[3].Value = bSTDId;

                oCon = ocSql.OpenDatabaseConnection();
                SqlDataReader oReader = ocSql.ExecuteReader(oCon, CommandType.StoredProcedure, pSQL, oParam);

                while (oReader.Read())
                {
                    // Id, ImageName, Favorite_Flag and Selected_Flag fill STDId, STDImage,
                    // FavoriteFlag and SelectedFlag. All four columns are untyped, so the flags
                    // reach callers as strings, not as bool or int.
                    oDT.Rows.Add(
                        oReader["Id"],
                        oReader["ImageName"],
                        oReader["Favorite_Flag"],
                        oReader["Selected_Flag"]);
                }
                oReader.Close();
                return oDT;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetSaveTheDateId :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oCon);
            }
        }

        /// <summary>
        /// Used to Delete the Event Occasion
        /// </summary>
        /// <param name="vOccId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public bool DeleteOccassion(int vOccId, int vEventId, int vUserId) 
        {
            try
            {
                ClearErrors();
                String pSQL = "spDeleteOccassion";
                SqlParameter[] oParam = new SqlParameter[3];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = vOccId;
                oParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[1].Value = vEventId;
                oParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                oParam[2].Value = vUserId;

                // All three ids are sent as BigInt. As with the other writes, true reports only
                // that the call did not throw, not how many rows changed.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_DeleteOccassion :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Used to Get the Occasion Name List
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetWODateOccList(int vEventId)
        {
            SqlConnection oCon = null;
            try
            {
                ClearErrors();

                DataTable oDT = new DataTable();
                // These columns are untyped, so OccId here is text, unlike the int OccId in
                // GetOccReorderList and GetRSVPScheduleOcc.
                oDT.Columns.Add("OccId");
                oDT.Columns.Add("OccName");
                oDT.Columns.Add("EventImage");

                String pSQL = "spGetWODateOccList";

                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[0].Value = vEventId;
               
                oCon = ocSql.OpenDatabaseConnection();
                SqlDataReader oReader = ocSql.ExecuteReader(oCon, CommandType.StoredProcedure, pSQL, oParam);

                while (oReader.Read())
                {
                    // Id fills OccId and Event_Image fills EventImage; there is no date column in
                    // this list.
                    oDT.Rows.Add(
                        oReader["Id"], 
                        oReader["Occ_Name"],
                        oReader["Event_Image"]);
                }
                oReader.Close();
                return oDT;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetWODateOccList : " + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oCon);
            }

        }

        /// <summary>
        /// Used to Update the Event Occasion Priority
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vOccId"></param>
        /// <param name="vPriority"></param>
        /// <returns></returns>
        public bool UpdateOccPriority(int vEventId, int vOccId, int vPriority)
        {
            try
            {
                ClearErrors();
                String pSQL = "spUpdateOccPriority";
                
                SqlParameter[] oParam = new SqlParameter[3];
                oParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[0].Value = vEventId;
                oParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[1].Value = vOccId;
                // The priority number is sent as Int under @PriorityFlag; how the procedure
                // applies it to the other occasions is decided inside it.
                oParam[2] = new SqlParameter("@PriorityFlag", SqlDbType.Int);
                oParam[2].Value = vPriority;

                // Returns true once the call completes without an exception, whatever the
                // procedure changed.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "db_UpdateOccPriority :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Used to Get the Event Occasion Reorder List
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetOccReorderList(int vEventId)
        {
            SqlConnection oCon = null;
            try
            {
                ClearErrors();
                DataTable oDT = new DataTable();

                // Same layout and typing as GetOccDetByOccId, without the VenueAddr column.
                oDT.Columns.Add("OccId", typeof(int));
                oDT.Columns.Add("VenueId", typeof(int));
                oDT.Columns.Add("VenueName");
                oDT.Columns.Add("OccName");
                oDT.Columns.Add("OccDate", typeof(DateTime));
                oDT.Columns.Add("OccTime", typeof(DateTime));
                oDT.Columns.Add("Discription");
                oDT.Columns.Add("OccImage");

                String pSQL = "spGetOccReorderList";
                oCon = ocSql.OpenDatabaseConnection();

                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[0].Value = vEventId;

                SqlDataReader oReader = ocSql.ExecuteReader(oCon, CommandType.StoredProcedure, pSQL, oParam);
                while (oReader.Read())
                {
                    // Same text round trip as GetOccDetByOccId: dates keep only the day, times
                    // drop their seconds, and a NULL date or time in any row makes the whole list
                    // null.
                    oDT.Rows.Add(
                    oReader["Id"],
                    oReader["Venue_Id"],
                    oReader["Venue_Name"],
                    oReader["Occ_Name"],
                    Convert.ToDateTime(oReader["Occ_Date"]).ToString("yyyy-MM-dd"),
                    Convert.ToDateTime(oReader["Occ_Time"]).ToString("yyyy-MM-dd HH:mm"),
                    oReader["Discription"],
                    oReader["Event_Image"]);
                }
                oReader.Close();
                return oDT;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetOccReorderList :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oCon);
            }
        }

        /// <summary>
        /// Used to Get the Priority No
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public int GetWOOccLastPriority(int vEventId)
        {
            try
            {
                ClearErrors();

                string pSQL = "spGetWOOccLastPriority";

                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[0].Value = vEventId;
                // Convert.ToInt32 maps a null result to 0, but a DBNull result throws, which is
                // caught below; either way the caller gets 0.
                int vNumber = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam));
                return vNumber;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetWOOccLastPriority :" + ex.Message;
                // 0 is also what a null result returns, so only cErrorFlag tells a failure apart.
                return 0;
            }
        }

        /// <summary>
        /// Used to Store the Event Manu
        /// </summary>
        /// <param name="vOccId"></param>
        /// <param name="vManuName"></param>
        /// <param name="vCreatedBy"></param>
        /// <returns></returns>
        public bool StoreOccMenuNew(int vOccId, string vManuName, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                String pSQL = "spStoreOccMenu_New";

                SqlParameter[] oParam = new SqlParameter[3];
                // OccId goes out as Int here, while the occasion reads above send it as BigInt.
                oParam[0] = new SqlParameter("@OccId", SqlDbType.Int);
                oParam[0].Value = vOccId;

                // Menu names longer than 100 characters are truncated before they are sent.
                oParam[1] = new SqlParameter("@MenuName", SqlDbType.NVarChar, 100);
                oParam[1].Value = vManuName;

                oParam[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                oParam[2].Value = vCreatedBy;

                // true only means no exception; no new menu id is returned to the caller.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "db_StoreOccMenuNew :" + ex.Message;
                return false;
            }


        }

        /// <summary>
        /// Used to Store the Event New Drink
        /// </summary>
        /// <param name="vOccId"></param>
        /// <param name="vDrinkName"></param>
        /// <param name="vCreatedBy"></param>
        /// <returns></returns>
        public bool StoreOccDrinkNew(int vOccId, string vDrinkName, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                String pSQL = "spStoreOccDrink_New";

                SqlParameter[] oParam = new SqlParameter[3];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.Int);
                oParam[0].Value = vOccId;

                // Drink names longer than 100 characters are truncated before they are sent.
                oParam[1] = new SqlParameter("@DrinkName", SqlDbType.NVarChar, 100);
                oParam[1].Value = vDrinkName;

                oParam[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                oParam[2].Value = vCreatedBy;

                // As with the menu store, the call returns only success or failure, not the new
                // row's id.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "db_StoreOccDrinkNew :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Used to Update the Event Manu 
        /// </summary>
        /// <param name="vOccMenuId"></param>
        /// <param name="vOccId"></param>
        /// <param name="vMenuName"></param>
        /// <param name="vUpdatedBy"></param>
        /// <returns></returns>
        public bool UpdateOccMenuNew(int vOccMenuId, int vOccId, string vMenuName, int vUpdatedBy)
        { 
            try
            {
                ClearErrors();
                String pSQL = "spUpdateOccMenu_New";

                SqlParameter[] oParam = new SqlParameter[4];
                // Both the menu row id and its occasion id are sent, so the caller must know both.
                oParam[0] = new SqlParameter("@OccMenuId", SqlDbType.Int);
                oParam[0].Value = vOccMenuId;

                oParam[1] = new SqlParameter("@OccId", SqlDbType.Int);
                oParam[1].Value = vOccId;

                oParam[2] = new SqlParameter("@MenuName", SqlDbType.NVarChar, 100);
                oParam[2].Value = vMenuName;

                oParam[3] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                oParam[3].Value = vUpdatedBy;

                // true only means the procedure ran without an exception.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam);
                return true;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_UpdateOccMenuNew :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Used to Update the Event Drink
        /// </summary>
        /// <param name="vOccDrinkId"></param>
        /// <param name="vOccId"></param>
        /// <param name="vDrinkName"></param>
        /// <param name="vUpdatedBy"></param>
        /// <returns></returns>
        public bool UpdateOccDrinkNew(int vOccDrinkId, int vOccId, string vDrinkName, int vUpdatedBy)
        {
            try
            {
                ClearErrors();
                String pSQL = "spUpdateOccDrink_New";

                SqlParameter[] oParam = new SqlParameter[4];
                // Mirrors UpdateOccMenuNew with drink names; the same Int and NVarChar(100) typing
                // applies.
                oParam[0] = new SqlParameter("@OccDrinkId", SqlDbType.Int);
                oParam[0].Value = vOccDrinkId;

                oParam[1] = new SqlParameter("@OccId", SqlDbType.Int);
                oParam[1].Value = vOccId;

                oParam[2] = new SqlParameter("@DrinkName", SqlDbType.NVarChar, 100);
                oParam[2].Value = vDrinkName;

                oParam[3] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                oParam[3].Value = vUpdatedBy;

                // true only means the procedure ran without an exception.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_UpdateOccDrinkNew :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Used to Delete the Event Manu
        /// </summary>
        /// <param name="vOccMenuId"></param>
        /// <param name="vOccId"></param>
        /// <param name="vUpdatedBy"></param>
        /// <returns></returns>
        public bool DeleteOccMenuNew(int vOccMenuId,int vOccId , int vUpdatedBy)
        {
            try
            {
                ClearErrors();
                String pSQL = "spDeleteOccMenu_New";

                SqlParameter[] oParam = new SqlParameter[3];
                oParam[0] = new SqlParameter("@OccMenuId", SqlDbType.Int);
                oParam[0].Value = vOccMenuId;
                
                oParam[1] = new SqlParameter("@OccId", SqlDbType.Int);
                oParam[1].Value = vOccId;

                // The vUpdatedBy argument is sent under the name @UserId.
                oParam[2]= new SqlParameter("@UserId", SqlDbType.BigInt);
                oParam[2].Value = vUpdatedBy;

                // true only means no exception; a menu id that matches no row also yields true
                // unless the procedure raises an error.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam);
                return true;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_DeleteOccMenuNew :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Used to Delete the Event Drink
        /// </summary>
        /// <param name="vOccDrinkId"></param>
        /// <param name="vOccId"></param>
        /// <param name="vUpdatedBy"></param>
        /// <returns></returns>
        public bool DeleteOccDrinkNew(int vOccDrinkId, int vOccId, int vUpdatedBy)
        {
            try
            {
                ClearErrors();
                String pSQL = "spDeleteOccDrink_New";

                SqlParameter[] oParam = new SqlParameter[3];
                oParam[0] = new SqlParameter("@OccDrinkId", SqlDbType.Int);
                oParam[0].Value = vOccDrinkId;
                
                oParam[1] = new SqlParameter("@OccId", SqlDbType.Int);
                oParam[1].Value = vOccId;

                // As in DeleteOccMenuNew, vUpdatedBy is sent under the name @UserId.
                oParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                oParam[2].Value = vUpdatedBy;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_DeleteOccDrinkNew :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Used to Update the New Event Manu
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vMenuName"></param>
        /// <param name="vUpdatedBy"></param>
        /// <returns></returns>
        public bool UpdateOccasionMenuAll(int vEventId, string vMenuName, int vUpdatedBy, string vOldMenuName)
        {
            try
            {
                ClearErrors();
                String pSQL = "spUpdateOccasionMenuAll";
                
                SqlParameter[] oParam = new SqlParameter[4];
                // EventId goes out as Int here, while the reads in this file send it as BigInt.
                oParam[0] = new SqlParameter("@EventId", SqlDbType.Int);
                oParam[0].Value = vEventId;

                oParam[1] = new SqlParameter("@MenuName", SqlDbType.NVarChar, 100);
                oParam[1].Value = vMenuName;

                oParam[2] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                oParam[2].Value = vUpdatedBy;

                // Both the new and the old name are sent, each cut to 100 characters; the
                // procedure receives the event and the two names but no menu row id.
                oParam[3] = new SqlParameter("@OldMenuName", SqlDbType.NVarChar, 100);
                oParam[3].Value = vOldMenuName;

                // true only means no exception came back.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam);
                return true;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "UpdateOccasionMenuAll :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Used to Update the New Event Drink
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vDrinkName"></param>
        /// <param name="vUpdatedBy"></param>
        /// <returns></returns>
        public bool UpdateOccasionDrinkAll(int vEventId, string vDrinkName, int vUpdatedBy, string vOldDrinkName)
        {
            try
            {
                ClearErrors();
                // The procedure name is spUpdateOccDrinkAll, which differs in form from this
                // method's name; search by this text when tracing the call.
                String pSQL = "spUpdateOccDrinkAll";
                
                SqlParameter[] oParam = new SqlParameter[4];
                oParam[0] = new SqlParameter("@EventId", SqlDbType.Int);
                oParam[0].Value = vEventId;

                oParam[1] = new SqlParameter("@DrinkName", SqlDbType.NVarChar, 100);
                oParam[1].Value = vDrinkName;

                oParam[2] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                oParam[2].Value = vUpdatedBy;

                oParam[3] = new SqlParameter("@OldDrinkName", SqlDbType.NVarChar, 100);
                oParam[3].Value = vOldDrinkName;

                // true only means no exception came back.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam);
                return true;
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "UpdateOccasionDrinkAll :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Used to Get the Event Manu
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetOccMenuNew(int vEventId)
        {
            SqlConnection oCon = null;
            try
            {
                ClearErrors();

                DataTable oDT = new DataTable();
                // The column is named ManuName and is filled from the reader's Menu_Name; callers
                // must use the ManuName spelling.
                oDT.Columns.Add("ManuName");

                String pSQL = "spGetOccMenu_New";

                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[0].Value = vEventId;

                oCon = ocSql.OpenDatabaseConnection();
                SqlDataReader oReader = ocSql.ExecuteReader(oCon, CommandType.StoredProcedure, pSQL, oParam);

                while (oReader.Read())
                {
                    // The table has a single column, so each row holds just one name.
                    oDT.Rows.Add(
                        oReader["Menu_Name"]);
                }
                oReader.Close();
                return oDT;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetOccMenuNew :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oCon);
            }
        }

        /// <summary>
        /// Used to Get the Event Drink
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetOccDrinkNew(int vEventId)
        {
            SqlConnection oCon = null;
            try
            {
                ClearErrors();

                DataTable oDT = new DataTable();
                // Here the table column and the reader column share the name DrinkName.
                oDT.Columns.Add("DrinkName");

                String pSQL = "spGetOccDrink_New";

                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[0].Value = vEventId;

                oCon = ocSql.OpenDatabaseConnection();
                SqlDataReader oReader = ocSql.ExecuteReader(oCon, CommandType.StoredProcedure, pSQL, oParam);

                while (oReader.Read())
                {
                    // The table has a single column, so each row holds just one drink name.
                    oDT.Rows.Add(
                        oReader["DrinkName"]);
                }
                oReader.Close();
                return oDT;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetOccDrinkNew :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oCon);
            }
        }

        /// <summary>
        /// Used to Delete the New Event manu
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vMenuName"></param>
        /// <param name="vUpdatedBy"></param>
        /// <returns></returns>
        public bool DeleteOccMenuAll(int vEventId,string vMenuName , int vUpdatedBy) 
        {
            try
            {
                ClearErrors();
                String pSQL = "spDeleteOccMenuAll";
                
                SqlParameter[] oParam = new SqlParameter[3];
                // EventId goes out as Int here; the menu name is cut to 100 characters before it
                // is sent.
                oParam[0] = new SqlParameter("@EventId", SqlDbType.Int);
                oParam[0].Value = vEventId;

                oParam[1] = new SqlParameter("@MenuName", SqlDbType.NVarChar, 100);
                oParam[1].Value = vMenuName;

                oParam[2] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                oParam[2].Value = vUpdatedBy;

                // true reports only that no exception came back, not how many rows were removed.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, pSQL, oParam);
                return true;

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_DeleteOccMenuAll :" + ex.Message;
                return false;
            }
        }

        #endregion

    }
}

/*
 * Runs the stored procedures behind occasion setup and seating: lookup lists of drink types and
 * dress codes, an occasion's dress codes, menus and drinks, guest and wedding images, a phone
 * number's events, guest lists for an occasion, and table and chair records. Every method follows
 * one pattern: it calls ClearErrors, builds a SqlParameter array and hands the procedure to ocSql.
 * Readers copy each row into a DataTable whose column names are fixed here and often differ from
 * the procedure's result columns. Writes go through ExecuteNonQuery or ExecuteScalar with
 * ocSql.connString(). Any exception is caught and recorded in the shared cErrorFlag and cErrorLog,
 * so callers see only a null, false, 0 or empty result and must read those fields before making
 * another call on the same instance.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Core;

namespace Event
{
    public partial class EventMgntDBHelper
    {
        #region "Get Drink Type"
        /// <summary>
        /// Returns every row from spGetDrinkTypeJson as DrinkId and DrinkType. The procedure takes
        /// no parameters, so null is passed for the parameter array. A query with no rows gives an
        /// empty table with both columns. Null is returned only after an exception, so callers can
        /// tell "no drink types" apart from a failure.
        /// </summary>
        public DataTable GetDrinkTypeJson()
        {
            // Declared outside try and set to null so the finally block can reach it even when
            // OpenDatabaseConnection throws; in that case null is what gets passed to
            // CloseDatabaseConncetion.
            SqlConnection cnn = null;
            try
            {
                ClearErrors();

                // Columns added by name alone are string columns, so a numeric Id of 7 from the
                // reader is stored as "7"; callers comparing IDs must parse them or compare them
                // as text.
                DataTable vTable = new DataTable();
                vTable.Columns.Add("DrinkId");
                vTable.Columns.Add("DrinkType");

                string vSql = "spGetDrinkTypeJson";
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, null);
                while (dr.Read())
                {
                    // Values are read by column name, so a renamed or missing result column throws
                    // IndexOutOfRangeException and the method returns null instead of a partial
                    // table.
                    vTable.Rows.Add(dr["Id"], dr["Drink_Type"]);
                }
                // This runs only when every row was read; if a row throws, control skips it and
                // goes straight to the catch and finally.
                dr.Close();
                // The table holds its own values rather than the reader, so it stays usable after
                // finally closes the connection that produced it.
                return vTable;
            }
            catch (Exception ex)
            {
                // The message is prefixed with DB_ and the method name, so entries in the one
                // shared cErrorLog can be traced back to the failing call.
                cErrorFlag = true;
                cErrorLog = "DB_GetDrinkTypeJson :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        #endregion

        #region "Dress Code Methods"
        /// <summary>
        /// Returns the dress codes spGetDressCodeType gives for vType, using DressCodeId and
        /// DressCode string columns. vType is sent as NVarChar with Size 50, so a longer value is
        /// cut to its first 50 characters before the procedure sees it.
        /// </summary>
        public DataTable GetDressCodeType(string vType)
        {
            SqlConnection cnn = null;
            try
            {
                ClearErrors();
                DataTable vTable = new DataTable();
                vTable.Columns.Add("DressCodeId");
                vTable.Columns.Add("DressCode");
                string vSql = "spGetDressCodeType";
                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@DressType", SqlDbType.NVarChar, 50);
                oParam[0].Value = vType;
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, oParam);
                while (dr.Read())
                {
                    vTable.Rows.Add(dr["Id"], dr["Dress_Code"]);
                }
                dr.Close();
                return vTable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetDressCodeType :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        #endregion

        #region "Occasion Dress Code Methods"
        /// <summary>
        /// Saves a pair of dress-code IDs, one for men and one for women, against an occasion
        /// through spStoreOccDress. The int arguments widen to the BigInt parameters without loss.
        /// True means only that no exception came back; whether a row was inserted, updated or left
        /// alone is not reported.
        /// </summary>
        public bool StoreOccDress(int vOccId, int vManDressId, int vWomanDressId)
        {
            try
            {
                ClearErrors();
                string vSql = "spStoreOccDress";
                SqlParameter[] oParam = new SqlParameter[3];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = vOccId;

                oParam[1] = new SqlParameter("@ManDressId", SqlDbType.BigInt);
                oParam[1].Value = vManDressId;

                oParam[2] = new SqlParameter("@WomanDressId", SqlDbType.BigInt);
                oParam[2].Value = vWomanDressId;

                // Passes the connection string rather than a connection opened here, so this
                // method has no connection of its own to close and needs no finally block.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, vSql, oParam);
                return true;
            }
            catch (Exception ex)
            {
                // False plus cErrorFlag is the only failure signal; the exception is not rethrown,
                // and its message is kept only in cErrorLog.
                cErrorFlag = true;
                cErrorLog = "DB_StoreOccDress :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Returns the occasion's dress-code assignment rows from spGetOccDressCode with both
        /// dress-code columns as bare IDs. GetOccDressCodeMan and GetOccDressCodeWoman return the
        /// dress-code text alongside the ID.
        /// </summary>
        public DataTable GetOccDressCode(int vOccId)
        {
            SqlConnection cnn = null;
            try
            {
                ClearErrors();
                DataTable vTable = new DataTable();
                vTable.Columns.Add("Id");
                vTable.Columns.Add("OccasionId");
                vTable.Columns.Add("ManDressCodeId");
                vTable.Columns.Add("WomanDressCodeId");
                string vSql = "spGetOccDressCode";
                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = vOccId;
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, oParam);
                while (dr.Read())
                {
                    vTable.Rows.Add(dr["Id"], dr["Occasion_Id"], dr["ManDressCode_Id"], dr["WomanDressCode_Id"]);
                }
                dr.Close();
                return vTable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccDressCode :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        /// <summary>
        /// Runs spOccDressCodeInValid for one occasion and reports only whether it threw. The value
        /// ExecuteNonQuery returns is discarded, so true does not say how many rows changed.
        /// </summary>
        public bool OccDressCodeInValid(int vOccId)
        {
            try
            {
                ClearErrors();
               
                string vSql = "spOccDressCodeInValid";
                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = vOccId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, vSql, oParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_OccDressCodeInValid :" + ex.Message;
                return false;
            }
        }
        #endregion

        #region "Occasion Menu/Drink"
        /// <summary>
        /// Lists the occasion's menus from spGetOccMenu. MenuId is converted to int as each row is
        /// added, so a non-numeric or out-of-range MenuId makes Rows.Add throw and the whole call
        /// returns null. OccMenuId, OccId, MenuType and IsDefault stay strings.
        /// </summary>
        public DataTable GetOccMenu(int vOccId)
        {
            SqlConnection cnn = null;
            try
            {
                ClearErrors();
                DataTable vTable = new DataTable();
                vTable.Columns.Add("OccMenuId");
                vTable.Columns.Add("OccId");
                // Typed as int, unlike its neighbours; a Select or sort on this column compares
                // numbers, whereas a string column would put "10" before "9".
                vTable.Columns.Add("MenuId", typeof(int));
                vTable.Columns.Add("MenuType");
                vTable.Columns.Add("IsDefault");
                string vSql = "spGetOccMenu";
                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = vOccId;
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, oParam);
                while (dr.Read())
                {
                    // IsDefault is held as text; if the procedure returns a bit column, it arrives
                    // as "True" or "False" rather than 1 or 0.
                    vTable.Rows.Add(dr["Id"], dr["Occasion_Id"], dr["MenuId"], dr["Menu_Type"], dr["IsDefault"]);
                }
                dr.Close();
                return vTable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccMenu :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        /// <summary>
        /// Same shape as GetOccMenu but for drinks. spGetOccDrink rows become OccDrinkId, OccId, an
        /// int DrinkId, DrinkType and IsDefault, and a non-numeric DrinkId fails the whole call
        /// with null.
        /// </summary>
        public DataTable GetOccDrink(int vOccId)
        {
            SqlConnection cnn = null;
            try
            {
                ClearErrors();
                DataTable vTable = new DataTable();
                vTable.Columns.Add("OccDrinkId");
                vTable.Columns.Add("OccId");
                vTable.Columns.Add("DrinkId", typeof(int));
                vTable.Columns.Add("DrinkType");
                vTable.Columns.Add("IsDefault");
                string vSql = "spGetOccDrink";
                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = vOccId;
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, oParam);
                while (dr.Read())
                {
                    vTable.Rows.Add(dr["Id"], dr["Occasion_Id"], dr["DrinkId"], dr["Drink_Type"],dr["IsDefault"]);
                }
                dr.Close();
                return vTable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccDrink :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        /// <summary>
        /// spGetOccDressCodeMan supplies both the ID and the dress-code text. ManDressCode_Id is
        /// mapped into a generic DressCodeId column, giving the men's and women's lists identical
        /// column names.
        /// </summary>
        public DataTable GetOccDressCodeMan(int vOccId)
        {
            SqlConnection cnn = null;
            try
            {
                ClearErrors();
                DataTable vTable = new DataTable();
                vTable.Columns.Add("OccDressId");
                vTable.Columns.Add("OccId");
                vTable.Columns.Add("DressCodeId");
                vTable.Columns.Add("DressCode");
                string vSql = "spGetOccDressCodeMan";
                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = vOccId;
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, oParam);
                while (dr.Read())
                {
                    vTable.Rows.Add(dr["Id"], dr["Occasion_Id"], dr["ManDressCode_Id"], dr["Dress_Code"]);
                }
                dr.Close();
                return vTable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccDressCodeMan :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        /// <summary>
        /// Mirrors GetOccDressCodeMan, using spGetOccDressCodeWoman and WomanDressCode_Id. The two
        /// returned tables share column names, so code written against one reads the other
        /// unchanged.
        /// </summary>
        public DataTable GetOccDressCodeWoman(int vOccId)
        {
            SqlConnection cnn = null;
            try
            {
                ClearErrors();
                DataTable vTable = new DataTable();
                vTable.Columns.Add("OccDressId");
                vTable.Columns.Add("OccId");
                vTable.Columns.Add("DressCodeId");
                vTable.Columns.Add("DressCode");
                string vSql = "spGetOccDressCodeWoman";
                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = vOccId;
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, oParam);
                while (dr.Read())
                {
                    vTable.Rows.Add(dr["Id"], dr["Occasion_Id"], dr["WomanDressCode_Id"], dr["Dress_Code"]);
                }
                dr.Close();
                return vTable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccDressCodeWoman :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        /// <summary>
        /// Stores an image string for a guest through spStoreGuestImg. The value goes as NVarChar
        /// sized 100, so a longer string is cut to 100 characters before it reaches the database,
        /// and the method still returns true in that case.
        /// </summary>
        public bool StoreGuestImg(int vGuestId, string vGuestImg)
        {
            try
            {
                ClearErrors();
                string vSql = "spStoreGuestImg";
                SqlParameter[] oParam = new SqlParameter[2];
                oParam[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                oParam[0].Value = vGuestId;

                oParam[1] = new SqlParameter("@GuestImg", SqlDbType.NVarChar,100);
                oParam[1].Value = vGuestImg;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, vSql, oParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreGuestImg :" + ex.Message;
                return false;
            }
        }
        #endregion

        #region "App Methods"
        /// <summary>
        /// Lists the events tied to a phone number through spGetUserEventList. The number is sent
        /// unchanged as NVarChar 50, so any normalising of its format has to happen before the
        /// call.
        /// </summary>
        public DataTable GetUserEventList(string vMobileNumber)
        {
            SqlConnection cnn = null;
            try
            {
                ClearErrors();
                DataTable vTable = new DataTable();
                vTable.Columns.Add("WeddingInfoId");
                vTable.Columns.Add("AccountId");
                vTable.Columns.Add("EventName");
                vTable.Columns.Add("EventDate");
                vTable.Columns.Add("WeddingImage");
                string vSql = "spGetUserEventList";
                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@PhoneNumber", SqlDbType.NVarChar, 50);
                oParam[0].Value = vMobileNumber;
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, oParam);
                while (dr.Read())
                {
                    // Wedding_Name becomes EventName, and Wedding_Date is turned into a yyyy-MM-dd
                    // string, which drops any time part. A NULL date cannot pass through
                    // Convert.ToDateTime and throws, so one such row makes the whole call return
                    // null instead of a shorter list.
                    vTable.Rows.Add(dr["Id"], dr["AccountId"], dr["Wedding_Name"], Convert.ToDateTime(dr["Wedding_Date"]).ToString("yyyy-MM-dd"), dr["WeddingImage"]);
                }
                dr.Close();
                return vTable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserEventList :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        public bool StoreWeddingImg(int vWeddingId, string vWeddingImg)
        {
            try
            {
                ClearErrors();
                string vSql = "spStoreWeddingImg";
                SqlParameter[] oParam = new SqlParameter[2];
                oParam[0] = new SqlParameter("@WeddingId", SqlDbType.BigInt);
                oParam[0].Value = vWeddingId;

                oParam[1] = new SqlParameter("@WeddingImg", SqlDbType.NVarChar, 100);
                oParam[1].Value = vWeddingImg;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, vSql, oParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreWeddingImg :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Lists guests for one occasion within one event from spOccassionwiseUser. Result columns
        /// are renamed on the way in: Occ_Id becomes OccId, User_Id becomes UserId, UserImage
        /// becomes GuestImage and Guest_Type becomes GuestType, while FirstName, LastName and
        /// CompCount keep their names. Zero rows give an empty seven-column table.
        /// </summary>
        public DataTable OccassionwiseUser(int vOccId, int vEventId)
        {
            SqlConnection cnn = null;
            try
            {
                ClearErrors();
                DataTable vTable = new DataTable();
                vTable.Columns.Add("OccId");
                vTable.Columns.Add("UserId");
                vTable.Columns.Add("FirstName");
                vTable.Columns.Add("LastName");
                vTable.Columns.Add("CompCount");
                vTable.Columns.Add("GuestImage");
                vTable.Columns.Add("GuestType");
                string vSql = "spOccassionwiseUser";
                SqlParameter[] oParam = new SqlParameter[2];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = vOccId;

                oParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[1].Value = vEventId;
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, oParam);
                while (dr.Read())
                {
                    // Rows.Add fills columns by position, so the order of values must match the
                    // order of the Columns.Add calls above; otherwise an image would land in
                    // CompCount, for example, with no error, because every column is a string.
                    vTable.Rows.Add(dr["Occ_Id"], dr["User_Id"], dr["FirstName"], dr["LastName"], dr["CompCount"], dr["UserImage"],dr["Guest_Type"]);
                }
                dr.Close();
                return vTable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_OccassionwiseUser :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        /// <summary>
        /// Filters the guest list by status, menu and drink through spGetFilterGuest and returns
        /// the same columns as OccassionwiseUser minus GuestType. All five filters are always sent;
        /// none is left out or turned into DBNull here.
        /// </summary>
        public DataTable GetFilterGuest(int vGuestStatus,int vMenuId,int vDrinkId, int vOccId, int vEventId)
        {
            SqlConnection cnn = null;
            try
            {
                ClearErrors();
                DataTable vTable = new DataTable();
                vTable.Columns.Add("OccId");
                vTable.Columns.Add("UserId");
                vTable.Columns.Add("FirstName");
                vTable.Columns.Add("LastName");
                vTable.Columns.Add("CompCount");
                vTable.Columns.Add("GuestImage");
                string vSql = "spGetFilterGuest";
                SqlParameter[] oParam = new SqlParameter[5];
                // TinyInt holds 0 to 255, so a vGuestStatus of 300 or -1 cannot be converted when
                // the command runs; the exception lands in the catch and the method returns null.
                oParam[0] = new SqlParameter("@GuestStatus", SqlDbType.TinyInt);
                oParam[0].Value = vGuestStatus;

                oParam[1] = new SqlParameter("@MenuId", SqlDbType.Int);
                oParam[1].Value = vMenuId;

                oParam[2] = new SqlParameter("@DrinkId", SqlDbType.Int);
                oParam[2].Value = vDrinkId;

                oParam[3] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[3].Value = vOccId;

                oParam[4] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[4].Value = vEventId;
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, oParam);
                while (dr.Read())
                {
                    vTable.Rows.Add(dr["Occ_Id"], dr["User_Id"], dr["FirstName"], dr["LastName"], dr["CompCount"], dr["UserImage"]);
                }
                dr.Close();
                return vTable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetFilterGuest :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        public bool ChangeOccMenuStatus(int vOccId,int vStatus)
        {
            try
            {
                ClearErrors();
                string vSql = "spChangeOccMenuStatus";
                SqlParameter[] oParam = new SqlParameter[2];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = vOccId;

                oParam[1] = new SqlParameter("@vStatus", SqlDbType.TinyInt);
                oParam[1].Value = vStatus;


                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, vSql, oParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_ChangeOccMenuStatus :" + ex.Message;
                return false;
            }
        }
        public bool ChangeOccDrinkStatus(int vOccId,int vStatus)
        {
            try
            {
                ClearErrors();
                string vSql = "spChangeOccDrinkStatus";
                SqlParameter[] oParam = new SqlParameter[2];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = vOccId;

                oParam[1] = new SqlParameter("@vStatus", SqlDbType.TinyInt);
                oParam[1].Value = vStatus;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, vSql, oParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_ChangeOccDrinkStatus :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Returns the table setup rows from spCheckEventTable for an occasion in an event,
        /// renaming NoOfTables to NoOfTable and Chairs_per_Table to ChairPerTable. When the
        /// procedure returns no rows, the caller gets an empty table rather than null.
        /// </summary>
        public DataTable CheckEventTable(int vOccId, int vEventId)
        {
            SqlConnection cnn = null;
            try
            {
                ClearErrors();
                DataTable vTable = new DataTable();
                vTable.Columns.Add("EventTableId");
                vTable.Columns.Add("TableTypeId");
                vTable.Columns.Add("NoOfTable");
                vTable.Columns.Add("ChairPerTable");
                string vSql = "spCheckEventTable";
                SqlParameter[] oParam = new SqlParameter[2];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = vOccId;

                oParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[1].Value = vEventId;
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, oParam);
                while (dr.Read())
                {
                    vTable.Rows.Add(dr["Id"], dr["Table_Type_Id"], dr["NoOfTables"], dr["Chairs_per_Table"]);
                }
                dr.Close();
                return vTable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckEventTable :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        /// <summary>
        /// Reads a single value from spOccUserCount through ExecuteScalar. Convert.ToInt32 maps a
        /// null result to 0, so 0 comes back for a real zero, for a missing result and after an
        /// exception; only cErrorFlag tells the failure apart.
        /// </summary>
        public int OccUserCount(int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                
                string vSql = "spOccUserCount";
                SqlParameter[] oParam = new SqlParameter[2];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = vOccId;

                oParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[1].Value = vEventId;

                int vPass = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, vSql, oParam));
                return vPass;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_OccUserCount :" + ex.Message;
                // Returning 0 on failure keeps the int signature, but a caller that skips
                // cErrorFlag will treat a failed lookup as a count of zero.
                return 0;
            }
        }
        /// <summary>
        /// Sends a table ID, a guest ID and a chair number to spStoreTableChairs. No range check
        /// happens here, so any int chair number, including 0 or a negative one, is passed through.
        /// </summary>
        public bool StoreTableChairs(int vTableId, int vGuestId,int vChairNo)
        {
            try
            {
                ClearErrors();
                string vSql = "spStoreTableChairs";
                SqlParameter[] oParam = new SqlParameter[3];
                oParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                oParam[0].Value = vTableId;

                oParam[1] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                oParam[1].Value = vGuestId;

                oParam[2] = new SqlParameter("@ChairNo", SqlDbType.Int);
                oParam[2].Value = vChairNo;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, vSql, oParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreTableChairs :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Returns one value from spGetLastTableNameByOccId as a string. Convert.ToString gives an
        /// empty string for a null result, the same as the catch's string.Empty, so an empty return
        /// alone cannot separate "no value" from a failure.
        /// </summary>
        public string GetLastTableNameByOccId(int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                string vSql = "spGetLastTableNameByOccId";
                SqlParameter[] oParam = new SqlParameter[2];
                oParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                oParam[0].Value = vOccId;

                oParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[1].Value = vEventId;
                string vPass = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, vSql, oParam));
                return vPass;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetLastTableNameByOccId :" + ex.Message;
                return string.Empty;
            }
        }
        /// <summary>
        /// Returns the rows of spGetTableDetails for a table, mapping Chairs_per_Table into
        /// NoOfChair. A table ID with no match gives an empty three-column table.
        /// </summary>
        public DataTable GetTableDetails(int vTableId)
        {
            SqlConnection cnn = null;
            try
            {
                ClearErrors();
                DataTable vTable = new DataTable();
                vTable.Columns.Add("TableId");
                vTable.Columns.Add("TableTypeId");
                vTable.Columns.Add("NoOfChair");
                string vSql = "spGetTableDetails";
                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                oParam[0].Value = vTableId;
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, oParam);
                while (dr.Read())
                {
                    vTable.Rows.Add(dr["Id"], dr["Table_Type_Id"], dr["Chairs_per_Table"]);
                }
                dr.Close();
                return vTable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetTableDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        /// <summary>
        /// Updates a table's type and chair count through spUpdateTable and stamps the change with
        /// vUpdatedBy and the current time.
        /// </summary>
        public bool UpdateTable(int vTableId,int vTableTypeId,int vNoOfChair,int vUpdatedBy)
        {
            try
            {
                ClearErrors();
                string vSql = "spUpdateTable";
                SqlParameter[] oParam = new SqlParameter[5];
                oParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                oParam[0].Value = vTableId;

                oParam[1] = new SqlParameter("@TableTypeId", SqlDbType.Int);
                oParam[1].Value = vTableTypeId;

                oParam[2] = new SqlParameter("@NoOfChair", SqlDbType.Int);
                oParam[2].Value = vNoOfChair;

                oParam[3] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                oParam[3].Value = vUpdatedBy;

                oParam[4] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // Local time, not UTC, is formatted to whole seconds and sent as text to a
                // DateTime parameter. Fractional seconds are lost, so an update at 14:05:09.734 is
                // sent as 14:05:09.
                oParam[4].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
              
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, vSql, oParam);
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
        /// Lists the Guest_Id values that spCheckTableChairAssign returns for a table, stored under
        /// the column name UserId. An empty table means none came back; null means the call failed.
        /// </summary>
        public DataTable CheckTableChairAssign(int vTableId)
        {
            SqlConnection cnn = null;
            try
            {
                ClearErrors();
                DataTable vTable = new DataTable();
                vTable.Columns.Add("UserId");
                string vSql = "spCheckTableChairAssign";
                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                oParam[0].Value = vTableId;
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, oParam);
                while (dr.Read())
                {
                    vTable.Rows.Add(dr["Guest_Id"]);
                }
                dr.Close();
                return vTable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckTableChairAssign :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        /// <summary>
        /// Returns the Id of each row spGetChairList yields for the table as a one-column ChairId
        /// table. The IDs are strings, so compare them as text or parse them first.
        /// </summary>
        public DataTable GetChairList(int vTableId)
        {
            SqlConnection cnn = null;
            try
            {
                ClearErrors();
                DataTable vTable = new DataTable();
                vTable.Columns.Add("ChairId");
                string vSql = "spGetChairList";
                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                oParam[0].Value = vTableId;
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, oParam);
                while (dr.Read())
                {
                    vTable.Rows.Add(dr["Id"]);
                }
                dr.Close();
                return vTable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetChairList :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        /// <summary>
        /// Handles one chair per call. Each call runs ClearErrors again, so when several chairs are
        /// processed, a failure on one stays visible in cErrorFlag only until the next call.
        /// </summary>
        public bool UpdateChairInvalid(int vChairId)
        {
            try
            {
                ClearErrors();
                string vSql = "spUpdateChairInvalid";
                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@ChairId", SqlDbType.BigInt);
                oParam[0].Value = vChairId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, vSql, oParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateChairInvalid :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Same shape as GetChairList but uses spGetEmptyChairByTableId. The procedure decides
        /// which chairs qualify, and the result is a one-column ChairId table that is empty rather
        /// than null when none do.
        /// </summary>
        public DataTable GetEmptyChairByTableId(int vTableId)
        {
            SqlConnection cnn = null;
            try
            {
                ClearErrors();
                DataTable vTable = new DataTable();
                vTable.Columns.Add("ChairId");
                string vSql = "spGetEmptyChairByTableId";
                SqlParameter[] oParam = new SqlParameter[1];
                oParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                oParam[0].Value = vTableId;
                cnn = ocSql.OpenDatabaseConnection();
                SqlDataReader dr = ocSql.ExecuteReader(cnn, CommandType.StoredProcedure, vSql, oParam);
                while (dr.Read())
                {
                    vTable.Rows.Add(dr["Id"]);
                }
                dr.Close();
                return vTable;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEmptyChairByTableId :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(cnn);
            }
        }
        public bool StoreGuestEventAtten(int vEventId, int vUserId,int vTableId)
        {
            try
            {
                ClearErrors();
                string vSql = "spStoreGuestEventAtten";
                SqlParameter[] oParam = new SqlParameter[3];
                oParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                oParam[0].Value = vEventId;

                oParam[1] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                oParam[1].Value = vUserId;

                oParam[2] = new SqlParameter("@TableId", SqlDbType.BigInt);
                oParam[2].Value = vTableId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, vSql, oParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The log prefix reads DB_StoreGuestEventTable rather than this method's own name,
                // so search cErrorLog for that prefix when tracing this method's failures.
                cErrorLog = "DB_StoreGuestEventTable :" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}

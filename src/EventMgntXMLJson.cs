/*
 * Turns rows from the event, venue, guest and notification helpers into JSON strings (built with
 * giveJson), XML files or notification sends. Every data method first calls ClearErrors and then
 * calls the helpers in turn. A null table, or a false result while that helper's ErrorFlag is set,
 * is rethrown as an exception. The catch block sets cErrorFlag and writes the method name plus the
 * message into cErrorLog. What a failure returns differs by method: a Success "0" JSON, the bare
 * error text, false, or an empty string. So callers must check the return shape that each method
 * uses.
 */
using System;
using System.Collections.Generic;
using Jayrock.Json.Conversion;
using Jayrock.Json;
using System.Data;
using System.Xml;
namespace Event
{
    public partial class EventMgntXMLJson
    {
        #region Variable Declaration Start

        /// <summary>
        /// Set to true only inside catch blocks and reset by ClearErrors at the start of each
        /// method, so it describes the most recent call on this instance only.
        /// </summary>
        private bool cErrorFlag;
        /// <summary>
        /// Holds "MethodName :" followed by the exception message. Some methods also copy it into
        /// the "data" field of their failure JSON.
        /// </summary>
        private string cErrorLog;

        /// <summary>
        /// ocEM and ocTask are two separate EventMgntDBHelper instances. DeleteEvent reads user
        /// tokens through ocTask, so a token error is reported on ocTask's ErrorFlag and not on
        /// ocEM's.
        /// </summary>
        private EventMgntDBHelper ocEM;
        private Venue ocVenue;
        private Guest.GuestXMLJson ocGuest;
        private Budgets.BudgetMgnt ocBudget;
        private EventMgntDBHelper ocTask;
        private PhotoAlbum.PhotoAlbumCL ocPhoto;
        private Guest.Guest ocGuestNew;

        /// <summary>
        /// Supplies the base URL, through GetURL, that both image methods put in front of their
        /// relative image paths.
        /// </summary>
        Common.clsComman ocComm = new Common.clsComman();
        /// <summary>
        /// Used only by the two image methods, which pass the error text and the tag "Wedding" to
        /// GetErrorMessage.
        /// </summary>
        ErrorHandler.ErrorHandlerClass ocError = new ErrorHandler.ErrorHandlerClass();

        /// <summary>
        /// Each public data method calls this first, so any error left from an earlier call is
        /// dropped before new work starts.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }

        /// <summary>
        /// The setter lets a caller raise or clear the flag directly. The next data method call
        /// overwrites it anyway.
        /// </summary>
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

        #endregion

        /// <summary>
        /// Each instance creates its own helper objects here. Their error flags are therefore
        /// separate from those of other EventMgntXMLJson instances.
        /// </summary>
        public EventMgntXMLJson()
        {
            ocEM = new EventMgntDBHelper();
            ocVenue = new Venue();
            ocGuest = new Guest.GuestXMLJson();
            ocGuestNew = new Guest.Guest();
            ocTask = new EventMgntDBHelper();
            ocPhoto = new PhotoAlbum.PhotoAlbumCL();
            ocBudget = new Budgets.BudgetMgnt();
        }
        #region Event

        /// <summary>
        /// Deletes the event, then tells every guest other than the host who is of type 1 or 2 that
        /// "&lt;bride&gt; weds &lt;groom&gt; has been removed by the host". vPath is passed
        /// unchanged to every SendNotification call. Returns a Success "1" or "0" JSON.
        /// </summary>
        public string DeleteEvent(int vEventId, string vPath)
        {
            try
            {
                ClearErrors();
                // The deletion runs before the host, guest and bride/groom lookups. A failure
                // later in the method does not undo it, and the JSON still reports Success "0".
                Boolean ret = ocEM.DeleteEvent(vEventId);
                if (!ret)
                {
                    // A false result aborts only when ocEM also set its ErrorFlag. A false result
                    // without the flag lets the method carry on to the notifications.
                    if (ocEM.ErrorFlag)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }

                #region Get host userid and the eventname
                DataTable dtEveHost = ocEM.GetEventHosts(vEventId);
                if (dtEveHost == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }

                // If there are several host rows, only the last row's UserId is kept. If there are
                // none, hostUserId stays 0 and every guest is compared against 0.
                int hostUserId = 0;
                foreach (DataRow row in dtEveHost.Rows)
                {
                    hostUserId = Convert.ToInt32(row["UserId"]);
                }
                #endregion


                #region The Message and the EventName
                DataTable dt = ocGuestNew.GetGstListByEventId(vEventId);
                if (dt == null)
                {
                    if (ocGuestNew.ErrorFlag)
                    {
                        throw new Exception(ocGuestNew.ErrorLog);
                    }
                }

                #region Bride Groom data getting
                // Rows with UserType 3 become the bride and every other UserType becomes the
                // groom. Within each role the last row wins.
                DataTable dtBrideGroom = ocEM.GetBrideGroomDataByEventId(vEventId);
                if (dtBrideGroom == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }
                int brideId = 0;
                string brideName = string.Empty;

                int groomId = 0;
                string groomName = string.Empty;

                foreach (DataRow rw in dtBrideGroom.Rows)
                {
                    if (Convert.ToInt32(rw["UserType"]) == 3)
                    {
                        brideId = Convert.ToInt32(rw["UserId"]);
                        brideName = Convert.ToString(rw["FirstName"]);
                    }
                    else
                    {
                        groomId = Convert.ToInt32(rw["UserId"]);
                        groomName = Convert.ToString(rw["FirstName"]);
                    }
                }
                #endregion

                // Example: a row (UserType 3, FirstName "X") and a row (UserType 4, FirstName "Y")
                // give "X weds Y". With no bride row, the name is " weds Y".
                string EventName = brideName + " weds " + groomName;

                // The placeholder is replaced by the built name, so the message becomes, for
                // example, "X weds Y has been removed by the host."
                string message = "[[EventName]] has been removed by the host.";
                message = message.Replace("[[EventName]]", EventName);
                #endregion

                #region Notification & Update Message
                foreach (DataRow row in dt.Rows)
                {
                    int guestId = Convert.ToInt32(row["GuestId"]);
                    // Skips the host so the host is not notified of their own deletion. The
                    // comparison uses GuestId from the guest list against UserId from the host
                    // table.
                    if (hostUserId != guestId)
                    {
                        #region Getting the guestid and guest type from the userid
                        // Looks up the GuestId and GuestType for this guest. With several rows the
                        // last one wins. With no rows both stay 0, and the type check below then
                        // skips the guest.
                        DataTable dtGuestDetails = ocGuestNew.GetGuestIdAndType(guestId);
                        if (dtGuestDetails == null)
                        {
                            if (ocGuestNew.ErrorFlag)
                            {
                                throw new Exception(ocGuestNew.ErrorLog);
                            }
                        }

                        int Guest_Id = 0;
                        int GuestType = 0;
                        if (dtGuestDetails.Rows.Count > 0)
                        {
                            foreach (DataRow rowGuestDeta in dtGuestDetails.Rows)
                            {
                                Guest_Id = Convert.ToInt32(rowGuestDeta["GuestId"]);
                                GuestType = Convert.ToInt32(rowGuestDeta["GuestType"]);
                            }
                        }
                        #endregion

                        // Only GuestType 1 or 2 is notified. These are the same two types that
                        // UpdateBrideGroomData updates through UpdateFirstNameUserDetails.
                        if (GuestType == 1 || GuestType == 2)
                        {

                            #region Get Role based on the Guest Id and Event Id
                            // A role of 0 aborts only when ocGuestNew set its ErrorFlag. Otherwise
                            // the notification is sent with RoleId 0.
                            int eventRole = ocGuestNew.GetUserEventRole(guestId, vEventId);
                            if (eventRole == 0)
                            {
                                if (ocGuestNew.ErrorFlag)
                                {
                                    throw new Exception(ocGuestNew.ErrorLog);
                                }
                            }
                            #endregion

                            #region initialize the Notification Json
                            // The payload carries the event id, the built name, the guest's role,
                            // the module tag "Event" and the final message. The same "Event" tag
                            // is also passed to SendNotification as its type.
                            Dictionary<string, object> dictNotify = new Dictionary<string, object>();
                            dictNotify.Add("EventId", vEventId);
                            dictNotify.Add("EventName", EventName);
                            dictNotify.Add("RoleId", eventRole);
                            dictNotify.Add("Module", "Event");

                            dictNotify.Add("Message", message);

                            string nDetails = giveJson(dictNotify);
                            #endregion

                            //Now getting the user token and sending the Notification
                            #region Update Message for Guest and User

                            DataTable dtGuestToken = ocTask.GetUserToken(Convert.ToString(Guest_Id));
                            // The token lookup just above uses Guest_Id from GetGuestIdAndType,
                            // converted to a string, not the guestId from the guest list.
                            if (dtGuestToken == null)
                            {
                                if (ocTask.ErrorFlag)
                                {
                                    throw new Exception(ocTask.ErrorLog);
                                }
                            }
                            string token = string.Empty;
                            // Every non-empty token gets its own send, so a guest with several
                            // tokens receives several notifications. A send that fails with
                            // ocGuest's ErrorFlag set aborts the remaining guests while the event
                            // stays deleted.
                            foreach (DataRow row1 in dtGuestToken.Rows)
                            {
                                token = Convert.ToString(row1["UserToken"]);
                                if (token != string.Empty)
                                {
                                    #region Sending the Notification
                                    bool sendingNotification = ocGuest.SendNotification(token, "Event", nDetails, vPath);
                                    if (!sendingNotification)
                                    {
                                        if (ocGuest.ErrorFlag)
                                        {
                                            throw new Exception(ocGuest.ErrorLog);
                                        }
                                    }
                                    #endregion
                                }
                            }
                            #endregion
                        }
                    }
                }
                #endregion

                // On success "data" is an empty string, so callers only need to check the
                // "Success" field.
                Dictionary<string, string> dictionaryData = new Dictionary<string, string>();
                dictionaryData.Add("Success", "1");
                dictionaryData.Add("data", "");
                return giveJson(dictionaryData);
            }
            catch (Exception Ex)
            {
                // Any exception from the steps above, including bad casts from Convert.ToInt32 on
                // DBNull, ends up here and is returned as a Success "0" JSON.
                cErrorFlag = true;
                cErrorLog = "DeleteEvent :" + Ex.Message;
                Dictionary<string, string> dictionaryData = new Dictionary<string, string>();
                dictionaryData.Add("Success", "0");
                dictionaryData.Add("data", this.ErrorLog);
                return giveJson(dictionaryData);
            }
        }

        /// <summary>
        /// vJson must be a JSON array of objects with UserEventId, FirstName, LastName, PhoneNo,
        /// DialCode and UserType. Each entry updates one person's name or contact data and their
        /// user type. The event is then renamed "&lt;bride&gt; weds &lt;groom&gt;" from the
        /// entries.
        /// </summary>
        public string UpdateBrideGroomData(string vJson, int vEventId)
        {
            try
            {
                ClearErrors();
                string brideVal = "";
                string groomVal = "";
                // Malformed JSON or a non-array root makes Import throw. That exception is caught
                // below and returned as a Success "0" JSON.
                JsonArray ja = JsonConvert.Import<JsonArray>(vJson);

                for (int i = 0; i < ja.Length; i++)
                {
                    // Each element is turned back into text and parsed again, so that it can be
                    // read as a JsonObject by key.
                    JsonObject jo = JsonConvert.Import<JsonObject>(ja[i].ToString());

                    int UserEventId = Convert.ToInt32(jo["UserEventId"].ToString());
                    string FirstName = Convert.ToString(jo["FirstName"]);
                    string LastName = Convert.ToString(jo["LastName"]);
                    string PhoneNo = Convert.ToString(jo["PhoneNo"]);
                    string DialCode = Convert.ToString(jo["DialCode"]);
                    int UserType = Convert.ToInt32(jo["UserType"].ToString());
                    #region Get GuestId/OccGuestId and Guest Type
                    // UserEventId is the value given to GetGuestIdAndType. DeleteEvent feeds the
                    // same helper with its guestId.
                    DataTable dtGuestIdType = ocGuestNew.GetGuestIdAndType(UserEventId);
                    if (dtGuestIdType == null)
                    {
                        if (ocGuestNew.ErrorFlag)
                        {
                            throw new Exception(ocGuestNew.ErrorLog);
                        }
                    }
                    // Both values stay 0 when no row is found, so the entry takes the else branch
                    // below with guestId 0.
                    int guestId = 0;
                    int guestType = 0;
                    if (dtGuestIdType.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtGuestIdType.Rows)
                        {
                            guestId = Convert.ToInt32(row["GuestId"]);
                            guestType = Convert.ToInt32(row["GuestType"]);
                        }
                    }
                    #endregion
                    #region Update Guest
                    // Types 1 and 2 get only their first and last name updated; PhoneNo and
                    // DialCode are ignored. Every other type updates the non-user guest record,
                    // which includes the phone number and dial code.
                    if (guestType == 1 || guestType == 2)
                    {
                        Boolean updateUserDetails = ocEM.UpdateFirstNameUserDetails(FirstName, guestId, LastName);
                        if (!updateUserDetails)
                        {
                            if (ocEM.ErrorFlag)
                            {
                                throw new Exception(ocEM.ErrorLog);
                            }
                        }
                    }
                    else
                    {
                        Boolean updateGueDetails = ocEM.UpdateFPDInOccGuestNonUser(guestId, FirstName, PhoneNo, DialCode, LastName);
                        if (!updateGueDetails)
                        {
                            if (ocEM.ErrorFlag)
                            {
                                throw new Exception(ocEM.ErrorLog);
                            }
                        }
                    }
                    // The user type is written for every entry, whichever branch above was taken.
                    // This lets an entry switch between the bride and groom roles.
                    Boolean updateUserType = ocEM.UpdateUserType(UserEventId, UserType);
                    if (!updateUserType)
                    {
                        if (ocEM.ErrorFlag)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }
                    }
                    // Mirrors the naming rule in DeleteEvent: UserType 3 is the bride and anything
                    // else the groom, and later entries overwrite earlier ones. Example: entries
                    // (3, "X") then (4, "Y") rename the event "X weds Y".
                    if (UserType == 3)
                    {
                        brideVal = FirstName;
                    }
                    else
                    {
                        groomVal = FirstName;
                    }
                    #endregion
                }
                // An empty array still renames the event, to " weds ".
                string eventName = brideVal + " weds " + groomVal;
                Boolean updateEvent = ocEM.UpdateEventName(vEventId, eventName);
                if (!updateEvent)
                {
                    if (ocEM.ErrorFlag)
                    {
                        throw new Exception(ocEM.ErrorLog);

                    }
                }
                Dictionary<string, string> resultData = new Dictionary<string, string>();
                resultData.Add("Success", "1");
                resultData.Add("data", "");
                return giveJson(resultData);
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateBrideGroomData :" + Ex.Message;
                Dictionary<string, string> resultData = new Dictionary<string, string>();
                resultData.Add("Success", "0");
                resultData.Add("data", cErrorLog);
                return giveJson(resultData);
            }
        }

        /// <summary>
        /// Returns {"Success":"1","data":[...]} with one object per bride/groom row. UserId,
        /// UserType and UserStatus are numbers and the other fields are strings.
        /// </summary>
        public string GetBrideGroomDataByEventId(int vEventId)
        {
            try
            {
                ClearErrors();
                #region Get User Information
                DataTable dtUser = ocEM.GetBrideGroomDataByEventId(vEventId);
                if (dtUser == null)
                {
                    if (ocEM.ErrorFlag)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }

                #region Initialize Dictionary
                List<Dictionary<string, object>> resultData = new List<Dictionary<string, object>>();
                Dictionary<string, object> resultDatas;
                #endregion

                // An empty table gives an empty data list, still with Success "1".
                foreach (DataRow row in dtUser.Rows)
                {
                    resultDatas = new Dictionary<string, object>();
                    #region Getting the types

                    // Convert.ToInt32 throws on a DBNull column, which makes the whole call fail.
                    // Convert.ToString turns a DBNull into an empty string.
                    int UserId = Convert.ToInt32(row["UserId"]);
                    string FirstName = Convert.ToString(row["FirstName"]);
                    string LastName = Convert.ToString(row["LastName"]);
                    string Mobile = Convert.ToString(row["PhoneNumber"]);
                    string Dialing_Code = Convert.ToString(row["Dialing_Code"]);
                    int UserType = Convert.ToInt32(row["UserType"]);
                    int UserStatus = Convert.ToInt32(row["UserStatus"]);
                    #endregion

                    #region Fill-in the dictionary
                    resultDatas.Add("UserId", UserId);
                    resultDatas.Add("FirstName", FirstName);
                    resultDatas.Add("LastName", LastName);
                    resultDatas.Add("UserType", UserType);
                    resultDatas.Add("PhoneNumber", Mobile);
                    resultDatas.Add("Dialing_Code", Dialing_Code);
                    resultDatas.Add("UserStatus", UserStatus);
                    #endregion

                    #region Add the Dictionary into the List
                    resultData.Add(resultDatas);
                    #endregion
                }

                #endregion
                Dictionary<string, object> resultDatas1 = new Dictionary<string, object>();
                resultDatas1.Add("Success", "1");
                resultDatas1.Add("data", resultData);
                return giveJson(resultDatas1);

            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetBrideGroomDataByEventId :" + Ex.Message;
                Dictionary<string, string> resultData1 = new Dictionary<string, string>();
                resultData1.Add("Success", "0");
                resultData1.Add("data", cErrorLog);
                return giveJson(resultData1);
            }
        }

        /// <summary>
        /// Lists the default images whose file is present in the folder vExtraImage. The result is
        /// a bare JSON array with no Success wrapper. On failure it returns the plain error text,
        /// not JSON, after logging it through ocError.
        /// </summary>
        public string GetAllDefImages(string vExtraImage)
        {
            try
            {
                ClearErrors();
                DataTable dtTab = ocEM.GetAllDefImages();
                if (dtTab == null)
                {
                    if (ocEM.ErrorFlag)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }
                List<Dictionary<string, string>> resultData = new List<Dictionary<string, string>>();
                if (dtTab.Rows.Count > 0)
                {
                    foreach (DataRow row in dtTab.Rows)
                    {
                        int Id = Convert.ToInt32(row["Id"]);
                        string ImageName = Convert.ToString(row["ImageName"]);
                        string imgUrlAvailable100 = string.Empty;
                        string strURl = "";
                        // Rows with an empty ImageName get no URL and are dropped by the check
                        // below.
                        if (ImageName != "")
                        {
                            // Example: with base URL U and ImageName "a.jpg", the link is U +
                            // "-100/a.jpg".
                            imgUrlAvailable100 = ocComm.GetURL() + "-100/" + ImageName;
                            string pathonserver = vExtraImage + "/" + ImageName;
                            // The existence check uses vExtraImage + "/" + ImageName, while the
                            // returned link points to the "-100" path. A row is kept only when
                            // that file exists.
                            if (System.IO.File.Exists(pathonserver))
                            {
                                strURl = imgUrlAvailable100;
                            }
                        }

                        if (strURl != "")
                        {
                            Dictionary<string, string> resultDatas = new Dictionary<string, string>();
                            resultDatas.Add("Id", Id.ToString());
                            resultDatas.Add("ImageName", ImageName);
                            resultDatas.Add("ImageUrl", imgUrlAvailable100);

                            resultData.Add(resultDatas);
                        }
                    }


                }
                return giveJson(resultData);
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAllDefImages :" + Ex.Message;
                ocError.GetErrorMessage(this.cErrorLog, "Wedding");
                return this.ErrorLog;
            }
        }
        /// <summary>
        /// Picks default images for the event's subevent type if it has one, and otherwise for its
        /// event type. Returns a bare JSON array of Id and ImageUrl pairs, or the plain error text,
        /// which includes the event id, on failure.
        /// </summary>
        public string GetDefImgList(int vEventId)
        {
            try
            {
                ClearErrors();
                #region Gettting the values for eventtype and subeventtype
                int cEvent = 0;
                int cSubEvent = 0;
                int EType = 0;
                DataTable dtEventTSType = ocEM.GetEventTypeAndSubTypeById(vEventId);
                if (dtEventTSType == null)
                {
                    if (ocEM.ErrorFlag)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }
                // With several rows the last one wins. With none, both stay 0, so the query below
                // becomes GetDefImage(0, 1).
                foreach (DataRow rowET in dtEventTSType.Rows)
                {
                    cEvent = Convert.ToInt32(rowET["EventType"]);
                    cSubEvent = Convert.ToInt32(rowET["SubEventType"]);
                }
                // EType tells GetDefImage which id it is given: 1 for an event type, 2 for a
                // subevent type. Example: EventType 5 with SubEventType 0 calls GetDefImage(5, 1);
                // SubEventType 7 calls GetDefImage(7, 2).
                if (cSubEvent == 0)
                {
                    EType = 1;
                }
                else
                {
                    EType = 2;
                }
                #endregion

                DataTable dtTab = ocEM.GetDefImage(EType == 2 ? cSubEvent : cEvent, EType);
                if (dtTab == null)
                {
                    if (ocEM.ErrorFlag)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }
                List<Dictionary<string, string>> resultData = new List<Dictionary<string, string>>();
                if (dtTab.Rows.Count > 0)
                {
                    foreach (DataRow row in dtTab.Rows)
                    {
                        int Id = Convert.ToInt32(row["Id"]);
                        string ImageName = Convert.ToString(row["ImageName"]);
                        string imgUrlAvailable100 = string.Empty;
                        // Unlike GetAllDefImages, there is no file check here. A row with an empty
                        // ImageName is still returned, with an empty ImageUrl.
                        if (ImageName != "")
                        {
                            if (cSubEvent == 0)
                            {
                                // Example: event 5 and image "a.jpg" give U +
                                // "DefaultImage/5/-100/a.jpg". With subevent 7 the next branch
                                // gives U + "DefaultImage/5/7/-100/a.jpg".
                                imgUrlAvailable100 = ocComm.GetURL() + "DefaultImage/" + cEvent + "/-100/" + ImageName;

                            }
                            else
                            {
                                imgUrlAvailable100 = ocComm.GetURL() + "DefaultImage/" + cEvent + "/" + cSubEvent + "/-100/" + ImageName;
                            }
                        }
                        Dictionary<string, string> resultDatas = new Dictionary<string, string>();
                        resultDatas.Add("Id", Id.ToString());
                        resultDatas.Add("ImageUrl", imgUrlAvailable100);
                        resultData.Add(resultDatas);
                    }


                }
                return giveJson(resultData);
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetDefImgList :" + Ex.Message;
                ocError.GetErrorMessage(this.cErrorLog + " EventId :" + vEventId, "Wedding");
                return this.ErrorLog;
            }
        }
        #endregion
        #region Venue
        /// <summary>
        /// Writes every venue to an XML file at vFilePath as &lt;Venues&gt; holding one
        /// &lt;Venue&gt; per row, each with VenueId, VenueName and VenuePhoto. Returns true on
        /// success and false with ErrorLog set on failure.
        /// </summary>
        public Boolean GenrateVenueMasterXML(string vFilePath)
        {
            try
            {
                ClearErrors();
                XmlDocument myXmlDoc = new XmlDocument(); //create a XML File
                // The declaration is appended before the root element, because XmlDocument allows
                // a declaration only as the first node.
                XmlDeclaration dec = myXmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                myXmlDoc.AppendChild(dec);

                #region Get Venue
                DataTable dtVenue = ocVenue.GetVenueMaster();
                if (dtVenue == null)
                {
                    throw new Exception(ocVenue.ErrorLog);
                }
                // The root is added even when there are no rows, so an empty venue table still
                // produces a file with an empty <Venues/> element.
                XmlElement Venues = myXmlDoc.CreateElement("Venues");
                myXmlDoc.AppendChild(Venues);

                if (dtVenue.Rows.Count > 0)
                {
                    foreach (DataRow row in dtVenue.Rows)
                    {

                        XmlElement Venuedata = myXmlDoc.CreateElement("Venue");
                        Venues.AppendChild(Venuedata);

                        XmlElement VenueId = myXmlDoc.CreateElement("VenueId");
                        VenueId.InnerText = Convert.ToString(row["VenueId"]);
                        Venuedata.AppendChild(VenueId);

                        XmlElement VenueName = myXmlDoc.CreateElement("VenueName");
                        VenueName.InnerText = Convert.ToString(row["VenueName"]);
                        Venuedata.AppendChild(VenueName);

                        XmlElement VenuePhoto = myXmlDoc.CreateElement("VenuePhoto");
                        VenuePhoto.InnerText = Convert.ToString(row["VenuePhoto"]);
                        Venuedata.AppendChild(VenuePhoto);

                    }
                }

                // XmlDocument.Save creates or overwrites the file. An IO failure, such as a
                // missing directory, is caught below and returns false.
                myXmlDoc.Save(vFilePath);
                #endregion

                return true;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GenrateVenueMasterXML :" + Ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns {"Venue":[{"VenueId","VenueName"}...]} with both values as strings, and leaves
        /// VenuePhoto out. Returns an empty string on failure.
        /// </summary>
        public string VenueMasterJson()
        {
            try
            {
                ClearErrors();
                DataTable dtVenue = ocVenue.GetVenueMaster();
                if (dtVenue == null)
                {
                    throw new Exception(ocVenue.ErrorLog);
                }
                List<Dictionary<string, string>> resultData = new List<Dictionary<string, string>>();
                foreach (DataRow row in dtVenue.Rows)
                {
                    // VenueId is parsed as an int before being turned back into a string, so a
                    // null or non-numeric id fails the whole call.
                    int venueId = Convert.ToInt32(row["VenueId"]);
                    string venueName = Convert.ToString(row["VenueName"]);
                    Dictionary<string, string> resultDatas = new Dictionary<string, string>();
                    resultDatas.Add("VenueId", Convert.ToString(venueId));
                    resultDatas.Add("VenueName", venueName);
                    resultData.Add(resultDatas);
                }
                Dictionary<string, object> resultDatas1 = new Dictionary<string, object>();
                resultDatas1.Add("Venue", resultData);
                return giveJson(resultDatas1);
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "VenueMasterJson :" + Ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same file layout as GenrateVenueMasterXML but holds only the rows
        /// GetVenueDetailsById returns for vVenueId. An unknown id writes an empty &lt;Venues/&gt;.
        /// </summary>
        public Boolean GenrateVenueDetailsByIdXML(string vFilePath, int vVenueId)
        {
            try
            {
                ClearErrors();
                XmlDocument myXmlDoc = new XmlDocument(); //create a XML File
                XmlDeclaration dec = myXmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                myXmlDoc.AppendChild(dec);

                #region Get Venue
                DataTable dtVenue = ocVenue.GetVenueDetailsById(vVenueId);
                if (dtVenue == null)
                {
                    throw new Exception(ocVenue.ErrorLog);
                }
                XmlElement Venues = myXmlDoc.CreateElement("Venues");
                myXmlDoc.AppendChild(Venues);

                if (dtVenue.Rows.Count > 0)
                {
                    foreach (DataRow row in dtVenue.Rows)
                    {

                        XmlElement Venuedata = myXmlDoc.CreateElement("Venue");
                        Venues.AppendChild(Venuedata);

                        XmlElement VenueId = myXmlDoc.CreateElement("VenueId");
                        VenueId.InnerText = Convert.ToString(row["VenueId"]);
                        Venuedata.AppendChild(VenueId);

                        XmlElement VenueName = myXmlDoc.CreateElement("VenueName");
                        VenueName.InnerText = Convert.ToString(row["VenueName"]);
                        Venuedata.AppendChild(VenueName);

                        XmlElement VenuePhoto = myXmlDoc.CreateElement("VenuePhoto");
                        VenuePhoto.InnerText = Convert.ToString(row["VenuePhoto"]);
                        Venuedata.AppendChild(VenuePhoto);

                    }
                }

                myXmlDoc.Save(vFilePath);
                #endregion

                return true;
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GenrateVenueDetailsByIdXML :" + Ex.Message;
                return false;
            }
        }
        #endregion
        #region For Sign Up
        /// <summary>
        /// Returns {"Events":[...],"Relations":[...]} with every value as a string. Both tables are
        /// fetched before any output is built, so if either lookup returns null the result is an
        /// empty string.
        /// </summary>
        public string GetEventListForSignUpJson()
        {
            try
            {
                ClearErrors();
                DataTable dtEvents = ocEM.GetAllEvents();
                if (dtEvents == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }
                DataTable dtRelations = ocEM.GetRelationMaster();
                if (dtRelations == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }

                List<Dictionary<string, string>> resultData = new List<Dictionary<string, string>>();

                foreach (DataRow rowEvents in dtEvents.Rows)
                {
                    Dictionary<string, string> eventlist = new Dictionary<string, string>();
                    eventlist.Add("EventId", Convert.ToString(rowEvents["EventId"]));
                    eventlist.Add("EventName", Convert.ToString(rowEvents["EventName"]));
                    resultData.Add(eventlist);
                }

                List<Dictionary<string, string>> resultDataRelation = new List<Dictionary<string, string>>();

                foreach (DataRow rowcRelation in dtRelations.Rows)
                {
                    Dictionary<string, string> relationlist = new Dictionary<string, string>();
                    relationlist.Add("RelationId", Convert.ToString(rowcRelation["RelationId"]));
                    relationlist.Add("RelationName", Convert.ToString(rowcRelation["RelationName"]));
                    resultDataRelation.Add(relationlist);
                }
                Dictionary<string, object> finalResultData = new Dictionary<string, object>();
                finalResultData.Add("Events", resultData);
                finalResultData.Add("Relations", resultDataRelation);
                return giveJson(finalResultData);

            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventListForSignUpJson :" + Ex.Message;
                return string.Empty;
            }
        }
        #endregion
        #region Table Type
        /// <summary>
        /// Returns {"TableType":[{"TableTypeId","TableTypeName"}...]}. TableTypeId is parsed as an
        /// int first, so a null id makes the call fail with an empty string.
        /// </summary>
        public string TableTypeJson()
        {
            try
            {
                ClearErrors();
                DataTable dtTableType = ocEM.GetTableType();
                if (dtTableType == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }
                List<Dictionary<string, string>> resultData = new List<Dictionary<string, string>>();
                foreach (DataRow row in dtTableType.Rows)
                {
                    int TableTypeId = Convert.ToInt32(row["TableTypeId"]);
                    string TableTypeName = Convert.ToString(row["TableTypeName"]);
                    Dictionary<string, string> resultDatas = new Dictionary<string, string>();
                    resultDatas.Add("TableTypeId", Convert.ToString(TableTypeId));
                    resultDatas.Add("TableTypeName", TableTypeName);
                    resultData.Add(resultDatas);
                }
                Dictionary<string, object> resultDatas1 = new Dictionary<string, object>();
                resultDatas1.Add("TableType", resultData);
                return giveJson(resultDatas1);

            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "TableTypeJson :" + Ex.Message;
                return string.Empty;
            }
        }
        #endregion
    }
}

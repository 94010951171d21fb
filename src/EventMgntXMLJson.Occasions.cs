/*
 * Turns requests to create, list, show and update occasions of an event into JSON strings, using
 * the data objects ocEM, ocVenue, ocComm and ocGuest. StoreEventMaster and UpdateEventMaster run a
 * fixed chain of store-then-read-back calls, turning each failed step into an exception with that
 * object's ErrorLog. Their catch blocks set cErrorFlag and cErrorLog and return a JSON object
 * whose Success is "0", while the two read methods return an empty string on failure. Every public
 * method starts with ClearErrors and ends in giveJson, which serializes nested dictionaries and
 * lists through Jayrock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

namespace Event
{
    //  UPDATE EVENT MAINTAINS
    public partial class EventMgntXMLJson
    {
        /// <summary>
        /// Creates one occasion under event vEventId. It resolves or creates the venue, then gives
        /// an undated occasion a priority number. Next it stores the occasion row and reads its id
        /// back, and attaches a default picture. It then stores the table record, adds the hosts,
        /// their companions and the bride and groom as guests, and creates numbered tables with
        /// their chairs. Last, it moves the event date to the earliest dated occasion and
        /// reschedules pending default tasks. On success it returns
        /// {"Success":"1","data":"&lt;occasion id&gt;"}.
        /// </summary>
        public string StoreEventMaster(int vVenueId, DateTime vEventDate, DateTime vEventTime, string vEventName,
            string vDiscription, int vCreatedBy, int vTableType, int vNoOfTable, int vChairsPerTable, 
            string vVenueName, string vVenueAdd, int vEventId,string vDefaultOccImagePath, string vImgPath,string DefaultPath)
        {
            try
            {
                ClearErrors();


                // ADD VENUE
                if (vVenueId == 0)
                {
                    // The venue lookup runs only when no venue id is posted and a name is given.
                    // An empty name leaves vVenueId at 0, and the occasion is stored with venue 0.
                    if (vVenueName != "")
                    {
                        // A null table means the lookup failed. A table with rows means a venue
                        // with this name and address already exists, and its id is reused instead
                        // of adding a duplicate.
                        DataTable odtchk = ocVenue.CheckVenueNameAdd(vVenueName, vVenueAdd);
                        if (odtchk == null)
                        {
                            throw new Exception(ocVenue.ErrorLog);
                        }
                        if (odtchk.Rows.Count == 0)
                        {
                            bool blnv = ocVenue.StoreVenueMaster(vVenueName, vVenueAdd, "", "", "", vCreatedBy);
                            if (!blnv)
                            {
                                throw new Exception(ocVenue.ErrorLog);
                            }
                            // The new venue's id is not returned by the store call, so it is
                            // looked up again by the values just written. A result of 0 with no
                            // ErrorFlag is accepted, and the occasion goes on with venue 0.
                            vVenueId = ocVenue.GetVenueId(vVenueName, vVenueAdd, "", "", "", vCreatedBy);
                            if (vVenueId == 0)
                            {
                                if (ocVenue.ErrorFlag)
                                {
                                    throw new Exception(ocVenue.ErrorLog);
                                }
                            }
                        }
                        else
                        {
                            // When several venues match, the last row's VenueId is kept.
                            foreach (DataRow odr in odtchk.Rows)
                            {
                                vVenueId = Convert.ToInt32(odr["VenueId"]);
                            }
                        }
                    }
                }

                // Dated occasions keep priority 0; only undated ones are ranked.
                int iPriority = 0;
                // The date 1900-01-01 marks an occasion with no date. Such an occasion is placed
                // after the existing undated ones. For example, if the last priority is 3 the new
                // one gets 4, and if there is none yet (0 with no error) it gets 1.
                if (vEventDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    // A return of 0 means either that there is no earlier priority or that the
                    // call failed; only ErrorFlag tells the two cases apart.
                    int iniPriority = ocEM.GetWOOccLastPriority(vEventId);
                    if (iniPriority == 0)
                    {
                        if (ocEM.ErrorFlag)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }
                    }
                    iPriority = iniPriority + 1;
                }
                

                
                // ADD EVENT MASTER
                DateTime dtAdd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                // dtAdd is the current time cut to whole seconds. The same value is passed to
                // every store and read-back call below, so each lookup can find the row just
                // written by matching its values, including this timestamp.
                bool blnOcc = ocEM.StoreEventMaster(vVenueId, vEventDate, vEventTime, vEventName, vDiscription, vCreatedBy, dtAdd, vEventId,iPriority);
                if (!blnOcc)
                {
                    throw new Exception(ocEM.ErrorLog);
                }

                //  GET EVENT MASTER ID
                int niOccId = ocEM.GetEventMasterId(vVenueId, vEventDate, vEventTime, vEventName, vDiscription, vCreatedBy, dtAdd, vEventId);
                // The new occasion id is found by matching all stored values. 0 is treated as a
                // failure here, so everything below can rely on niOccId being non-zero.
                if (niOccId == 0)
                {
                    throw new Exception(ocEM.ErrorLog);
                }
                int iEventTypeId = 0;
                int iEvent = 1;
                int iSubEventId = 0;
                // The event's type and subtype choose which default picture set is used. With
                // several rows the last one wins, and with no rows both stay 0.
                DataTable dttype = ocEM.GetEventTypeAndSubTypeById(vEventId);
                if (dttype == null)
                {
                    if (ocEM.ErrorFlag)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }
                foreach (DataRow odrtype in dttype.Rows)
                {
                    iEventTypeId = Convert.ToInt32(odrtype["EventType"]);
                    iSubEventId = Convert.ToInt32(odrtype["SubEventType"]);
                }

                //Default Image
                if (niOccId != 0)
                {
                    // iInd is the position of the default picture to fetch. iDefInd and iIndFlag
                    // are set from the event's type and subtype just below.
                    int iInd = 0;
                    int iDefInd = 0;
                    string sImgName = "";
                    int iImgId = 0;

                    // The number returned for the event decides which default picture comes next.
                    // For example, a result of 2 first asks for picture 3 and, if that has no row,
                    // for picture 1. A result of 0 with no error asks for 0 and then -1.
                    int niOccCount = ocEM.GetTop1EntryOfOccImage(vEventId);
                    if (niOccCount == 0)
                    {
                        if (ocEM.ErrorFlag)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }
                    }
                    if (niOccCount != 0)
                    {
                        iInd = niOccCount + 1;
                    }
                    int iIndFlag = -1;
                    // With no subtype, pictures are chosen by event type (flag 1); otherwise they
                    // are chosen by subtype (flag 2). In both branches iDefInd becomes 1.
                    if (iSubEventId == 0)
                    {
                        iIndFlag = 1;
                        iEvent = iEventTypeId;
                        iDefInd = 1;
                    }
                    else
                    {
                        iEvent = iSubEventId;
                        iIndFlag = 2;
                        iDefInd = 1;
                    }


                    // Fetches the default picture row for position iInd within the type or subtype
                    // picked above.
                    DataTable dtImg = ocEM.GetDefaultOccImgDetails(iInd, iEvent, iIndFlag);
                    if (dtImg == null)
                    {
                        if (ocEM.ErrorFlag)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }
                    }
                    // When the requested position has no picture, one retry uses niOccCount minus
                    // one.
                    if (dtImg.Rows.Count == 0)
                    {
                        iInd = niOccCount - 1;
                        dtImg = ocEM.GetDefaultOccImgDetails(iInd, iEvent, iIndFlag);
                        if (dtImg == null)
                        {
                            if (ocEM.ErrorFlag)
                            {
                                throw new Exception(ocEM.ErrorLog);
                            }
                        }
                    }
                    // Only the last row's name and id are kept. With no rows, sImgName stays empty
                    // and iImgId stays 0.
                    if (dtImg.Rows.Count > 0)
                    {
                        foreach (DataRow odrImg in dtImg.Rows)
                        {
                            // default Image
                            sImgName = Convert.ToString(odrImg["ImageName"]);
                            iImgId = Convert.ToInt32(odrImg["Id"]);
                        }
                    }

                    //occ files path 
                    string vImgPathOcc = vImgPath + "//" + niOccId;
                    // Each occasion gets its own folder, named by its id under vImgPath. For
                    // example, vImgPath "C:/img" and occasion 42 give "C:/img//42".
                    // CreateDirectory also creates any missing parent folders.
                    if (!System.IO.Directory.Exists(vImgPathOcc))
                        System.IO.Directory.CreateDirectory(vImgPathOcc);

                    // Target of the copy: the picture keeps its original file name inside the
                    // occasion folder.
                    string vDefaultimg = vImgPathOcc + "/" + sImgName;

                    //Default occ path
                    string vdefaultoccimagepath = "";
                    // This first choice of source is replaced in every case by the block that
                    // follows.
                    if (iDefInd == 0)
                    {
                        vdefaultoccimagepath = DefaultPath + "/" + sImgName;
                    }
                    else
                    {
                        vdefaultoccimagepath = vDefaultOccImagePath + "/" + sImgName;
                    }

                    // Builds the final source path under DefaultPath from the type, an optional
                    // subtype and, because iDefInd is 1, the "-100" folder. For example, type 5,
                    // no subtype and picture "a.jpg" give DefaultPath + "/5/-100/a.jpg". Type 5
                    // with subtype 9 gives DefaultPath + "/5/9/-100/a.jpg".
                    if (iDefInd == 0)
                    {
                        if (iSubEventId == 0)
                        {
                            vdefaultoccimagepath = DefaultPath + "/" + iEventTypeId + "/" + sImgName;
                        }
                        else
                        {
                            vdefaultoccimagepath = DefaultPath + "/" + iEventTypeId + "/" + iSubEventId + "/" + sImgName;
                        }
                    }
                    else
                    {
                        if (iSubEventId == 0)
                        {
                            vdefaultoccimagepath = DefaultPath + "/" + iEventTypeId + "/-100/" + sImgName;
                        }
                        else
                        {
                            vdefaultoccimagepath = DefaultPath + "/" + iEventTypeId + "/" + iSubEventId + "/-100/" + sImgName;
                        }
                    }

                    // The default picture is copied only when there is one and the occasion folder
                    // does not have it yet, so a picture already in place is kept.
                    if (sImgName != "" && !System.IO.File.Exists(vDefaultimg))
                    {


                        // If the source file does not exist, File.Copy throws. The method then
                        // ends in the catch block with Success "0", after the occasion row has
                        // already been written.
                        System.IO.File.Copy(vdefaultoccimagepath, vDefaultimg, true);
                    }
                    // The picture link is stored even when no default picture was found, in which
                    // case it holds an empty name and id 0.
                    bool blnOccImg = ocEM.StoreEventImage(niOccId, sImgName, iImgId);
                    if (!blnOccImg)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }

                // ADD EVENT TABLE 
                bool blnTable = ocEM.StoreEventTable(niOccId, vTableType, vNoOfTable, vChairsPerTable, vCreatedBy, dtAdd, vEventId);
                // The table record holds the table type, the table count and the chairs per table
                // for this occasion.
                if (!blnTable)
                {
                    throw new Exception(ocEM.ErrorLog);
                }
                // GET EVENT TABLE ID
                int iTableId = ocEM.GetEventTableId(niOccId, vTableType, vNoOfTable, vChairsPerTable, vCreatedBy, dtAdd, vEventId);
                // The table id is found by matching the stored values and dtAdd. 0 with no
                // ErrorFlag is accepted, and the table rows below are then stored under id 0.
                if (iTableId == 0)
                {
                    if (ocEM.ErrorFlag)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }
                // ADD EVENT HOST
                DataTable odtHost = ocEM.GetEventHosts(vEventId);
                // Hosts of the event become guests of every new occasion.
                if (odtHost == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }
                // Each host is stored as a guest with the arguments 1, 0, 0, and then each of that
                // host's companions is stored the same way. A store that returns false with no
                // ErrorFlag is passed over, and the loop goes on.
                foreach (DataRow odr in odtHost.Rows)
                {
                    int iUserId = Convert.ToInt32(odr["UserId"]);
                    bool blnGuest = ocEM.StoreOccGuestMaster(niOccId, iUserId,1,0,0, vCreatedBy, dtAdd);
                    if (!blnGuest)
                    {
                        if (ocEM.ErrorFlag)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }
                    }
                    // Companions are read per host for this event, and each one becomes a guest of
                    // the occasion.
                    DataTable odt = ocEM.GetUserCompanionList(iUserId, vEventId);
                    if (odt == null)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                    foreach (DataRow odrcomp in odt.Rows)
                    {
                        int iCompId = Convert.ToInt32(odrcomp["UserId"]);
                        bool blnGuests = ocEM.StoreOccGuestMaster(niOccId, iCompId, 1, 0, 0, vCreatedBy, dtAdd);
                        if (!blnGuests)
                        {
                            if (ocEM.ErrorFlag)
                            {
                                throw new Exception(ocEM.ErrorLog);
                            }
                        }
                    }
                }

                //insert for bride
                DataTable odtgroombride = ocEM.GetBrideGroomDataByEventId(vEventId);
                // The bride and groom rows of the event are added as guests in the same way as
                // hosts.
                if (odtgroombride == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }
                foreach (DataRow odr in odtgroombride.Rows)
                {
                    int iUserId = Convert.ToInt32(odr["UserId"]);
                    bool blnGuest = ocEM.StoreOccGuestMaster(niOccId, iUserId, 1, 0, 0, vCreatedBy, dtAdd);
                    if (!blnGuest)
                    {
                        if (ocEM.ErrorFlag)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }
                    }
                }

                
                // GET EVENT TABLE LIST 
                string sTableName = ocEM.GetLastTableNameByOccId(niOccId, vEventId);
                // An empty name with no ErrorFlag means the occasion has no tables yet, so
                // numbering starts at 1.
                if (sTableName == string.Empty)
                {
                    if (ocEM.ErrorFlag)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }
                int iLastInd = 0;
                int iTableCnt = 1;
                if (sTableName == string.Empty)
                {
                    iLastInd = 1;
                }
                else
                {
                    // Remove(0, 5) drops the first five characters, "Table", and Convert.ToInt32
                    // accepts the leading space that is left. For example, "Table 7" becomes " 7",
                    // which gives 7, and the next table is numbered 8.
                    string sTableNo = sTableName.Remove(0, 5);
                    iLastInd = Convert.ToInt32(sTableNo);
                    iLastInd++;
                }
                // Runs exactly vNoOfTable times; a count of zero or less creates no tables. For
                // example, a last table of "Table 7" with vNoOfTable 3 creates Table 8, Table 9
                // and Table 10.
                while (!(iTableCnt > vNoOfTable))
                {
                    string sTablenames = "Table " + iLastInd;
                    //ADD TABLE MASTER
                    bool blnTableMaster = ocEM.StoreTableMaster(iTableId, sTablenames, vEventId, vChairsPerTable, vCreatedBy, dtAdd, vTableType);
                    if (!blnTableMaster)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                    //GET TABLE MASTER ID
                    int iTableMasterId = ocEM.GetTableMasterId(iTableId, sTablenames, vEventId, vChairsPerTable, vCreatedBy, dtAdd, vTableType);
                    // The table id is found again by matching values and dtAdd. 0 with no
                    // ErrorFlag is accepted, and the chairs are then stored under table id 0.
                    if (iTableMasterId == 0)
                    {
                        if (ocEM.ErrorFlag)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }
                    }

                    // ADD CHAIR FOR TABLE 
                    int iChair = 1;
                    // Chairs are numbered from 1 to vChairsPerTable for each table, and the second
                    // argument is always 0 here. A chair count of zero or less adds no chairs.
                    while (!(iChair > vChairsPerTable))
                    {
                       
                        bool blnChairs = ocEM.StoreTableChairs(iTableMasterId, 0, iChair);
                        if (!blnChairs)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }

                       
                        iChair++;
                    }
                    // The table name number and the loop counter move forward together, so the
                    // names stay in sequence.
                    iLastInd++;
                    iTableCnt++;
                }

                //link event date with updated event date
                DateTime dtOccDate = new DateTime(1900, 1, 1);
                // Scans every occasion of the event for the earliest real date, using 1900-01-01
                // as "none found yet" and ignoring undated occasions. For example, occasions on
                // the 10th and the 3rd of a month plus one undated occasion give the 3rd. The list
                // is read after the insert, so the new occasion is included.
                DataTable dtoccdate = ocEM.GetOccReorderList(vEventId);
                if (dtoccdate == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }
                foreach (DataRow odr in dtoccdate.Rows)
                {
                    DateTime dtOcc = Convert.ToDateTime(odr["OccDate"]);
                    if (dtOcc.ToString("yyyy-MM-dd") != "1900-01-01")
                    {
                        if (dtOccDate.ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            dtOccDate = dtOcc.Date;
                        }
                        else
                        {
                            if (dtOccDate.Date > dtOcc.Date)
                            {
                                dtOccDate = dtOcc.Date;
                            }
                        }
                    }
                }
                // If no occasion has a real date, the event date and its tasks are left unchanged.
                if (dtOccDate.ToString("yyyy-MM-dd") != "1900-01-01")
                {
                    
                    // The event date always follows its earliest dated occasion.
                    bool blnUpdate = ocEM.UpdateEventDate(vEventId, dtOccDate.Date);
                    if (!blnUpdate)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                    //update event date to penting alert default task.
                    DataTable dtpenalert = ocEM.GetPenddingDefaultTask(vEventId);
                    // Pending default tasks are rescheduled against the new event date.
                    if (dtpenalert == null)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                    // Each pending default task is deleted and then stored again with a reminder
                    // date TaskDays before the event date, but never before today. For example, an
                    // event date on the 20th, TaskDays 30 and today the 5th give a date in the
                    // previous month, which is raised to the 5th.
                    foreach (DataRow odrs in dtpenalert.Rows)
                    {
                        int iTaskId = Convert.ToInt32(odrs["TaskId"]);
                        int iAssignToId = Convert.ToInt32(odrs["AssignToId"]);
                        int iTaskDefId=Convert.ToInt32(odrs["TaskDefId"]);
                        string sTaskName = Convert.ToString(odrs["TaskName"]);
                        int iTaskDays = Convert.ToInt32(odrs["TaskDays"]);
                        int iCategoryId= Convert.ToInt32(odrs["CategoryId"]);
                       
                        // The old task row is removed first, so the task exists only once after it
                        // is stored again below.
                        bool blnDeleteTaskMgnt=ocEM.DeleteTaskMgnt( iTaskId, vEventId);
                        if (!blnDeleteTaskMgnt)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }

                        // Store Task Planner
                        DateTime dtremDate = dtOccDate.AddDays(-iTaskDays);
                        if (dtremDate.Date < dtAdd.Date)
                        {
                            dtremDate = dtAdd.Date;
                        }

                        // 1900-01-01 at midnight is passed for the three time arguments of the new
                        // task.
                        DateTime dtOccTime = new DateTime(1900, 1, 1, 0, 0, 0);

                        // The task is stored again with the same name, category, assignee and
                        // definition id, the new reminder date, and dtAdd as its creation time.
                        bool blnTask = ocEM.StoreTaskMgnt(sTaskName, 0, dtremDate, iCategoryId, "", iAssignToId, 0, vCreatedBy, dtAdd, vEventId, dtOccTime, iTaskDefId, dtOccTime, dtOccTime);
                        if (!blnTask)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }
                    }
                }
                
                // The caller receives the new occasion id as a string in "data".
                Dictionary<string, string> rcds = new Dictionary<string, string>();
                rcds.Add("Success", "1");
                rcds.Add("data", Convert.ToString(niOccId));
                return giveJson(rcds);

            }
            catch (Exception ex)
            {
                // Any step's failure lands here. The error text is prefixed with the method name,
                // stored in cErrorLog and also returned in "data" with Success "0".
                cErrorFlag = true;
                cErrorLog = "StoreEventMaster :" + ex.Message;
                Dictionary<string, string> rcds = new Dictionary<string, string>();
                rcds.Add("Success", "0");
                rcds.Add("data", cErrorLog);
                return giveJson(rcds);
            }
        }

        /// <summary>
        /// Lists the occasions of event vEventId as {"Events":[...]}. Each entry holds the occasion
        /// and venue ids, the names, the date as dd-MM-yyyy, the time as HH:mm, the description, an
        /// image URL and TableStatus. An undated occasion shows its date as "01-01-1900". On
        /// failure it returns an empty string, and the reason is in cErrorLog.
        /// </summary>
        public string EventMasterJson(int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable odt = ocEM.GetOccReorderList(vEventId);
                if (odt == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }
                
                List<Dictionary<string, string>> Main = new List<Dictionary<string, string>>();
                
                foreach (DataRow odr in odt.Rows)
                {

                    int iEventId = Convert.ToInt32(odr["OccId"]);
                    int iVenueId = Convert.ToInt32(odr["VenueId"]);
                    string sVenueName = Convert.ToString(odr["VenueName"]);
                    string sEventName = Convert.ToString(odr["OccName"]);
                    DateTime dtEventDate = Convert.ToDateTime(odr["OccDate"]);
                    DateTime dtEventTime = Convert.ToDateTime(odr["OccTime"]);
                    string sDiscription = Convert.ToString(odr["Discription"]);
                    string sEventImage = Convert.ToString(odr["OccImage"]);
                    string sImageUrl = string.Empty;
                    // The URL is built only when the occasion has an image name. It is the base
                    // from ocComm.GetURL() plus "Eventimage//", the occasion id, "//" and the file
                    // name. For example, occasion 42 with "a.jpg" gives base +
                    // "Eventimage//42//a.jpg".
                    if (sEventImage != "")
                    {
                        
                        string spSEventImage = ocComm.GetURL() + "Eventimage//" + iEventId;
                        sImageUrl = spSEventImage + "//" + sEventImage;
                    }

                    // TableStatus is "1" when this check returns at least one row for the
                    // occasion, and "0" otherwise.
                    DataTable odtChk = ocEM.CheckEventTable(iEventId, vEventId);
                    if (odtChk == null)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                    Dictionary<string, string> li = new Dictionary<string, string>();
                    li.Add("EventId", Convert.ToString(iEventId));
                    li.Add("VenueId", Convert.ToString(iVenueId));
                    li.Add("VenueName", sVenueName);
                    li.Add("EventName", sEventName);
                    li.Add("EventDate", dtEventDate.ToString("dd-MM-yyyy"));
                    li.Add("EventTime", dtEventTime.ToString("HH:mm"));
                    li.Add("Discription", sDiscription);
                    li.Add("ImageURL", sImageUrl);
                    if (odtChk.Rows.Count > 0)
                    {
                        li.Add("TableStatus", "1");
                    }
                    else
                    {
                        li.Add("TableStatus", "0");
                    }
                    Main.Add(li);
                }
                Dictionary<string, object> Root = new Dictionary<string, object>();
                Root.Add("Events", Main);
                return giveJson(Root);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "EventMasterJson :" + ex.Message;
                return string.Empty;
                
            }
        }

        /// <summary>
        /// Returns one occasion's details together with the full venue list and table type list, as
        /// {"EventDetails":[...],"Venue":[...],"TableType":[...]}. Counts of attending, not
        /// attending and waiting guests are passed through as text. On failure it returns an empty
        /// string, and the reason is in cErrorLog.
        /// </summary>
        public string EventDetailsByIdJson(int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable odt = ocEM.GetEventDetailsById(vOccId, vEventId);
                if (odt == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }

                DataTable odtVenueJson = ocVenue.GetVenueMaster();
                if (odtVenueJson == null)
                {
                    throw new Exception(ocVenue.ErrorLog);
                }
                DataTable odtTableType = ocEM.GetTableType();
                if (odtTableType == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }

                List<Dictionary<string, string>> Main = new List<Dictionary<string, string>>();
                // When no detail row is found, EventDetails is an empty list, but the venue and
                // table type lists are still returned.
                if (odt.Rows.Count > 0)
                {
                    foreach (DataRow odr in odt.Rows)
                    {
                        int iEventId = Convert.ToInt32(odr["EventId"]);
                        int iVenueId = Convert.ToInt32(odr["VenueId"]);
                        string sVenueName = Convert.ToString(odr["VenueName"]);
                        string sEventName = Convert.ToString(odr["EventName"]);
                        DateTime dtEventDate = Convert.ToDateTime(odr["EventDate"]);
                        DateTime dtEventTime = Convert.ToDateTime(odr["EventTime"]);
                        string sDiscription = Convert.ToString(odr["Discription"]);
                        int iTableTypeId = Convert.ToInt32(odr["TableTypeId"]);
                        // The name is read from the TableTyppe column and sent out under the key
                        // "TableType".
                        string sTableType = Convert.ToString(odr["TableTyppe"]);
                        int iNoOfTable = Convert.ToInt32(odr["NoOfTable"]);
                        int iChairtable = Convert.ToInt32(odr["ChairTable"]);
                        int iAttendCount = Convert.ToInt32(odr["AttendCount"]);
                        int iNotAttendCount = Convert.ToInt32(odr["NotAttendCount"]);
                        int iWaitingCount = Convert.ToInt32(odr["WaitingCount"]);
                        string sEventImage = Convert.ToString(odr["EventImage"]);
                        string sImageUrl = string.Empty;
                        if (sEventImage != "")
                        {
                            
                            // The folder in the URL uses the requested vOccId, not the row's
                            // EventId. The layout matches EventMasterJson: base + "Eventimage//" +
                            // id + "//" + file name.
                            string spEventImage = ocComm.GetURL() + "Eventimage//" + vOccId;
                           sImageUrl = spEventImage + "//" + sEventImage;
                        }
                        string sVenueAddress = Convert.ToString(odr["VenueAddress"]);

                        
                        Dictionary<string, string> li = new Dictionary<string, string>();
                        li.Add("EventId", Convert.ToString(iEventId));
                        li.Add("VenueId", Convert.ToString(iVenueId));
                        li.Add("VenueName", sVenueName);
                        li.Add("EventName", sEventName);
                        li.Add("EventDate", dtEventDate.ToString("dd-MM-yyyy"));
                        li.Add("EventTime", dtEventTime.ToString("HH:mm"));
                        li.Add("Discription", sDiscription);
                        li.Add("TableTypeId", Convert.ToString(iTableTypeId));
                        li.Add("TableType", sTableType);
                        li.Add("NoOfTable", Convert.ToString(iNoOfTable));
                        li.Add("ChairTable", Convert.ToString(iChairtable));
                        li.Add("AttendCount", Convert.ToString(iAttendCount));
                        li.Add("NotAttendCount", Convert.ToString(iNotAttendCount));
                        li.Add("WaitingCount", Convert.ToString(iWaitingCount));
                        li.Add("ImageURL", sImageUrl);
                        li.Add("VenueAddress", sVenueAddress);
                        Main.Add(li);
                    }
                }

                List<Dictionary<string, string>> MainVenue = new List<Dictionary<string, string>>();
                // Every venue row is sent with only its id and name, so the client can offer a
                // venue choice.
                foreach (DataRow odr in odtVenueJson.Rows)
                {
                    int iVenueId = Convert.ToInt32(odr["VenueId"]);
                    string sVenueName = Convert.ToString(odr["VenueName"]);
                    Dictionary<string, string> li = new Dictionary<string, string>();
                    li.Add("VenueId", Convert.ToString(iVenueId));
                    li.Add("VenueName", sVenueName);
                    MainVenue.Add(li);

                }
                List<Dictionary<string, string>> MainTableType = new List<Dictionary<string, string>>();
                // Every table type row is sent with its id and name.
                foreach (DataRow odr in odtTableType.Rows)
                {
                    int iTableTypeId = Convert.ToInt32(odr["TableTypeId"]);
                    string sTableTypeName = Convert.ToString(odr["TableTypeName"]);
                    Dictionary<string, string> li = new Dictionary<string, string>();
                    li.Add("TableTypeId", Convert.ToString(iTableTypeId));
                    li.Add("TableTypeName", sTableTypeName);
                    MainTableType.Add(li);
                }
                Dictionary<string, object> Root = new Dictionary<string, object>();
                Root.Add("EventDetails", Main);
                Root.Add("Venue", MainVenue);
                Root.Add("TableType", MainTableType);
                return giveJson(Root);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "EventDetailsByIdJson :" + ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Applies posted changes to occasion vOccId by comparing them with the stored row in three
        /// separate groups. Occasion and venue fields are rewritten and logged; table settings are
        /// updated and logged; a change of venue, date or time notifies attending guests. A date
        /// change also moves the event date and reschedules pending tasks. It returns
        /// {"Success":"1","data":""} even when nothing differed.
        /// </summary>
        public string UpdateEventMaster(int vOccId, int vVenueId, DateTime vEventDate, DateTime vEventTime, string vEventName,
            string vDiscription, int vCreatedBy, int vTableType, int vNoOfTable, int vChairsPerTable, 
            int vEventId, string vVenueName, string vVenueAdd, string vPath)
        {
            try
            {
                ClearErrors();


                //POSTED DETAILS

                DataTable dt = ocEM.GetEventDetailsById(vOccId, vEventId);
                if (dt == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }

                // The bride and groom names are read only for the notification text.
                DataTable dtgb = ocEM.GetBrideGroomDataByEventId(vEventId);
                if (dtgb == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }
                int iBride = 0;
                string sBride = string.Empty;
                int iGroom = 0;
                string sGroom = string.Empty;
                foreach (DataRow odr in dtgb.Rows)
                {
                    // UserType 3 is treated as the bride and any other type as the groom. If
                    // several rows have the same role, the last one wins.
                    if (Convert.ToInt32(odr["UserType"]) == 3)
                    {
                        iBride = Convert.ToInt32(odr["UserId"]);
                        sBride = Convert.ToString(odr["FirstName"]);
                    }
                    else
                    {
                        iGroom = Convert.ToInt32(odr["UserId"]);
                        sGroom = Convert.ToString(odr["FirstName"]);
                    }
                }
               


                // ON DATABASE DETAILS
                int iDeVenueId = 0;
                // These defaults stand in when no stored row is found: venue 0, empty text, and
                // 1900-01-01 for the date and time. Any posted value that differs from them then
                // counts as a change.
                string sDeEventName = string.Empty;
                DateTime dtDeEventDate = new DateTime(1900, 1, 1);
                DateTime dtDeEventTime = new DateTime(1900, 1, 1,00,00,00);
                string sDeDiscription = string.Empty;
                string sDeVenueName = string.Empty;
                string sDeVenueAdd = string.Empty;
                int iDeTableId = 0;
                int iDeNoOfTable = 0;
                int iDeChairsPerTable = 0;
                // Stored values come from the last row returned, and they are used both for the
                // comparisons and as the "old" values in the logs.
                foreach (DataRow odr in dt.Rows)
                {
                    iDeVenueId = Convert.ToInt32(odr["VenueId"]);
                    sDeEventName = Convert.ToString(odr["EventName"]);
                    dtDeEventDate = Convert.ToDateTime(odr["EventDate"]);
                    dtDeEventTime = Convert.ToDateTime(odr["EventTime"]);
                    sDeDiscription = Convert.ToString(odr["Discription"]);
                    sDeVenueName = Convert.ToString(odr["VenueName"]);
                    sDeVenueAdd = Convert.ToString(odr["VenueAddress"]);
                    iDeTableId = Convert.ToInt32(odr["TableTypeId"]);
                    iDeNoOfTable = Convert.ToInt32(odr["NoOfTable"]);
                    iDeChairsPerTable = Convert.ToInt32(odr["ChairTable"]);
                }


                //MODIFIACATION CHECK

                
                DateTime dtUp = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                // The occasion row is only rewritten, and a log entry made, when venue, name,
                // date, time, description or the venue's name or address differs from the stored
                // values. Exact DateTime equality is used, so a change in seconds alone also counts.
                if ((iDeVenueId != vVenueId) || (sDeEventName != vEventName)
                    || (dtDeEventDate != vEventDate) || (dtDeEventTime != vEventTime)
                    || (sDeDiscription != vDiscription) || (sDeVenueName != vVenueName) || (sDeVenueAdd != vVenueAdd))
                {


                    // ADD VENUE
                    if (vVenueId == 0)
                    {
                        // A new venue is resolved in the same way as on create: an existing venue
                        // with the same name and address is reused, otherwise a new one is stored
                        // and its id is read back.
                        if (vVenueName != "")
                        {
                            DataTable odtchk = ocVenue.CheckVenueNameAdd(vVenueName, vVenueAdd);
                            if (odtchk == null)
                            {
                                throw new Exception(ocVenue.ErrorLog);
                            }
                            if (odtchk.Rows.Count == 0)
                            {
                                bool blnv = ocVenue.StoreVenueMaster(vVenueName, vVenueAdd, "", "", "", vCreatedBy);
                                if (!blnv)
                                {
                                    throw new Exception(ocVenue.ErrorLog);
                                }
                                vVenueId = ocVenue.GetVenueId(vVenueName, vVenueAdd, "", "", "", vCreatedBy);
                                if (vVenueId == 0)
                                {
                                    if (ocVenue.ErrorFlag)
                                    {
                                        throw new Exception(ocVenue.ErrorLog);
                                    }
                                }
                            }
                            else
                            {
                                foreach (DataRow odr in odtchk.Rows)
                                {
                                    vVenueId = Convert.ToInt32(odr["VenueId"]);
                                }
                            }
                        }
                    }
                    else
                    {
                        // For an existing venue id, the venue record itself is renamed or
                        // re-addressed in place. This changes it for every occasion that uses that
                        // venue.
                        DataTable odt = ocVenue.GetVenueDetailsById(vVenueId);
                        if (odt == null)
                        {
                            throw new Exception(ocVenue.ErrorLog);
                        }
                        if (odt.Rows.Count > 0)
                        {
                            foreach (DataRow odrv in odt.Rows)
                            {
                                string sVenueName = Convert.ToString(odrv["VenueName"]);
                                string sVenueAdd = Convert.ToString(odrv["VenueAddress"]);
                                // The venue record is rewritten when the name or the address
                                // differs from the stored one.
                                if ((sVenueName != vVenueName) || (sVenueAdd != vVenueAdd))
                                {
                                    bool blnv = ocVenue.UpdateVanueMaster(vVenueId, vVenueName, vVenueAdd);
                                    if (!blnv)
                                    {
                                        throw new Exception(ocVenue.ErrorLog);
                                    }
                                }
                            }
                        }
                    }


                  

                    //UPDATE EVENT MASTER
                    bool blnOcc = ocEM.UpdateEventMaster(vOccId, vVenueId, vEventDate, vEventTime, vEventName, vDiscription, vCreatedBy, dtUp, vEventId);
                    // The occasion row is rewritten with the posted values, the resolved venue id
                    // and dtUp as the change time.
                    if (!blnOcc)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                    // CHECK DATE CHANGE WRITE TASKPLANNER


                    if (dtDeEventDate.Date != vEventDate.Date)
                    {
                        // The date is compared by calendar day only, so a change of time alone
                        // skips this block. An occasion that moves from undated (1900-01-01) to
                        // dated gets priority 0, which matches the priority StoreEventMaster gives
                        // to dated occasions.
                        if (dtDeEventDate.ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            bool blnUpdatePri = ocEM.UpdateOccPriority(vEventId, vOccId, 0);
                            if (!blnUpdatePri)
                            {
                                throw new Exception(ocEM.ErrorLog);
                            }
                        }
                        //link event date with updated event date
                        DateTime dtOccDate = new DateTime(1900, 1, 1);
                        // The list is read after the occasion update, so the occasion's new date
                        // takes part in finding the earliest date.
                        DataTable dtoccdate = ocEM.GetOccReorderList(vEventId);
                        if (dtoccdate == null)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }
                        foreach (DataRow odr in dtoccdate.Rows)
                        {
                            DateTime dtOcc = Convert.ToDateTime(odr["OccDate"]);
                            if (dtOcc.ToString("yyyy-MM-dd") != "1900-01-01")
                            {
                                if (dtOccDate.ToString("yyyy-MM-dd") == "1900-01-01")
                                {
                                    dtOccDate = dtOcc.Date;
                                }
                                else
                                {
                                    // As on create, the earliest real occasion date is kept.
                                    if (dtOccDate.Date > dtOcc.Date)
                                    {
                                        dtOccDate = dtOcc.Date;
                                    }
                                }
                            }
                        }
                        if (dtOccDate.ToString("yyyy-MM-dd") != "1900-01-01")
                        {
                            bool blnUpdate = ocEM.UpdateEventDate(vEventId, dtOccDate.Date);
                            if (!blnUpdate)
                            {
                                throw new Exception(ocEM.ErrorLog);
                            }
                            //update event date to penting alert default task.
                            DataTable dtpenalert = ocEM.GetPenddingDefaultTask(vEventId);
                            if (dtpenalert == null)
                            {
                                throw new Exception(ocEM.ErrorLog);
                            }
                            // Rescheduling works as on create, but with dtUp: the reminder date is
                            // the event date minus TaskDays, raised to today when it would fall
                            // earlier.
                            foreach (DataRow odrs in dtpenalert.Rows)
                            {
                                int iTaskId = Convert.ToInt32(odrs["TaskId"]);
                                int iAssignToId = Convert.ToInt32(odrs["AssignToId"]);
                                int iTaskDefId = Convert.ToInt32(odrs["TaskDefId"]);
                                string sTaskName = Convert.ToString(odrs["TaskName"]);
                                int iTaskDays = Convert.ToInt32(odrs["TaskDays"]);
                                int iCategoryId = Convert.ToInt32(odrs["CategoryId"]);

                                bool blnDeleteTaskMgnt = ocEM.DeleteTaskMgnt(iTaskId, vEventId);
                                if (!blnDeleteTaskMgnt)
                                {
                                    throw new Exception(ocEM.ErrorLog);
                                }

                                // Store Task Planner
                                DateTime dtremDate = dtOccDate.AddDays(-iTaskDays);
                                if (dtremDate.Date < dtUp.Date)
                                {
                                    dtremDate = dtUp.Date;
                                }

                                DateTime dtOccTime = new DateTime(1900, 1, 1,00,00,00);

                                bool blnTask = ocEM.StoreTaskMgnt(sTaskName, 0, dtremDate, iCategoryId, "", iAssignToId, 0, vCreatedBy, dtUp, vEventId, dtOccTime, iTaskDefId, dtOccTime, dtOccTime);
                                if (!blnTask)
                                {
                                    throw new Exception(ocEM.ErrorLog);
                                }
                            }
                        }
                    }

                    // STORE EVENT LOG
                    bool blnLog = ocEM.StoreEventMasterlog(vOccId, iDeVenueId, dtDeEventDate, dtDeEventTime, sDeEventName, sDeDiscription, vCreatedBy, dtUp, vEventId);
                    // The log entry holds the values read before the update (venue, date, time,
                    // name and description), together with the user and dtUp. This lets the
                    // earlier state be seen after the row has been overwritten.
                    if (!blnLog)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }



                //MODIFIACATION CHECK TABLE
                if ((iDeTableId != vTableType) || (iDeChairsPerTable != vChairsPerTable) || (iDeNoOfTable != vNoOfTable))
                {
                    
                    // UPDATE EVENT TABLE
                    bool blnTable = ocEM.UpdateEventTable(vOccId, vTableType, vNoOfTable, vChairsPerTable, vCreatedBy, dtUp, vEventId);
                    // Only the table record changes when the type, table count or chairs per table
                    // differ; this method adds or removes no table or chair rows. The log keeps
                    // the old type, count and chairs.
                    if (!blnTable)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                    //STORE EVENTTABLE LOG
                    bool blnTableLog = ocEM.StoreEventTablelog(vOccId, iDeTableId, iDeNoOfTable, iDeChairsPerTable, vCreatedBy, dtUp, vEventId);
                    if (!blnTableLog)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }

                }

                //send notification to guest
                if ((iDeVenueId != vVenueId) || (dtDeEventDate != vEventDate) ||
                   (dtDeEventTime != vEventTime))
                {
                    // Notifications go out only when the venue, the date or the time differs,
                    // using exact DateTime equality.
                    string sEventName = ocEM.GetEventName(vEventId);
                    if (sEventName == string.Empty)
                    {
                        if (ocEM.ErrorFlag)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }
                    }
                    // The guests marked as attending this occasion are the ones notified.
                    DataTable odt = ocEM.GetEventAllAttendGuest(vOccId, vEventId);
                    if (odt == null)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }


                    foreach (DataRow odr in odt.Rows)
                    {
                        int iUserId = Convert.ToInt32(odr["UserId"]);
                        string sUserName = Convert.ToString(odr["FirstName"]) + " " + Convert.ToString(odr["LastName"]);
                        // The user making the change is not notified.
                        if (iUserId != vCreatedBy)
                        {
                            //CHECK 
                            int icnt = ocEM.CheckUserAttNotAttNoti(iUserId);
                            // Only a result of exactly 1 leads to notifications. A result of 0
                            // with no ErrorFlag, or any other value, skips this guest.
                            if (icnt == 0)
                            {
                                if (ocEM.ErrorFlag)
                                {
                                    throw new Exception(ocEM.ErrorLog);
                                }
                            }
                            if (icnt == 1)
                            {
                                DataTable odtToken = ocEM.GetUserToken(Convert.ToString(iUserId));
                                if (odtToken == null)
                                {
                                    throw new Exception(ocEM.ErrorLog);
                                }
                                string sUserToken = string.Empty;

                                // Every non-empty token of the guest gets its own notification, so
                                // a user with several tokens receives one notification per token.
                                foreach (DataRow odrToken in odtToken.Rows)
                                {
                                    sUserToken = Convert.ToString(odrToken["UserToken"]);
                                    if (sUserToken != string.Empty)
                                    {
                                        //send notification
                                        // If no bride or groom row was found, the name slots stay
                                        // empty strings in the message.
                                        string sMsg = sBride+" and "+sGroom+" have made changes to their "+vEventName+"…come and have a peep!";
                                        Dictionary<string, object> dctmsg = new Dictionary<string, object>();
                                        dctmsg.Add("Message", sMsg);
                                        // The message text is wrapped as {"Message": ...} and then
                                        // passed into the notification payload, tagged with the
                                        // type "UpdateOccasion" and the occasion id.
                                        string sjson = giveJson(dctmsg);
                                        string sNJson = ocGuest.JsonForSendNotification(vEventId, sjson, iUserId, "UpdateOccasion", vOccId);
                                        if (sNJson == null)
                                        {
                                            if (ocGuest.ErrorFlag)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);
                                            }
                                        }
                                        // A send that returns false with no ErrorFlag is ignored,
                                        // and the remaining tokens and guests are still processed.
                                        bool blnNotificationSend = ocGuest.SendNotification(sUserToken, "Update Occasion", sNJson, vPath);
                                        if (!blnNotificationSend)
                                        {
                                            if (ocGuest.ErrorFlag)
                                            {
                                                throw new Exception(ocGuest.ErrorLog);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                
                // "data" is empty on success; the caller only needs the Success flag.
                Dictionary<string, string> rcds = new Dictionary<string, string>();
                rcds.Add("Success", "1");
                rcds.Add("data", "");
                return giveJson(rcds);
            }
            catch (Exception ex)
            {
                // Failures are reported in the same form as in StoreEventMaster: cErrorLog holds
                // the method-prefixed message, and the same text is returned in "data" with
                // Success "0".
                cErrorFlag = true;
                cErrorLog = "UpdateEventMaster: " + ex.Message;
                Dictionary<string, string> rcds = new Dictionary<string, string>();
                rcds.Add("Success", "0");
                rcds.Add("data", cErrorLog);
                return giveJson(rcds);
            }
        }

        /// <summary>
        /// Serializes through Jayrock's JsonConvert.ExportToString. Dictionaries become JSON
        /// objects and lists become arrays, so nested results such as {"Events":[{...}]} are
        /// emitted as-is.
        /// </summary>
        private string giveJson(object convertme)
        {
            return Jayrock.Json.Conversion.JsonConvert.ExportToString(convertme);
        }

        
    }
}

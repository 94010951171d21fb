/*
 * Serves save-the-date card data as JSON strings, reading and writing through one
 * EventMgntDBHelper and building image URLs from the base string that clsComman.GetURL returns.
 * Each data method first clears the shared error fields, then calls the helper and turns DataTable
 * rows into lists of string- or object-valued dictionaries. It serializes the result with Jayrock
 * through giveJson. Any failure is caught and recorded in cErrorFlag and cErrorLog, prefixed with
 * the method name. The read methods then return an empty string, while the store and delete
 * methods return a Success "0" JSON object. Text elements sent to StoreSaveTheDateJson use the
 * same keys as the STDDetails rows the read methods emit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Jayrock.Json;
using Jayrock.Json.Conversion;

namespace Event
{
    /// <summary>
    /// An instance keeps the error state of its latest call, so ErrorFlag and ErrorLog must be read
    /// before the next data method runs on the same instance, because each one clears them on
    /// entry.
    /// </summary>
    public class SaveTheDate
    {
        bool cErrorFlag;
        string cErrorLog;
        /// <summary>
        /// Every data method calls this first, so a flag left by an earlier failure never carries
        /// into the next result. The log becomes String.Empty here, whereas a fresh instance starts
        /// with a null log until its first call.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = String.Empty;
        }
        /// <summary>
        /// Set true only by the catch blocks. The setter lets a caller change it by hand, but the
        /// next data method clears it again.
        /// </summary>
        public bool ErrorFlag
        {
            get
            {
                return cErrorFlag;
            }
            set
            {
                cErrorFlag = value;
            }
        }
        /// <summary>
        /// After a failure this holds the method name, " :" and the message, for example
        /// "StoreSTDSelect :" followed by the helper's ErrorLog. After a successful call it is the
        /// empty string.
        /// </summary>
        public string ErrorLog
        {
            get
            {
                return cErrorLog;
            }
            set
            {
                cErrorLog = value;
            }
        }

        /// <summary>
        /// One EventMgntDBHelper instance serves every call. Its ErrorFlag and ErrorLog are read right
        /// after each call, before the next call on it can change them.
        /// </summary>
        Common.clsComman ocComm = new Common.clsComman();
        ErrorHandler.ErrorHandlerClass ocError = new ErrorHandler.ErrorHandlerClass();
        EventMgntDBHelper ocEM;
        public SaveTheDate()
        {
            ocEM = new EventMgntDBHelper();
        }

        /// <summary>
        /// Jayrock writes Dictionary values as JSON objects and List values as arrays, so the
        /// nesting each method builds is the nesting of the returned JSON. Values in object-valued
        /// dictionaries that are ints come out as JSON numbers, and strings stay JSON strings.
        /// </summary>
        private string giveJson(object convertme)
        {
            return Jayrock.Json.Conversion.JsonConvert.ExportToString(convertme);
        }
        /// <summary>
        /// Runs two helper steps in order, with vSTDId going to both and vEventId and vUserId only
        /// to the second. The result is {"Success":"1","data":""} unless one step throws. A thrown
        /// error yields Success "0" with the prefixed log in data.
        /// </summary>
        public string DeleteSTDTemplate(int vSTDId, int vEventId, int vUserId, int RoleId)
        {
            try
            {
                this.ClearErrors();
                // When this returns false, the code throws if EventMgntDBHelper set its ErrorFlag.
                bool flag = ocEM.InvalidSaveThedateDetails(vSTDId);
                if (flag == false)
                {
                    if (ocEM.ErrorFlag == true)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }
                // The template step runs only after the first step returned true. A false first
                // result with no helper error skips straight to the success response.
                if (flag == true)
                {
                    // A false result throws only when EventMgntDBHelper also set its ErrorFlag. False with
                    // no error still counts as success.
                    bool flag1 = ocEM.InvalidSaveThedateTemplate(vSTDId, vEventId, vUserId);
                    if (flag1 == false)
                    {
                        if (ocEM.ErrorFlag == true)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }
                    }
                }

                Dictionary<string, string> data1 = new Dictionary<string, string>();
                data1.Add("Success", "1");
                data1.Add("data", "");
                return giveJson(data1);

            }
            catch (Exception ex)
            {

                // Failures from either step and any unexpected exception end here. The caller
                // still receives JSON rather than an exception, and the same message stays in
                // ErrorLog.
                this.cErrorFlag = true;
                this.cErrorLog = "DeleteSTDTemplate :" + ex.Message;
                Dictionary<string, string> data1 = new Dictionary<string, string>();
                data1.Add("Success", "0");
                data1.Add("data", this.cErrorLog);
                return giveJson(data1);
            }
        }
        /// <summary>
        /// Lists every master row as STDId, STDImage and ImageURL strings under the key STDMaster,
        /// and an empty table gives {"STDMaster":[]}. A null table counts as failure whatever the
        /// helper's ErrorFlag says. Any failure returns an empty string, so callers detect it by
        /// the empty result or ErrorFlag, not by a Success field.
        /// </summary>
        public string GetSaveTheDateMaster()
        {
            try
            {
                this.ClearErrors();
                DataTable dt = ocEM.GetSaveTheDateMaster();
                if (dt == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }

                
                List<Dictionary<string, string>> data1 = new List<Dictionary<string, string>>();
                foreach (DataRow dr in dt.Rows)
                {
                    // Convert.ToInt32 throws on a DBNull STDId, which fails the whole listing.
                    // Convert.ToString turns a DBNull STDImage into an empty string, which then
                    // skips the URL.
                    int vSTDId = Convert.ToInt32(dr["STDId"]);
                    string vSTDImage = Convert.ToString(dr["STDImage"]);
                    Dictionary<string, string> data2 = new Dictionary<string, string>();
                    data2.Add("STDId", Convert.ToString(vSTDId));
                    data2.Add("STDImage", vSTDImage);

                    string vImgURL = string.Empty;
                    // Only a non-empty file name gets a URL; otherwise ImageURL is empty. With
                    // GetURL returning B and an image "a.png", the URL is B +
                    // "SaveTheDateMaster//a.png". Nothing is inserted between B and the folder
                    // name, so any separator must already end B.
                    if (vSTDImage != "")
                    {
                        string vDirectoryPath = ocComm.GetURL() + "SaveTheDateMaster";
                        vImgURL = vDirectoryPath + "//" + vSTDImage;
                    }
                    data2.Add("ImageURL", vImgURL);
                    data1.Add(data2);
                }
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("STDMaster", data1);
                return giveJson(data);

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetSaveTheDateMaster :" + ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// The switch picks the English ordinal suffix from the day of the month. Days 11, 12 and
        /// 13 fall to the default "th" because only 1, 21, 31, 2, 22, 3 and 23 are listed. The
        /// format item "{0: d}" carries a space in its format string, so the day is written with a
        /// leading space. Day 22 gives " 22nd", then the current culture's full month name and the
        /// four-digit year.
        /// </summary>
        private static string HumanisedDate(DateTime date)
        {
            string suffix;
            switch (date.Day)
            {
                case 1:
                case 21:
                case 31:
                    suffix = "st";
                    break;
                case 2:
                case 22:
                    suffix = "nd";
                    break;
                case 3:
                case 23:
                    suffix = "rd";
                    break;
                default:
                    suffix = "th";
                    break;
            }
            return string.Format("{0: d}{1} {0:MMMM yyyy}", date, suffix);
        }

        /// <summary>
        /// First resolves bride and groom first names from the event's users, then turns each
        /// template text row into a Data value chosen by ImageFlag. It then adds the template's
        /// image-fill frames, each with its shape attributes. The output is
        /// {"STDDetails":[...],"STDFillDetails":[...]}, and any failure returns an empty string.
        /// </summary>
        public string GetSaveTheDateDateils(int vSTDId,int vEventId)
        {
            try
            {
                this.ClearErrors();
                DataTable dtB = ocEM.GetBrideGroomDataByEventId(vEventId);
                if (dtB == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }
                int vBrideId = 0; string vBrideFName = "";
                int vGroomId = 0; string vGroomFName = "";

                // A UserType 3 row takes the bride slot while that slot is empty (id 0 or blank
                // name), otherwise the groom slot. Any other type fills the groom slot first and
                // then the bride slot. For example, two type-3 rows give bride then groom, and two
                // type-2 rows give groom then bride. A third row overwrites the slot its type
                // overflows into, so the last such row wins.
                foreach (DataRow dr in dtB.Rows)
                {
                    if (Convert.ToInt32(dr["UserType"]) == 3)
                    {
                        if (vBrideId == 0 || vBrideFName == "")
                        {
                            vBrideId = Convert.ToInt32(dr["UserId"]);
                            vBrideFName = Convert.ToString(dr["FirstName"]); 
                        }
                        else
                        {
                            vGroomId = Convert.ToInt32(dr["UserId"]);
                            vGroomFName = Convert.ToString(dr["FirstName"]);
                        }
                    }
                    else
                    {
                        if (vGroomId == 0 || vGroomFName == "")
                        {
                            vGroomId = Convert.ToInt32(dr["UserId"]);
                            vGroomFName = Convert.ToString(dr["FirstName"]);
                        }
                        else
                        {
                            vBrideId = Convert.ToInt32(dr["UserId"]);
                            vBrideFName = Convert.ToString(dr["FirstName"]);
                        }
                    }
                }


                // The template rows depend on vSTDId alone, and vEventId affects only the names
                // found above.
                DataTable dt = ocEM.GetSaveTheDateDateils(vSTDId);
                if (dt == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }


                List<Dictionary<string, string>> data1 = new List<Dictionary<string, string>>();
                foreach (DataRow dr in dt.Rows)
                {
                    string vDataText = Convert.ToString(dr["DataText"]);
                    string vImageSize = Convert.ToString(dr["ImageSize"]);
                    string vImageFont = Convert.ToString(dr["ImageFont"]);
                    string vImageColor = Convert.ToString(dr["ImageColor"]);
                    string vImagehorizonX = Convert.ToString(dr["ImagehorizonX"]);
                    string vImageverticalY = Convert.ToString(dr["ImageverticalY"]);
                    int vImageFlag = Convert.ToInt32(dr["ImageFlag"]);
                    string vBackGroundImg = Convert.ToString(dr["BackGroundImg"]);

                    Dictionary<string, string> data2 = new Dictionary<string, string>();
                    // Flags 2 and 4 take the bride and groom first names found above, which are
                    // empty when no matching user was seen. Flag 3 takes the row's own DataText,
                    // flag 5 a date from HumanisedDate, and flags 1, 6 and 7 fixed literal
                    // strings. Any other flag adds no Data key at all, so that row's JSON object
                    // lacks the member.
                    if (vImageFlag == 1)
                    {
                        data2.Add("Data", "7 Example Road");
                    }
                    else if (vImageFlag == 2)
                    {
                        data2.Add("Data", vBrideFName);
                    }
                    else if (vImageFlag == 3)
                    {
                        data2.Add("Data", vDataText);
                    }
                    else if (vImageFlag == 4)
                    {
                        data2.Add("Data", vGroomFName);
                    }
                    else if (vImageFlag == 5)
                    {
                        DateTime now = new DateTime(2026, 5, 29);

                            if (vSTDId == 5 || vSTDId == 6)
                            {
                                now = new DateTime(2026, 5, 29);
                            }

                        data2.Add("Data", HumanisedDate(now));
                    }
                    else if (vImageFlag == 6)
                    {
                        data2.Add("Data", "10:00 A.M.");
                    }
                    else if (vImageFlag == 7)
                    {
                        data2.Add("Data", "Exampleton, EX1 2PL");
                    }
                    data2.Add("ImageSize", vImageSize);
                    data2.Add("ImageFont", vImageFont);
                    data2.Add("ImageColor", vImageColor);
                    data2.Add("ImagehorizonX", vImagehorizonX);
                    data2.Add("ImageverticalY", vImageverticalY);
                    data2.Add("ImageFlag", Convert.ToString(vImageFlag));
                    string vImgURL = string.Empty;
                    // Each text row carries its BackGroundImg as ImageURL. The URL is built like
                    // the master URL but under the SaveTheDateBackGround folder, and an empty file
                    // name leaves it empty.
                    if (vBackGroundImg != "")
                    {
                        string vDirectoryPath = ocComm.GetURL() + "SaveTheDateBackGround";
                        vImgURL = vDirectoryPath + "//" + vBackGroundImg;
                    }
                    data2.Add("ImageURL", vImgURL);


                    data1.Add(data2);
                }


                // Unlike the two tables above, a null fill table throws only when the helper has
                // flagged an error.
                DataTable dt_images = ocEM.GetSTDImgFillDetBySTDId(vSTDId);
                if (dt_images == null)
                {
                    if (ocEM.ErrorFlag == true)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }
                // Object-valued dictionaries let STDIFId and ShapeId serialize as JSON numbers
                // while the coordinates and the frame name stay strings.
                List<Dictionary<string, object>> data3 = new List<Dictionary<string, object>>();
                foreach (DataRow dr in dt_images.Rows)
                {
                    Dictionary<string, object> data2 = new Dictionary<string, object>();
                    int vSTDIFId = Convert.ToInt32(dr["Id"]);
                    int vShapeId = Convert.ToInt32(dr["ShapeId"]);
                    string vXCoords = Convert.ToString(dr["XCoords"]);
                    string vYCoords = Convert.ToString(dr["YCoords"]);
                    string vImageFrame = Convert.ToString(dr["ImageFrame"]);
                    data2.Add("STDIFId", vSTDIFId);
                    data2.Add("ShapeId", vShapeId);
                    data2.Add("XCoords", vXCoords);
                    data2.Add("YCoords", vYCoords);
                    data2.Add("ImageFrame", vImageFrame);
                    string vImgURL = string.Empty;
                    if (vImageFrame != "")
                    {
                        string vDirectoryPath = ocComm.GetURL() + "SaveTheDateBackGround";
                        vImgURL = vDirectoryPath + "//" + vImageFrame;
                    }
                    data2.Add("ImageURL", vImgURL);

                    List<Dictionary<string, object>> data1_Fill = new List<Dictionary<string, object>>();
                    // Each frame makes its own GetSTDImgFillShape call by its Id, so a template
                    // with n frames needs n further helper calls. The attribute rows nest under
                    // ShapeData, which is an empty list when there are none.
                    DataTable dt_Shap = ocEM.GetSTDImgFillShape(vSTDIFId);
                    if (dt_Shap == null)
                    {
                        if (ocEM.ErrorFlag == true)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }
                    }
                    foreach (DataRow dr1 in dt_Shap.Rows)
                    {
                        Dictionary<string, object> data4 = new Dictionary<string, object>();
                        int vSTDIFDId = Convert.ToInt32(dr1["Id"]);
                        int vAtributeId = Convert.ToInt32(dr1["AttributeId"]);
                        string vAtributeValue = Convert.ToString(dr1["AttributeValue"]);

                        data4.Add("Id", vSTDIFDId);
                        data4.Add("AttributeId", vAtributeId);
                        data4.Add("AttributeValue", vAtributeValue);
                        data1_Fill.Add(data4);
                    }
                    data2.Add("ShapeData", data1_Fill);
                    data3.Add(data2);
                }

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("STDDetails", data1);
                data.Add("STDFillDetails", data3);
                return giveJson(data);

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetSaveTheDateDateils :" + ex.Message;
                return string.Empty;
            }
        }
        /// <summary>
        /// Saves a card through the helper and answers {"Success":"1","data":id}, using the id the
        /// store call returned. A returned id of 0 counts as failure only when the helper's
        /// ErrorFlag is set. Otherwise it comes back as "data":"0" with Success "1".
        /// </summary>
        public string StoreSaveTheDate(string vImageName, int vEventId, int vCreatedBy, int bSTDId, int STDId)
        {
            try
            {
                this.ClearErrors();

                int vSTDId = ocEM.StoreSaveTheDate(vImageName, vEventId, vCreatedBy, bSTDId, STDId);
                if (vSTDId == 0)
                {
                    if (ocEM.ErrorFlag == true)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }

                // The lookup uses the same image name, event, creator and bSTDId. A null table
                // here reports failure even though the store call has already run. Its rows set
                // vSTDIdNew, with the last row winning and 0 when there are none.
                DataTable dt = ocEM.GetSaveTheDateId(vImageName, vEventId, vCreatedBy, bSTDId);
                if (dt == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }
                int vSTDIdNew = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    vSTDIdNew = Convert.ToInt32(dr["STDId"]);
                }

                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "1");
                data.Add("data", Convert.ToString(vSTDId));
                return giveJson(data);

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StoreSaveTheDate :" + ex.Message;
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "0");
                data.Add("data", this.cErrorLog);
                return giveJson(data);
            }
        }
        /// <summary>
        /// Creates a card record with an empty image name and STDId 0, then stores each element of
        /// vSTDJson as a detail of the returned id. When vFiltJson is not the empty string, it
        /// finally stores one filter record. The result is Success "1" with that id in data.
        /// Earlier steps are not undone by this method when a later one throws.
        /// </summary>
        public string StoreSaveTheDateJson(int vEventId, string vSTDJson,string vFiltJson, int vUserId, int vBSTDId)  
        {
            try
            {
                this.ClearErrors();

                int vSTDId = ocEM.StoreSaveTheDate("", vEventId, vUserId, vBSTDId, 0);
                if (vSTDId == 0)
                {
                    if (ocEM.ErrorFlag == true)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }
                // vSTDJson must be a JSON array of objects with the keys Data, ImageSize,
                // ImageFont, ImageColor, ImagehorizonX, ImageverticalY and ImageFlag. Each element
                // is written back to text and imported again as a JsonObject. Every value,
                // ImageFlag included, is passed on as a string. Malformed JSON makes Jayrock
                // throw, which becomes a Success "0" response, and an empty array stores no
                // details.
                var deserializedJsonData = JsonConvert.Import<JsonArray>(vSTDJson);
                for (int i = 0; i < deserializedJsonData.Length; i++)
                {
                    JsonObject inputObj = JsonConvert.Import<JsonObject>(deserializedJsonData[i].ToString());

                    string vDataText = Convert.ToString(inputObj["Data"]);
                    string vImageSize = Convert.ToString(inputObj["ImageSize"]);
                    string vImageFont = Convert.ToString(inputObj["ImageFont"]);
                    string vImageColor = Convert.ToString(inputObj["ImageColor"]);
                    string vImagehorizonX = Convert.ToString(inputObj["ImagehorizonX"]);
                    string vImageverticalY = Convert.ToString(inputObj["ImageverticalY"]);
                    string vImageFlag = Convert.ToString(inputObj["ImageFlag"]);

                    bool flag = ocEM.StoreSaveTheDateDetails(vSTDId, vDataText, vImageSize, vImageFont, vImageColor,
                                            vImagehorizonX, vImageverticalY, vImageFlag);
                    // Unlike the id checks, a false detail result throws at once whatever the
                    // helper's ErrorFlag. Processing stops at that element, and elements already
                    // passed to the helper are not revisited.
                    if (flag == false)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }

                // Only the exact empty string skips the filter step. The filter object needs
                // zoom_count, image_name, filter_id and row0 to row3. filter_id goes through
                // Convert.ToInt32, so a non-numeric value fails the whole call.
                if(vFiltJson != "")
                {
                    JsonObject inputObj = JsonConvert.Import<JsonObject>(vFiltJson);
                    string zoom_count = Convert.ToString(inputObj["zoom_count"]);
                    string image_name = Convert.ToString(inputObj["image_name"]);
                    int filter_id = Convert.ToInt32(inputObj["filter_id"]);
                    string row0 = Convert.ToString(inputObj["row0"]);
                    string row1 = Convert.ToString(inputObj["row1"]);
                    string row2 = Convert.ToString(inputObj["row2"]);
                    string row3 = Convert.ToString(inputObj["row3"]);

                    // The first argument 0 is passed as the id for AddSTDImgFillMaster. A return
                    // of 0 throws only when EventMgntDBHelper flagged an error.
                    int vFilterId = ocEM.AddSTDImgFillMaster(0, vSTDId, image_name, filter_id, zoom_count, row0, row1, row2, row3, vUserId);
                    if (vFilterId == 0)
                    {
                        if (ocEM.ErrorFlag == true)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }
                    }
                }

                Dictionary<string, string> data1 = new Dictionary<string, string>();
                data1.Add("Success", "1");
                data1.Add("data", Convert.ToString(vSTDId));
                return giveJson(data1);
            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StoreSaveTheDateJson :" + ex.Message;
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "0");
                data.Add("data", cErrorLog);
                return giveJson(data);
            }
        }
        /// <summary>
        /// Lists the event's cards under STDs, each with STDId, STDImage, ImageURL and the
        /// FavoriteFlag and SelectedFlag values as strings. Event cards sit under a per-event,
        /// per-card path: event 12, card 4 and image "c.jpg" give GetURL() +
        /// "SaveTheDate//12//4//c.jpg". A null table or any conversion error returns an empty
        /// string.
        /// </summary>
        public string GetSaveTheDate(int vEventId)
        {
            try
            {
                this.ClearErrors();
                DataTable dt = ocEM.GetSaveTheDate(vEventId);
                if (dt == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }
                int vSTDId = 0; string vSTDImage = string.Empty;
                List<Dictionary<string, string>> data1 = new List<Dictionary<string, string>>();
                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, string> data2 = new Dictionary<string, string>();
                    vSTDId = Convert.ToInt32(dr["STDId"]);
                    vSTDImage = Convert.ToString(dr["STDImage"]);
                    // Convert.ToInt32 throws on a DBNull flag, which fails the whole listing
                    // rather than skipping the one row.
                    int vFavoriteFlag = Convert.ToInt32(dr["FavoriteFlag"]);
                    int vSelectedFlag = Convert.ToInt32(dr["SelectedFlag"]);
                    data2.Add("STDId", Convert.ToString(vSTDId));
                    data2.Add("STDImage", vSTDImage);

                    string vImgURL = string.Empty;
                    if (vSTDImage != "")
                    {
                        string vDirectoryPath = ocComm.GetURL() + "SaveTheDate";
                        vImgURL = vDirectoryPath + "//" + vEventId + "//" + vSTDId + "//" + vSTDImage;
                    }
                    data2.Add("ImageURL", vImgURL);
                    data2.Add("FavoriteFlag", Convert.ToString(vFavoriteFlag));
                    data2.Add("SelectedFlag", Convert.ToString(vSelectedFlag));
                    data1.Add(data2);
                }
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("STDs", data1);
                return giveJson(data);

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetSaveTheDate :" + ex.Message;
                return string.Empty;
            }
        }
        /// <summary>
        /// A background lookup by card and event yields a StdId and a background file. The card's
        /// text rows, its filter records and the fill frames for that StdId are then combined into
        /// STDDetails, ImageFilter, STDId and STDFillDetails. STDId in the response is the StdId
        /// from the lookup, not the vSTDId argument.
        /// </summary>
        public string GetEventSTDDetails(int vSTDId, int vEventId)
        {
            try
            {
                this.ClearErrors();

                DataTable dt1 = ocEM.GetSTDBackgroundImage(vSTDId, vEventId);
                if (dt1 == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }
                int vDBSTdId = 0; string vBackGroundImage = "";
                // When several rows come back the last one wins. With none, the id stays 0 and the
                // background stays empty, so every text row's ImageURL is empty and the fill
                // lookup runs for id 0.
                foreach (DataRow dr in dt1.Rows)
                {
                    vDBSTdId = Convert.ToInt32(dr["StdId"]);
                    vBackGroundImage = Convert.ToString(dr["StdBack"]);
                }


                DataTable dt = ocEM.GetEventSTDDetails(vSTDId);
                if (dt == null)
                {
                    throw new Exception(ocEM.ErrorLog);
                }


                List<Dictionary<string, string>> data1 = new List<Dictionary<string, string>>();
                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, string> data2 = new Dictionary<string, string>();
                    int vId = Convert.ToInt32(dr["Id"]);
                    string vDataText = Convert.ToString(dr["DataText"]);
                    string vImageSize = Convert.ToString(dr["ImageSize"]);
                    string vImageFont = Convert.ToString(dr["ImageFont"]);
                    string vImageColor = Convert.ToString(dr["ImageColor"]);
                    string vImagehorizonX = Convert.ToString(dr["ImagehorizonX"]);
                    string vImageverticalY = Convert.ToString(dr["ImageverticalY"]);
                    int vImageFlag = Convert.ToInt32(dr["ImageFlag"]);

                    // All three branches add the stored DataText, so Data is always present and
                    // holds the saved text. Unlike GetSaveTheDateDateils, nothing is substituted
                    // here.
                    if (vImageFlag == 2)
                    {
                        data2.Add("Data", vDataText);
                    }
                    else if (vImageFlag == 4)
                    {
                        data2.Add("Data", vDataText);
                    }
                    else
                    {
                        data2.Add("Data", vDataText);
                    }

                    data2.Add("ImageSize", vImageSize);
                    data2.Add("ImageFont", vImageFont);
                    data2.Add("ImageColor", vImageColor);
                    data2.Add("ImagehorizonX", vImagehorizonX);
                    data2.Add("ImageverticalY", vImageverticalY);
                    data2.Add("ImageFlag", Convert.ToString(vImageFlag));
                    string vImgURL = string.Empty;
                    // Every text row repeats the same background URL, which comes from the lookup
                    // rather than from the row itself.
                    if (vBackGroundImage != "")
                    {
                        string vDirectoryPath = ocComm.GetURL() + "SaveTheDateBackGround";
                        vImgURL = vDirectoryPath + "//" + vBackGroundImage;
                    }
                    data2.Add("ImageURL", vImgURL);
                    data2.Add("ImageId", Convert.ToString(vId));
                    data1.Add(data2);
                }

                List<Dictionary<string, object>> data3 = new List<Dictionary<string, object>>();
                // A null filter table throws only when the helper has flagged an error. Filter
                // rows go out with the keys image_name, zoom_count and row0 to row3 that
                // StoreSaveTheDateJson reads. The filter id comes out as FilterId, a JSON number,
                // and Id as a string.
                DataTable dt1_Fil = ocEM.GetSTDImgFilMaster(vSTDId);
                if (dt1_Fil == null)
                {
                    if (ocEM.ErrorFlag == true)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }
                foreach (DataRow dr in dt1_Fil.Rows)
                {
                    Dictionary<string, object> data2 = new Dictionary<string, object>();

                    string image_name = Convert.ToString(dr["ImageName"]);

                    data2.Add("Id", Convert.ToString(dr["Id"]));
                    data2.Add("image_name", Convert.ToString(dr["ImageName"]));

                    string vImgURL = "";
                    // Filter images use the same per-event card path as GetSaveTheDate, built from
                    // the vEventId and vSTDId arguments.
                    if (image_name != "")
                    {
                        string vDirectoryPath = ocComm.GetURL() + "SaveTheDate";
                        vImgURL = vDirectoryPath + "//" + vEventId + "//" + vSTDId + "//" + image_name;
                    }
                    data2.Add("ImageURL", vImgURL);

                    data2.Add("FilterId", Convert.ToInt32(dr["FilterId"]));
                    data2.Add("zoom_count", Convert.ToString(dr["ZoomCount"]));
                    data2.Add("row0", Convert.ToString(dr["Row0"]));
                    data2.Add("row1", Convert.ToString(dr["Row1"]));
                    data2.Add("row2", Convert.ToString(dr["Row2"]));
                    data2.Add("row3", Convert.ToString(dr["Row3"]));

                    data3.Add(data2);
                }



                // Fill frames are looked up by the StdId from the background lookup, not by
                // vSTDId. They are then built as in GetSaveTheDateDateils, with one
                // GetSTDImgFillShape call per frame.
                DataTable dt_images = ocEM.GetSTDImgFillDetBySTDId(vDBSTdId);
                if (dt_images == null)
                {
                    if (ocEM.ErrorFlag == true)
                    {
                        throw new Exception(ocEM.ErrorLog);
                    }
                }
                List<Dictionary<string, object>> data5 = new List<Dictionary<string, object>>();
                foreach (DataRow dr in dt_images.Rows)
                {
                    Dictionary<string, object> data2 = new Dictionary<string, object>();
                    int vSTDIFId = Convert.ToInt32(dr["Id"]);
                    int vShapeId = Convert.ToInt32(dr["ShapeId"]);
                    string vXCoords = Convert.ToString(dr["XCoords"]);
                    string vYCoords = Convert.ToString(dr["YCoords"]);
                    string vImageFrame = Convert.ToString(dr["ImageFrame"]);
                    data2.Add("STDIFId", vSTDIFId);
                    data2.Add("ShapeId", vShapeId);
                    data2.Add("XCoords", vXCoords);
                    data2.Add("YCoords", vYCoords);
                    data2.Add("ImageFrame", vImageFrame);
                    string vImgURL = string.Empty;
                    if(vImageFrame != "")
                    {
                        string vDirectoryPath = ocComm.GetURL() + "SaveTheDateBackGround";
                        vImgURL = vDirectoryPath + "//" + vImageFrame;
                    }
                    data2.Add("ImageURL", vImgURL);

                    List<Dictionary<string, object>> data1_Fill = new List<Dictionary<string, object>>();
                    DataTable dt_Shap = ocEM.GetSTDImgFillShape(vSTDIFId);
                    if (dt_Shap == null)
                    {
                        if (ocEM.ErrorFlag == true)
                        {
                            throw new Exception(ocEM.ErrorLog);
                        }
                    }
                    foreach (DataRow dr1 in dt_Shap.Rows)
                    {
                        Dictionary<string, object> data4 = new Dictionary<string, object>();
                        int vSTDIFDId = Convert.ToInt32(dr1["Id"]);
                        int vAtributeId = Convert.ToInt32(dr1["AttributeId"]);
                        string vAtributeValue = Convert.ToString(dr1["AttributeValue"]);

                        data4.Add("Id", vSTDIFDId);
                        data4.Add("AttributeId", vAtributeId);
                        data4.Add("AttributeValue", vAtributeValue);
                        data1_Fill.Add(data4);
                    }
                    data2.Add("ShapeData", data1_Fill);
                    data5.Add(data2);
                }


                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("STDDetails", data1);
                data.Add("ImageFilter", data3);
                data.Add("STDId", Convert.ToString(vDBSTdId));
                data.Add("STDFillDetails", data5);
                return giveJson(data);


            }
            catch (Exception ex)
            {
                // A failure anywhere, including a conversion error in a single row, discards
                // everything built so far and returns an empty string.
                this.cErrorFlag = true;
                this.cErrorLog = "GetEventSTDDetails :" + ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Persisting the favourite is left to EventMgntDBHelper. A false result becomes Success 0 with the
        /// logged message.
        /// </summary>
        public string StoreSTDFavorite(int vSTDId, int vEventId)
        {
            try
            {
                this.ClearErrors();
                bool flag = ocEM.StoreSTDFavorite(vSTDId, vEventId);
                if (flag == false)
                {
                    throw new Exception(ocEM.ErrorLog);
                }


                // A successful response carries an empty data string, since the helper returns
                // nothing but its flag.
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "1");
                data.Add("data", "");

                return giveJson(data);

            }
            catch (Exception ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StoreSTDFavorite :" + ex.Message;

                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "0");
                data.Add("data", this.cErrorLog);

                return giveJson(data);

            }
        }

        /// <summary>
        /// Persisting the chosen card is left to EventMgntDBHelper. A false result becomes Success 0 with
        /// the logged message.
        /// </summary>
        public string StoreSTDSelect(int vSTDId, int vEventId)
        {
            try
            {
                this.ClearErrors();
                bool flag = ocEM.StoreSTDSelect(vSTDId, vEventId);
                if (flag == false)
                {
                    throw new Exception(ocEM.ErrorLog);
                }


                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "1");
                data.Add("data", "");

                return giveJson(data);

            }
            catch (Exception ex)
            {
                // The message is the helper's ErrorLog as it stood when false came back, placed
                // after the method-name prefix.
                this.cErrorFlag = true;
                this.cErrorLog = "StoreSTDSelect :" + ex.Message;

                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Success", "0");
                data.Add("data", this.cErrorLog);

                return giveJson(data);

            }
        }
    }

} 

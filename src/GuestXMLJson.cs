/*
 * Builds and sends push notifications for event guests. JsonForSendNotification gets the event
 * name from EventMgntDBHelper and the user's role from Guest, then serializes them with the
 * module, message and occasion id. SendNotification wraps a title and details in a JSON body and
 * posts it over one HttpClient shared by all instances. Both clear the error state first; on any
 * exception they set ErrorFlag and ErrorLog and return false or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using Event;
using Jayrock.Json;
using Jayrock.Json.Conversion;

namespace Guest
{
    public class GuestXMLJson
    {
        private bool cErrorFlag;
        private string cErrorLog;
        /// <summary>
        /// Static, so every instance reuses one client and its connections rather than creating one
        /// per message.
        /// </summary>
        private static readonly HttpClient ocHttp = new HttpClient();
        private Guest ocGuest = new Guest();
        private EventMgntDBHelper ocEM = new EventMgntDBHelper();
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

        /// <summary>
        /// Posts one message for the device token to the push service at EVENT_PUSH_URL, with the
        /// server key read from the file at vKeyPath. True when the service took it.
        /// </summary>
        public bool SendNotification(string vToken, string vTitle, string vDetails, string vKeyPath)
        {
            try
            {
                ClearErrors();
                // The key file is read on every call; Trim drops a trailing newline that would
                // otherwise end up in the header value.
                string lKey = File.ReadAllText(vKeyPath).Trim();
                Dictionary<string, object> lData = new Dictionary<string, object>();
                lData.Add("title", vTitle);
                lData.Add("details", vDetails);
                Dictionary<string, object> lMessage = new Dictionary<string, object>();
                lMessage.Add("to", vToken);
                lMessage.Add("data", lData);
                HttpRequestMessage lRequest = new HttpRequestMessage(HttpMethod.Post, Environment.GetEnvironmentVariable("EVENT_PUSH_URL"));
                // TryAddWithoutValidation sends "key=..." as it stands, without the format check
                // that Headers.Add would apply to an Authorization value.
                lRequest.Headers.TryAddWithoutValidation("Authorization", "key=" + lKey);
                lRequest.Content = new StringContent(JsonConvert.ExportToString(lMessage), Encoding.UTF8, "application/json");
                // Send blocks until the reply arrives, and the body is then read synchronously
                // through .Result.
                HttpResponseMessage lResponse = ocHttp.Send(lRequest);
                string lReply = lResponse.Content.ReadAsStringAsync().Result;
                if (!lResponse.IsSuccessStatusCode)
                {
                    // For example, a 401 reply with an empty body leaves ErrorLog as
                    // "SendNotification :401 ".
                    throw new Exception((int)lResponse.StatusCode + " " + lReply);
                }
                // The service answers with the count of messages it could not deliver.
                if (Convert.ToInt32(JsonConvert.Import<JsonObject>(lReply)["failure"]) != 0)
                {
                    throw new Exception(lReply);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "SendNotification :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The details of a notification: the event, its name, the user's role in it, the module,
        /// the "Message" of vJson and the occasion. Null on failure.
        /// </summary>
        public string JsonForSendNotification(int vEventId, string vJson, int vUserId, string vModule, int vOccId)
        {
            try
            {
                ClearErrors();
                string lEventName = ocEM.GetEventName(vEventId);
                if (ocEM.ErrorFlag)
                {
                    // Helper errors are rethrown so their messages nest, e.g.
                    // "JsonForSendNotification :DB_GetUserEventRole :" followed by the database
                    // message.
                    throw new Exception(ocEM.ErrorLog);
                }
                // A user with no role gets RoleId 0 without an error, since GetUserEventRole sets
                // its flag only in its catch.
                int lRoleId = ocGuest.GetUserEventRole(vUserId, vEventId);
                if (ocGuest.ErrorFlag)
                {
                    throw new Exception(ocGuest.ErrorLog);
                }
                Dictionary<string, object> dictNotify = new Dictionary<string, object>();
                dictNotify.Add("EventId", vEventId);
                dictNotify.Add("EventName", lEventName);
                dictNotify.Add("RoleId", lRoleId);
                dictNotify.Add("Module", vModule);
                // Only the Message member of vJson is used, and Convert.ToString turns a null into
                // an empty string. Text that does not parse ends in the catch, so the method
                // returns null.
                dictNotify.Add("Message", Convert.ToString(JsonConvert.Import<JsonObject>(vJson)["Message"]));
                dictNotify.Add("OccId", vOccId);
                return JsonConvert.ExportToString(dictNotify);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "JsonForSendNotification :" + ex.Message;
                return null;
            }
        }
    }
}

/*
 * Fetches event data tables through a single EventMgntDBHelper created in the constructor, and
 * turns any helper failure into a null return while recording the failure on this object. Each
 * lookup clears the error state first, so ErrorFlag and ErrorLog describe only the most recent
 * call.
 */
using System;
using System.Data;

namespace Event
{
    /// <summary>
    /// Wraps EventMgntDBHelper lookups; failures never throw to the caller but return null and set
    /// ErrorFlag and ErrorLog, prefixed with the method name.
    /// </summary>
    public class EventWeb
    {
        private bool cErrorFlag;
        private string cErrorLog;
        private EventMgntDBHelper ocEMDB;
        /// <summary>
        /// Resets both error fields; every lookup calls this first, so an earlier failure never
        /// carries over into a later successful result.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = String.Empty;
        }//end clear errors

        public bool ErrorFlag
        {
            get { return cErrorFlag; }
            set { cErrorFlag = value; }
        }//end property errorflag

        public string ErrorLog
        {
            get { return cErrorLog; }
            set { cErrorLog = value; }
        }//end property errorlog

        public EventWeb()
        {
            ocEMDB = new EventMgntDBHelper();
        }

        public DataTable GetEventBrideGroom(int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable odt = ocEMDB.GetBrideGroomDataByEventId(vEventId);
                if (odt == null)
                {
                    // A null table counts as failure and is rethrown with the helper's own log
                    // text, so the catch below records it, for example as "GetEventBrideGroom :"
                    // followed by that text.
                    throw new Exception(ocEMDB.ErrorLog);
                }
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventBrideGroom :" + ex.Message;
                return null;
            }
        }

        public DataTable GetEventTypeName(int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable odt = ocEMDB.GetEventTypename(vEventId);
                if (odt == null)
                {
                    throw new Exception(ocEMDB.ErrorLog);
                }

                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventTypeName :" + ex.Message;
                return null;
            }

        }

        public DataTable GetEventCurrentStatus(int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable odt = ocEMDB.GetEventDate(vEventId);
                if (odt == null)
                {
                    // Unlike the other lookups, a null table is an error here only when the helper
                    // also set its ErrorFlag; otherwise null is returned with ErrorFlag still
                    // false, so callers must handle a null result that carries no error.
                    if (ocEMDB.ErrorFlag)
                    {
                        throw new Exception(ocEMDB.ErrorLog);

                    }
                }
                return odt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventCurrentStatus :" + ex.Message;
                return null;
            }
        }
    }
}

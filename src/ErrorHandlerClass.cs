using System;
using System.IO;

namespace ErrorHandler
{
    /// <summary>
    /// Keeps an error log per application: each message is appended, dated, to
    /// &lt;appName&gt;.log in the folder EVENT_LOG_DIR (the current folder when it is unset).
    /// </summary>
    public class ErrorHandlerClass
    {
        public void GetErrorMessage(string vMessage, string vAppName)
        {
            string lDir = Environment.GetEnvironmentVariable("EVENT_LOG_DIR");
            if (string.IsNullOrEmpty(lDir))
            {
                lDir = Directory.GetCurrentDirectory();
            }
            File.AppendAllText(Path.Combine(lDir, vAppName + ".log"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + vMessage + Environment.NewLine);
        }
    }
}

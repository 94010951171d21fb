using System;

namespace Common
{
    public class clsComman
    {
        /// <summary>
        /// The base URL of the images, from the setting EVENT_URL (it ends with "/").
        /// </summary>
        public string GetURL()
        {
            return Environment.GetEnvironmentVariable("EVENT_URL");
        }
    }
}

using System;
using System.IO;
using System.Web.Hosting;

namespace FT.GenericBL
{
    public static class ErrorLog
    {
        /// <summary>
        /// Appends one entry to the error log file: the time, page, method and message, and the
        /// stack trace when the status is "ON". It never throws.
        /// </summary>
        public static void WriteLog(string strPage, string strMethod, string strStackTraceStatus, Exception ex)
        {
            try
            {
                string strEntry = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " | " + strPage + " | " + strMethod + " | " + ex.Message;
                if (strStackTraceStatus == "ON")
                    strEntry += Environment.NewLine + ex.StackTrace;
                File.AppendAllText(HostingEnvironment.MapPath(GenericConfigManager.ERRORLOG_PATH), strEntry + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}

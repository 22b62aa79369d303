using System.Configuration;

namespace FT.GenericBL
{
    public static class GenericConfigManager
    {
        /// <summary>
        /// "ON" writes the stack trace with each error log entry.
        /// </summary>
        public static string EXCEPTION_STACKTRACE_STATUS
        {
            get { return ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"]; }
        }

        /// <summary>
        /// The error log file, as a virtual path.
        /// </summary>
        public static string ERRORLOG_PATH
        {
            get { return ConfigurationManager.AppSettings["ERRORLOG_PATH"]; }
        }
    }
}

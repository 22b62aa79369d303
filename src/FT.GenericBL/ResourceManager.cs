using System;
using System.Web;

namespace FT.GenericBL
{
    public static class ResourceManager
    {
        /// <summary>
        /// The display text of a column name for the current UI culture, from
        /// App_GlobalResources/ColumnNames.resx; the name itself where the resource has no entry.
        /// </summary>
        public static string GetCultureSpecificNames(string strName)
        {
            string strText = strName;
            try
            {
                strText = Convert.ToString(HttpContext.GetGlobalResourceObject("ColumnNames", strName));
                if (strText == "") strText = strName;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ResourceManager", "GetCultureSpecificNames", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strText;
        }
    }
}

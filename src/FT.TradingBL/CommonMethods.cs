using System;
using System.Data;
using FT.Constant;
using FT.GenericBL;

namespace FT.TradingBL
{
    public static class CommonMethods
    {
        #region Declarations
        // The exchanges: name, mapped segment id (the id of the order data and the filters) and
        // normal segment id, at the same index.
        private static readonly string[] arrExchangeNames = { "NSE", "BSE", "MSE", "CSE", "NSECDS", "MCX", "NCDEX", "ICEX" };
        private static readonly int[] arrMappedSegmentIds = { 1, 8, 512, 8192, 1024, 2048, 2049, 536870912 };
        private static readonly int[] arrNormalSegmentIds = { 1, 2, 3, 4, 5, 6, 7, 8 };
        // Order times are counted in seconds from this moment.
        private static readonly DateTime dtBase = new DateTime(1980, 1, 1);
        #endregion

        #region Exchanges
        /// <summary>
        /// The exchanges named in the comma-separated list, in the table's order, with the columns
        /// Exchange and SegmentId (the mapped id, as text).
        /// </summary>
        public static DataTable GetExchangeswithMappedSegmentId(string strExchangesAllowed)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Exchange", typeof(string));
            dt.Columns.Add("SegmentId", typeof(string));
            try
            {
                string[] arrAllowed = strExchangesAllowed.Split(',');
                for (int i = 0; i < arrExchangeNames.Length; i++)
                {
                    if (Array.IndexOf(arrAllowed, arrExchangeNames[i]) >= 0)
                        dt.Rows.Add(arrExchangeNames[i], arrMappedSegmentIds[i].ToString());
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("CommonMethods", "GetExchangeswithMappedSegmentId", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dt;
        }

        /// <summary>
        /// The normal segment id of a mapped one; 0 for an unknown id.
        /// </summary>
        public static int ConvertFromMappedSegmentIdToNormal(int intMappedSegmentId)
        {
            int intIndex = Array.IndexOf(arrMappedSegmentIds, intMappedSegmentId);
            return intIndex >= 0 ? arrNormalSegmentIds[intIndex] : 0;
        }
        #endregion

        #region Product types
        /// <summary>
        /// The product types for the report filter, with the columns Text and Value: ALL first.
        /// </summary>
        public static DataTable GetSORProductType(string strManagerVersion)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Text", typeof(string));
            dt.Columns.Add("Value", typeof(string));
            dt.Rows.Add("ALL", "ALL");
            dt.Rows.Add(Constants.C_S_PRODUCTTYPE_MARGIN_TEXT, "1");
            dt.Rows.Add(Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT, "2");
            dt.Rows.Add(Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT, "9");
            dt.Rows.Add(Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT, "10");
            dt.Rows.Add(Constants.C_S_PRODUCTTYPE_MTF_TEXT, "8");
            dt.Rows.Add(Constants.C_S_PRODUCTTYPE_PTST_TEXT, "64");
            dt.Rows.Add(Constants.C_S_PRODUCTTYPE_MP_TEXT, "4");
            return dt;
        }
        #endregion

        #region Dates
        /// <summary>
        /// The seconds from 1 January 1980 00:00 to the given time, with a fraction when the time
        /// has one.
        /// </summary>
        public static string ConvertToSecondswithTime(DateTime dtTime)
        {
            return (dtTime - dtBase).TotalSeconds.ToString();
        }

        /// <summary>
        /// The moment that many seconds after 1 January 1980 00:00, in the given format.
        /// </summary>
        public static string ConvertToSORDate(double dblSeconds, string strFormat)
        {
            string strDate = string.Empty;
            try
            {
                strDate = dtBase.AddSeconds(dblSeconds).ToString(strFormat);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("CommonMethods", "ConvertToSORDate", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strDate;
        }

        public static string FormatDate(double dblSeconds, string strFormat)
        {
            return ConvertToSORDate(dblSeconds, strFormat);
        }
        #endregion

        #region Scrip
        /// <summary>
        /// The scrip as a trader reads it: "RELIANCE EQ" for cash (expiry "0"), "NIFTY 28DEC2026"
        /// for a future and "NIFTY 28DEC2026 CE 18000.00" for an option, whose strike is brought
        /// back from the multiplier the order book applies to the segment.
        /// </summary>
        public static string FormatScripDesc(Scrip objScrip)
        {
            string strScripDesc = string.Empty;
            try
            {
                if (objScrip.ExpiryDate == "0")
                {
                    strScripDesc = objScrip.Symbol + " " + objScrip.Series;
                }
                else
                {
                    strScripDesc = objScrip.Symbol + " " + objScrip.ExpiryDate;
                    if (objScrip.InstrumentName.StartsWith("OPT"))
                    {
                        int intMappedSegmentId = arrMappedSegmentIds[Array.IndexOf(arrNormalSegmentIds, objScrip.MarketSegmentId)];
                        double dblMultiplier = 100;
                        if (intMappedSegmentId == 1024 && objScrip.InstrumentName == "OPTCUR")
                            dblMultiplier = 10000;
                        else if (intMappedSegmentId == 2048 || intMappedSegmentId == 2049)
                            dblMultiplier = 10000000;
                        strScripDesc += " " + objScrip.OptionType + " " + (Convert.ToDouble(objScrip.StrikePrice) / dblMultiplier).ToString("F2");
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("CommonMethods", "FormatScripDesc", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strScripDesc;
        }
        #endregion
    }
}

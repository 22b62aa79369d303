using System;
using System.Configuration;

namespace FT.TradingBL
{
    public static class ConfigManager
    {
        /// <summary>
        /// How many days back the order book history starts by default.
        /// </summary>
        public static int ORDERBOOKHISTORY_DAYS
        {
            get { return Convert.ToInt32(ConfigurationManager.AppSettings["ORDERBOOKHISTORY_DAYS"]); }
        }

        /// <summary>
        /// "ON" when Smart Order Routing is offered, "OFF" when it is not.
        /// </summary>
        public static string CONST_SOR_ALLOWED
        {
            get { return ConfigurationManager.AppSettings["CONST_SOR_ALLOWED"]; }
        }
    }
}

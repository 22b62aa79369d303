namespace FT.GenericBL
{
    public class User
    {
        public int UserId { get; set; }
        public int GroupId { get; set; }
        public string UserCode { get; set; }
        /// <summary>
        /// The names of the exchanges the user may trade, separated by commas.
        /// </summary>
        public string ExchangesAllowed { get; set; }
        public string ManagerVersion { get; set; }
        /// <summary>
        /// The user's saved product type value for the reports.
        /// </summary>
        public string UserReportProduct { get; set; }
        public UserInfo UserInfo { get; set; }
    }

    public class UserInfo
    {
        /// <summary>
        /// The order-management database's connection string.
        /// </summary>
        public string OMConString { get; set; }
    }
}

using System.Web;
using FT.GenericBL;

namespace FT
{
    public static class SessionManager
    {
        /// <summary>
        /// The signed-in user kept in the ASP.NET session; null when nobody has signed in.
        /// </summary>
        public static User GetLoggedinUser
        {
            get { return HttpContext.Current.Session["LoggedinUser"] as User; }
            set { HttpContext.Current.Session["LoggedinUser"] = value; }
        }
    }
}

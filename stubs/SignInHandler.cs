// Stand-in for the application's sign-in service, which is not rebuilt here: SignIn.axd?UserCode=…
// signs that user in from the Users table (stubs/Users.sql) without a password and opens the page.
using System;
using System.Configuration;
using System.Web;
using System.Web.SessionState;
using FT.GenericBL;
using Mono.Data.Sqlite;

public class SignInHandler : IHttpHandler, IRequiresSessionState
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        string strOMConString = ConfigurationManager.ConnectionStrings["OM"].ConnectionString;
        User objUser = null;
        using (SqliteConnection objConnection = new SqliteConnection(strOMConString))
        using (SqliteCommand objCommand = new SqliteCommand("SELECT UserId, GroupId, UserCode, ExchangesAllowed, ManagerVersion, UserReportProduct FROM Users WHERE UserCode = @UserCode", objConnection))
        {
            objCommand.Parameters.AddWithValue("@UserCode", context.Request.QueryString["UserCode"]);
            objConnection.Open();
            using (SqliteDataReader objReader = objCommand.ExecuteReader())
            {
                if (objReader.Read())
                {
                    objUser = new User();
                    objUser.UserId = Convert.ToInt32(objReader["UserId"]);
                    objUser.GroupId = Convert.ToInt32(objReader["GroupId"]);
                    objUser.UserCode = objReader["UserCode"].ToString();
                    objUser.ExchangesAllowed = objReader["ExchangesAllowed"].ToString();
                    objUser.ManagerVersion = objReader["ManagerVersion"].ToString();
                    objUser.UserReportProduct = objReader["UserReportProduct"].ToString();
                    objUser.UserInfo = new UserInfo();
                    objUser.UserInfo.OMConString = strOMConString;
                }
            }
        }
        FT.SessionManager.GetLoggedinUser = objUser;
        if (objUser == null)
        {
            context.Response.StatusCode = 403;
            context.Response.ContentType = "text/plain";
            context.Response.Write("Unknown user code.");
        }
        else
        {
            context.Response.Redirect("OrderBookHistory.aspx");
        }
    }
}

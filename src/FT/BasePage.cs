namespace FT
{
    /// <summary>
    /// The base of the site's pages.
    /// </summary>
    public class BasePage : System.Web.UI.Page
    {
    }
}

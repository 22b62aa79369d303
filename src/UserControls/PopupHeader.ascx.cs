/// <summary>
/// The popup's header bar: it shows the page's title.
/// </summary>
public partial class UserControls_PopupHeader : System.Web.UI.UserControl
{
}

/*
 * Empty subclasses of ASP.NET Label, CheckBox and Button that add no behaviour.
 */
using System.Web.UI.WebControls;

namespace FTWebControl
{
    public class FTWebLabel : Label
    {
    }

    public class FTWebCheckBox : CheckBox
    {
    }

    public class FTWebButton : Button
    {
    }
}

using System;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// The report grid: a GridView whose columns come from the bound table, with export and email
/// buttons. The hosting page formats the rows and answers the events.
/// </summary>
public partial class FTReportGridUC : UserControl
{
    #region Declarations
    protected ImageButton btnExport;
    protected ImageButton btnEmail;
    protected GridView gvReport;

    public event EventHandler<GridViewRowEventArgs> gvRowEvent;
    public event EventHandler<GridViewPageEventArgs> gvPageEvent;
    public event EventHandler<ImageClickEventArgs> gvExportEvent;
    public event EventHandler<EventArgs> gvEmailEvent;

    /// <summary>
    /// Set while the grid is bound for the Excel export.
    /// </summary>
    public bool ExcelClick { get; set; }

    public GridView ReportGrid
    {
        get { return gvReport; }
    }

    public bool GridPaging
    {
        get { return gvReport.AllowPaging; }
        set { gvReport.AllowPaging = value; }
    }

    public Unit BorderWidth
    {
        get { return gvReport.BorderWidth; }
        set { gvReport.BorderWidth = value; }
    }
    #endregion

    #region Events
    protected void gvReport_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (gvRowEvent != null) gvRowEvent(sender, e);
    }

    protected void gvReport_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        if (gvPageEvent != null) gvPageEvent(sender, e);
    }

    protected void btnExport_Click(object sender, ImageClickEventArgs e)
    {
        if (gvExportEvent != null) gvExportEvent(sender, e);
    }

    protected void btnEmail_Click(object sender, ImageClickEventArgs e)
    {
        if (gvEmailEvent != null) gvEmailEvent(sender, e);
    }
    #endregion

    #region Methods
    /// <summary>
    /// Binds the table to the grid; a null or empty table gives an empty grid.
    /// </summary>
    public void BindReportGrid(DataTable dt)
    {
        gvReport.DataSource = dt;
        gvReport.DataBind();
    }

    public void ReportGridPageChange(DataTable dt, int intNewPageIndex)
    {
        gvReport.PageIndex = intNewPageIndex;
        BindReportGrid(dt);
    }

    /// <summary>
    /// Sends the rendered grid as the Excel download strName.xls and ends the response.
    /// </summary>
    public void ExportReportGrid(StringWriter stringWrite, DataTable dt, string strName)
    {
        Response.Clear();
        Response.ContentType = "application/vnd.ms-excel";
        Response.AddHeader("Content-Disposition", "attachment; filename=" + strName + ".xls");
        Response.Write(stringWrite.ToString());
        Response.End();
    }
    #endregion
}

/*
 * Shows a logged-in user's order history for a date range in a paged report grid, with filters for
 * exchange, product type, symbol and smart-order routing. Page_Load fills the filters and binds
 * the first result. The submit button, paging and export handlers each rebuild the table through
 * BindOrderBookHistory, which turns the date text into second counts for the Reports query. While
 * the grid renders, the row handler reads each header cell's text to learn the column indexes,
 * then rewrites the coded values in every data row into readable text with the mapping helpers,
 * and hides the raw helper columns. Those indexes live in instance fields, so the header row must
 * be handled before any data or footer row.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.IO;
using FTWebControl;
using FT.TradingBL;
using FT.GenericBL;
using FT.Constant;

public partial class OrderBookHistory : FT.BasePage
{
    #region Declarations
    /// <summary>
    /// Holds the configured history window plus one, as text. For example, a setting of 30 gives
    /// "31". Page_Load rewrites it on every request.
    /// </summary>
    protected HiddenField hdnOrderBookHistoryDays;
    protected UserControls_PopupHeader PopupHeader1;
    protected FTWebLabel FTWebLabel6;
    protected DropDownList cmbExchange;
    protected FTWebLabel FTWebLabel1;
    protected HtmlInputText txtFromDate;
    protected FTWebLabel FTWebLabel2;
    protected HtmlInputText txtToDate;
    protected FTWebLabel FTWebLabel3;
    protected DropDownList cmbProductType;
    protected FTWebLabel FTWebLabel4;
    protected TextBox txtSymbol;
    protected FTWebCheckBox chkSOR;
    protected HtmlTableCell dvSOR;
    protected FTWebButton btnSubmit;
    protected FTReportGridUC FTReportGridUC1;
    protected HtmlForm frmOrderHistory;

    /// <summary>
    /// Each index field starts at -1 and is set only when the header row shows the matching column
    /// title. Data and footer rows index Cells with these values. If a title never appears, its
    /// field stays -1, Cells[-1] throws, and the catch in the row handler logs the exception for
    /// that row.
    /// </summary>
    private int iSORIDdx = -1;
    private int iAccountCodedx = -1;
    private int iClientOrdNodx = -1;
    private int iScripDescdx = -1;
    private int iExchdx = -1;
    private int iSymboldx = -1;
    private int iSeriesdx = -1;
    private int iExpDatedx = -1;
    private int iStkPrdx = -1;
    private int iOptTypedx = -1;
    private int iInstNamedx = -1;
    private int iTokendx = -1;
    private int iOrdTypedx = -1;
    private int iBuySelldx = -1;
    private int iPendQtydx = -1;
    private int iPricedx = -1;
    private int iSpreaddx = -1;
    private int iTotalQtydx = -1;
    private int iMiscdx = -1;
    private int iExOrdNodx = -1;
    private int iStatusdx = -1;
    private int iDiscQtydx = -1;
    private int iValiditydx = -1;
    private int iGoodTillDaysdx = -1;
    private int iTriggerPrdx = -1;
    private int iTransactionTimedx = -1;
    private int iReasondx = -1;
    private int iProductTypedx = -1;
    private int iAMOIDdx = -1;
    private int iInitiatedFromdx = -1;
    private int iModifiedFromdx = -1;
    private int iOrderFromdx = -1;
    private int iMarketdx = -1;
    private int iSettlordx = -1;
    private int iIOCdx = -1;
    private int iGTCdx = -1;
    private int iDaydx = -1;
    private int iRemarksdx = -1;
    private int iOrderTimedx = -1;
    private int iFOKIdx = -1;
    /// <summary>
    /// Set to today's date in dd/MM/yyyy on the first load only. The row handler declares a local
    /// of the same name, which hides this field, so row processing never changes it.
    /// </summary>
    protected string strDate = "";
   
    /// <summary>
    /// Loaded from the session at the top of every Page_Load. BindOrderBookHistory reads its
    /// connection string and ids, and postback event handlers run after Page_Load in the page
    /// lifecycle, so it is set by the time they query.
    /// </summary>
    private User objUser;
    /// <summary>
    /// It is protected, so the page markup can read it. After Page_Load it holds the negated window
    /// minus one: with 30 configured days it ends as -29.
    /// </summary>
    protected double dblNoofDiffDays = 0;
    #endregion

    #region Events
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Runs on every request, postbacks included, so the hidden field always reflects the
            // current configuration.
            hdnOrderBookHistoryDays.Value = (Convert.ToInt16(ConfigManager.ORDERBOOKHISTORY_DAYS) + 1).ToString();
            // The grid's events are wired again on each request because delegate subscriptions are
            // not kept across postbacks. Without this, paging, row formatting and export would not
            // reach this page.
            this.FTReportGridUC1.gvPageEvent += new EventHandler<GridViewPageEventArgs>(FTReportGridUC1_gvPageEvent);
            this.FTReportGridUC1.gvRowEvent += new EventHandler<GridViewRowEventArgs>(FTReportGridUC1_gvRowEvent);
            this.FTReportGridUC1.gvExportEvent += new EventHandler<ImageClickEventArgs>(FTReportGridUC1_gvExportEvent);
            this.FTReportGridUC1.gvEmailEvent += new EventHandler<EventArgs>(FTReportGridUC1_gvEmailEvent);
            objUser = FT.SessionManager.GetLoggedinUser;
            if (!Page.IsPostBack)
            {
                // Negates the window so AddDays moves backwards. With 30 days the From box gets
                // today minus 30 days, while the To box gets today, both in day/month/year form.
                dblNoofDiffDays = ConfigManager.ORDERBOOKHISTORY_DAYS;
                dblNoofDiffDays = 0 - dblNoofDiffDays;

                txtToDate.Value = System.DateTime.Now.ToString("dd/MM/yyyy");
                strDate = txtToDate.Value;
                txtFromDate.Value = System.DateTime.Now.AddDays(dblNoofDiffDays).ToString("dd/MM/yyyy");

                // The first two columns of the new row are set to "ALL", and the row is inserted
                // at index 0 so it appears as the first option. BindOrderBookHistory then passes
                // the selected value straight to the query.
                DataTable dt = CommonMethods.GetExchangeswithMappedSegmentId(objUser.ExchangesAllowed);
                DataRow dr = dt.NewRow();
                dr[0] = "ALL";
                dr[1] = "ALL";
                dt.Rows.InsertAt(dr, 0);
                cmbExchange.DataSource = dt;
                cmbExchange.DataTextField = "Exchange";
                cmbExchange.DataValueField = "SegmentId";
                cmbExchange.DataBind();

                cmbProductType.DataSource = CommonMethods.GetSORProductType(objUser.ManagerVersion);
                cmbProductType.DataTextField = "Text";
                cmbProductType.DataValueField = "Value";
                cmbProductType.DataBind();

                // Selects the product entry whose value matches the user's saved report product.
                // It must come after DataBind so that the items exist.
                cmbProductType.Text = objUser.UserReportProduct;

                // The first visit shows data at once, using the default date range and filters set
                // above.
                FTReportGridUC1.BindReportGrid(BindOrderBookHistory());
            }

            // Unlike the first-load value above, this one uses days minus one and runs on every
            // request, so this is the value left in the field when the page renders.
            dblNoofDiffDays = ConfigManager.ORDERBOOKHISTORY_DAYS - 1;
            dblNoofDiffDays = 0 - dblNoofDiffDays;

            // The SOR filter cell is shown only when the setting is exactly "ON". Any other value
            // hides it. The row handler hides the SOR columns only when the value is exactly
            // "OFF".
            if (ConfigManager.CONST_SOR_ALLOWED == "ON")
            {
                dvSOR.Attributes.Add("style", "display");
            }
            else
            {
                dvSOR.Attributes.Add("style", "display:none");
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("OrderBookHistory.aspx", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    private void FTReportGridUC1_gvPageEvent(object sender, GridViewPageEventArgs e)
    {
        try
        {
            // Re-runs the full query with the current filter values and hands it to the grid
            // together with the requested page index.
            FTReportGridUC1.ReportGridPageChange(BindOrderBookHistory(), e.NewPageIndex);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("OrderBookHistory.aspx", "FTReportGridUC1_gvPageEvent", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Called once per grid row. Header rows record the column indexes and localize the titles.
    /// Data rows read raw cells and write display text back into them. Every row kind then hides
    /// the same helper columns so the cell counts line up.
    /// </summary>
    private void FTReportGridUC1_gvRowEvent(object sender, GridViewRowEventArgs e)
    {
        try
        {
            double dblPrice = 0, dblStrikePrice = 0, dblTPrice = 0, dblTPriceDiv = 0;
            string strClientOrderDate = string.Empty, strClientOrderNo = string.Empty;
            string strDate = string.Empty, strSeries = string.Empty;
            string strOptType = string.Empty, strInstrumentName = string.Empty;
            string strSymbol = string.Empty, strRemarks = string.Empty;
            string strToken = "";
            int intExch = 0;
            if (e.Row.RowType == DataControlRowType.Header)
            {
                for (int i = 0; i < e.Row.Cells.Count; i++)
                {
                    // The match uses the raw title from the data source. Localization happens
                    // afterwards, inside the same loop iteration, so reordering these steps would
                    // break every lookup.
                    if (e.Row.Cells[i].Text == "Smart OrderID")
                        iSORIDdx = i;
                    else if (e.Row.Cells[i].Text == "AccountCode")
                        iAccountCodedx = i;
                    else if (e.Row.Cells[i].Text == "Client Order No")
                        iClientOrdNodx = i;
                    else if (e.Row.Cells[i].Text == "Scrip Description")
                        iScripDescdx = i;
                    else if (e.Row.Cells[i].Text == "Exchange Code")
                        iExchdx = i;
                    else if (e.Row.Cells[i].Text == "Symbol")
                        iSymboldx = i;
                    else if (e.Row.Cells[i].Text == "Series")
                        iSeriesdx = i;
                    else if (e.Row.Cells[i].Text == "Exp.Date")
                        iExpDatedx = i;
                    else if (e.Row.Cells[i].Text == "Str.Price")
                        iStkPrdx = i;
                    else if (e.Row.Cells[i].Text == "Opt.Type")
                        iOptTypedx = i;
                    else if (e.Row.Cells[i].Text == "Instru.Name")
                        iInstNamedx = i;
                    else if (e.Row.Cells[i].Text == "Token")
                        iTokendx = i;
                    else if (e.Row.Cells[i].Text == "Order Type")
                        iOrdTypedx = i;
                    else if (e.Row.Cells[i].Text == "B/S")
                        iBuySelldx = i;
                    else if (e.Row.Cells[i].Text == "Pending Qty.")
                        iPendQtydx = i;
                    else if (e.Row.Cells[i].Text == "Price")
                        iPricedx = i;
                    else if (e.Row.Cells[i].Text == "Spread")
                        iSpreaddx = i;
                    else if (e.Row.Cells[i].Text == "Total Qty.")
                        iTotalQtydx = i;
                    else if (e.Row.Cells[i].Text == "Misc")
                        iMiscdx = i;
                    else if (e.Row.Cells[i].Text == "Ex.Ord.No.")
                        iExOrdNodx = i;
                    else if (e.Row.Cells[i].Text == "Status")
                        iStatusdx = i;
                    else if (e.Row.Cells[i].Text == "Disc Qty")
                        iDiscQtydx = i;
                    else if (e.Row.Cells[i].Text == "Validity")
                        iValiditydx = i;
                    else if (e.Row.Cells[i].Text == "Good Till Days/Date")
                        iGoodTillDaysdx = i;
                    else if (e.Row.Cells[i].Text == "Trigger Price")
                        iTriggerPrdx = i;
                    else if (e.Row.Cells[i].Text == "Transaction Time")
                        iTransactionTimedx = i;
                    else if (e.Row.Cells[i].Text == "Reason")
                        iReasondx = i;
                    else if (e.Row.Cells[i].Text == "Product Type")
                        iProductTypedx = i;
                    else if (e.Row.Cells[i].Text == "AMO ID")
                        iAMOIDdx = i;
                    else if (e.Row.Cells[i].Text == "Initiated From")
                        iInitiatedFromdx = i;
                    else if (e.Row.Cells[i].Text == "Modified From")
                        iModifiedFromdx = i;
                    else if (e.Row.Cells[i].Text == "Order From")
                        iOrderFromdx = i;
                    else if (e.Row.Cells[i].Text == "nMarket")
                        iMarketdx = i;
                    else if (e.Row.Cells[i].Text == "Settlor")
                        iSettlordx = i;
                    else if (e.Row.Cells[i].Text == "IOC")
                        iIOCdx = i;
                    else if (e.Row.Cells[i].Text == "GTC")
                        iGTCdx = i;
                    else if (e.Row.Cells[i].Text == "Day")
                        iDaydx = i;
                    else if (e.Row.Cells[i].Text == "sRemarks")
                        iRemarksdx = i;
                    else if (e.Row.Cells[i].Text == "OrderTime")
                        iOrderTimedx = i;
                    else if (e.Row.Cells[i].Text == "FillOrKill")
                        iFOKIdx = i;

                    // Swaps the raw title for its culture-specific name once the index has been
                    // captured.
                    e.Row.Cells[i].Text = ResourceManager.GetCultureSpecificNames(e.Row.Cells[i].Text);
                }

                // On screen, helper cells get display:none, so they stay in the HTML but are not
                // shown. During export, Visible=false removes them from the rendered markup, so
                // they do not appear in the exported grid.
                if (!FTReportGridUC1.ExcelClick)
                {
                    e.Row.Cells[iAccountCodedx].Style.Add("display", "none");
                    e.Row.Cells[iExchdx].Style.Add("display", "none");
                    e.Row.Cells[iSymboldx].Style.Add("display", "none");
                    e.Row.Cells[iSeriesdx].Style.Add("display", "none");
                    e.Row.Cells[iExpDatedx].Style.Add("display", "none");
                    e.Row.Cells[iStkPrdx].Style.Add("display", "none");
                    e.Row.Cells[iOptTypedx].Style.Add("display", "none");
                    e.Row.Cells[iInstNamedx].Style.Add("display", "none");
                    e.Row.Cells[iTokendx].Style.Add("display", "none");
                    e.Row.Cells[iMarketdx].Style.Add("display", "none");
                    e.Row.Cells[iSettlordx].Style.Add("display", "none");
                    e.Row.Cells[iIOCdx].Style.Add("display", "none");
                    e.Row.Cells[iGTCdx].Style.Add("display", "none");
                    e.Row.Cells[iDaydx].Style.Add("display", "none");
                    e.Row.Cells[iRemarksdx].Style.Add("display", "none");
                    e.Row.Cells[iAMOIDdx].Style.Add("display", "none");
                    e.Row.Cells[iOrderTimedx].Style.Add("display", "none");
                    e.Row.Cells[iFOKIdx].Style.Add("display", "none");

                    // The Smart OrderID and Order From columns are hidden only when SOR is
                    // configured as "OFF".
                    if (ConfigManager.CONST_SOR_ALLOWED == "OFF")
                    {
                        e.Row.Cells[iSORIDdx].Style.Add("display", "none");
                        e.Row.Cells[iOrderFromdx].Style.Add("display", "none");
                    }
                }
                else
                {
                    e.Row.Cells[iAccountCodedx].Visible = false;
                    e.Row.Cells[iExchdx].Visible = false;
                    e.Row.Cells[iSymboldx].Visible = false;
                    e.Row.Cells[iSeriesdx].Visible = false;
                    e.Row.Cells[iExpDatedx].Visible = false;
                    e.Row.Cells[iStkPrdx].Visible = false;
                    e.Row.Cells[iOptTypedx].Visible = false;
                    e.Row.Cells[iInstNamedx].Visible = false;
                    e.Row.Cells[iTokendx].Visible = false;

                    e.Row.Cells[iMarketdx].Visible = false;
                    e.Row.Cells[iSettlordx].Visible = false;
                    e.Row.Cells[iIOCdx].Visible = false;
                    e.Row.Cells[iGTCdx].Visible = false;
                    e.Row.Cells[iDaydx].Visible = false;
                    e.Row.Cells[iRemarksdx].Visible = false;
                    e.Row.Cells[iAMOIDdx].Visible = false;
                    e.Row.Cells[iOrderTimedx].Visible = false;
                    e.Row.Cells[iFOKIdx].Visible = false;

                    if (ConfigManager.CONST_SOR_ALLOWED == "OFF")
                    {
                        e.Row.Cells[iSORIDdx].Visible = false;
                        e.Row.Cells[iOrderFromdx].Visible = false;
                    }
                }
            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The exchange code is parsed before the cell is rewritten to NSE or BSE further
                // down. All later decisions use this integer rather than the cell text, and a
                // non-numeric cell throws and leaves the row unformatted.
                intExch = Convert.ToInt32(e.Row.Cells[iExchdx].Text.Trim());
                strSymbol = e.Row.Cells[iSymboldx].Text.Trim();
                strSeries = e.Row.Cells[iSeriesdx].Text.Trim();
                // The expiry text is upper-cased and has every space removed. A blank cell renders
                // as "&nbsp;", "&NBSP;" once upper-cased, so both that and the empty string are
                // turned into "0" before being stored on the scrip.
                strDate = e.Row.Cells[iExpDatedx].Text.Trim().ToUpper().Replace(" ", "");
                if (strDate == "&NBSP;" || strDate == "") strDate = "0";

                // The strike price is scaled up by the same divisor that is used below for price
                // and trigger price.
                if (intExch == 1024 && e.Row.Cells[iInstNamedx].Text.Trim() == "OPTCUR")
                    dblStrikePrice = Convert.ToDouble(e.Row.Cells[iStkPrdx].Text) * 10000;
                else if (intExch == 2048 || intExch == 2049)
                    dblStrikePrice = Convert.ToDouble(e.Row.Cells[iStkPrdx].Text) * 10000000;
                else
                    dblStrikePrice = Convert.ToDouble(e.Row.Cells[iStkPrdx].Text) * 100;

                // The divisor uses the same three-way choice as the strike multiplier. Price and
                // trigger price below are divided by it.
                if (intExch == 1024 && e.Row.Cells[iInstNamedx].Text.Trim() == "OPTCUR")
                    dblTPriceDiv = 10000;
                else if (intExch == 2048 || intExch == 2049)
                    dblTPriceDiv = 10000000;
                else dblTPriceDiv = 100;

                strOptType = e.Row.Cells[iOptTypedx].Text.Trim();
                strInstrumentName = e.Row.Cells[iInstNamedx].Text.Trim();
                strToken = e.Row.Cells[iTokendx].Text.Trim();


                strClientOrderNo = e.Row.Cells[iAccountCodedx].Text;
                strRemarks = e.Row.Cells[iRemarksdx].Text;

                // The scrip is built only to produce the description text. The mapped exchange
                // code is converted back to its normal segment id before FormatScripDesc reads it.
                // TokenNo parsing throws on a non-numeric token cell.
                Scrip objScrip = new Scrip();

                objScrip.MarketSegmentId = CommonMethods.ConvertFromMappedSegmentIdToNormal(intExch);
                objScrip.TokenNo = Convert.ToInt32(strToken);
                objScrip.InstrumentName = strInstrumentName;
                objScrip.Symbol = strSymbol;
                objScrip.Series = strSeries;
                objScrip.ExpiryDate = strDate;
                objScrip.StrikePrice = dblStrikePrice.ToString();
                objScrip.OptionType = strOptType;
                e.Row.Cells[iScripDescdx].Text = CommonMethods.FormatScripDesc(objScrip);

                // Codes other than 1 and 8 keep their numeric text. The exchange column is hidden
                // either way.
                if (e.Row.Cells[iExchdx].Text.Trim() == "1")
                {
                    //Exchange code for NSE cash.
                    e.Row.Cells[iExchdx].Text = "NSE";
                }
                else if (e.Row.Cells[iExchdx].Text.Trim() == "8")
                {
                    //Exchange code for BSE cash.
                    e.Row.Cells[iExchdx].Text = "BSE";
                }
                // The Client Order No is the first ten characters of the account code followed by
                // the order time as eight digits of day, month and year. An account code shorter
                // than ten characters makes Substring throw, which leaves the rest of the row
                // unconverted.
                strClientOrderDate = CommonMethods.ConvertToSORDate(Convert.ToDouble(e.Row.Cells[iOrderTimedx].Text), "ddMMyyyy");
                strClientOrderNo = e.Row.Cells[iAccountCodedx].Text.Substring(0, 10);
                e.Row.Cells[iClientOrdNodx].Text = strClientOrderNo + strClientOrderDate;

                // Type "1" gives RL and any other value gives SL. A market flag other than "0"
                // adds " MKT", so "1" with flag "1" shows "RL MKT".
                if (e.Row.Cells[iOrdTypedx].Text.Trim() == "1")
                {
                    if (e.Row.Cells[iMarketdx].Text.Trim() == "0")
                        e.Row.Cells[iOrdTypedx].Text = "RL";
                    else
                        e.Row.Cells[iOrdTypedx].Text = "RL MKT";
                }
                else
                {
                    if (e.Row.Cells[iMarketdx].Text.Trim() == "0")
                        e.Row.Cells[iOrdTypedx].Text = "SL";
                    else
                        e.Row.Cells[iOrdTypedx].Text = "SL MKT";
                }

                // Only "1" means buy. Every other value, including blanks, shows as SELL.
                if (e.Row.Cells[iBuySelldx].Text.Trim() == "1")
                    e.Row.Cells[iBuySelldx].Text = "BUY";
                else
                    e.Row.Cells[iBuySelldx].Text = "SELL";

                if (e.Row.Cells[iSpreaddx].Text.Trim() == "0")
                    e.Row.Cells[iSpreaddx].Text = "Normal";
                else
                    e.Row.Cells[iSpreaddx].Text = "Spread";

                // The Misc codes are compared without trimming. Values outside 0 to 4 are left as
                // they are.
                if (e.Row.Cells[iMiscdx].Text == "0")
                    e.Row.Cells[iMiscdx].Text = "";
                else if (e.Row.Cells[iMiscdx].Text == "1")
                    e.Row.Cells[iMiscdx].Text = "PO-LMT";
                else if (e.Row.Cells[iMiscdx].Text == "2")
                    e.Row.Cells[iMiscdx].Text = "PO-MKT";
                else if (e.Row.Cells[iMiscdx].Text == "3")
                    e.Row.Cells[iMiscdx].Text = "SPO-LMT";
                else if (e.Row.Cells[iMiscdx].Text == "4")
                    e.Row.Cells[iMiscdx].Text = "SPO-MKT";

                // Single characters at zero-based positions 22, 23 and 24 of the remarks text hold
                // app-type codes. A remarks string shorter than 25 characters makes Substring
                // throw and stops the row's formatting here.
                e.Row.Cells[iInitiatedFromdx].Text = ReturnApptype(strRemarks.Substring(23, 1));
                e.Row.Cells[iModifiedFromdx].Text = ReturnApptype(strRemarks.Substring(24, 1));
                e.Row.Cells[iOrderFromdx].Text = ReturnApptype(strRemarks.Substring(22, 1));

                // Only a truly empty cell skips the division. For example, price "12345" with
                // divisor 100 becomes 123.45 and shows "123.45", while on code 2048 "125000000" /
                // 10000000 shows "12.5000". Code 2049 shares that divisor but is formatted with
                // two decimals.
                if (e.Row.Cells[iPricedx].Text.Length > 0)
                {
                    dblPrice = Convert.ToDouble(e.Row.Cells[iPricedx].Text) / dblTPriceDiv;
                    if ((intExch == 1024 && e.Row.Cells[iInstNamedx].Text.Trim() == "OPTCUR") || intExch == 2048)
                    {
                        e.Row.Cells[iPricedx].Text = dblPrice.ToString("F4");
                    }
                    else
                    {
                        e.Row.Cells[iPricedx].Text = dblPrice.ToString("F2");
                    }
                }
                else
                {
                    e.Row.Cells[iPricedx].Text = "";
                }

                // The trigger price follows the same divisor and decimal rules as the price above.
                if (e.Row.Cells[iTriggerPrdx].Text.Length > 0)
                {
                    dblTPrice = Convert.ToDouble(e.Row.Cells[iTriggerPrdx].Text) / dblTPriceDiv;
                    if ((intExch == 1024 && e.Row.Cells[iInstNamedx].Text.Trim() == "OPTCUR") || intExch == 2048)
                    {
                        e.Row.Cells[iTriggerPrdx].Text = dblTPrice.ToString("F4");
                    }
                    else
                    {
                        e.Row.Cells[iTriggerPrdx].Text = dblTPrice.ToString("F2");
                    }
                }
                else
                {
                    e.Row.Cells[iTriggerPrdx].Text = "";
                }

                // The numeric good-till value becomes a dd/MM/yyyy date, which is used only if
                // GetValidity picks the GTD label. The validity inputs are raw flag cells that
                // stay unchanged, so their order relative to other rewrites does not matter.
                strDate = CommonMethods.FormatDate(Convert.ToDouble(e.Row.Cells[iGoodTillDaysdx].Text), "dd/MM/yyyy");
                e.Row.Cells[iValiditydx].Text = GetValidity(e.Row.Cells[iIOCdx].Text.Trim(), e.Row.Cells[iGoodTillDaysdx].Text.Trim(), strDate, e.Row.Cells[iGTCdx].Text.Trim(), e.Row.Cells[iDaydx].Text, Convert.ToString(intExch), e.Row.Cells[iFOKIdx].Text);

                // Transaction time is stored as a number and shown month-first with a 24-hour
                // clock.
                e.Row.Cells[iTransactionTimedx].Text = CommonMethods.ConvertToSORDate(Convert.ToDouble(e.Row.Cells[iTransactionTimedx].Text), "MM/dd/yyyy HH:mm:ss");

                // The mapped exchange integer is passed, so the segment checks inside
                // GetProductType see the same codes as the exchange column.
                e.Row.Cells[iProductTypedx].Text = GetProductType(e.Row.Cells[iProductTypedx].Text, intExch);

                // This check must run before the next step blanks a zero SOR ID. Otherwise, every
                // row would read as SOR.
                if (e.Row.Cells[iSORIDdx].Text == "0")
                    e.Row.Cells[iOrderFromdx].Text = "NORMAL";
                else
                    e.Row.Cells[iOrderFromdx].Text = "SOR";

                if (e.Row.Cells[iSORIDdx].Text == "0")
                    e.Row.Cells[iSORIDdx].Text = "";

                // Codes that GetSORBookStatus does not know become an empty cell.
                e.Row.Cells[iStatusdx].Text = GetSORBookStatus(e.Row.Cells[iStatusdx].Text.Trim());

                // The same hiding is repeated for data cells because hiding a header cell does not
                // hide the cells below it.
                if (!FTReportGridUC1.ExcelClick)
                {
                    e.Row.Cells[iAccountCodedx].Style.Add("display", "none");
                    e.Row.Cells[iExchdx].Style.Add("display", "none");
                    e.Row.Cells[iSymboldx].Style.Add("display", "none");
                    e.Row.Cells[iSeriesdx].Style.Add("display", "none");
                    e.Row.Cells[iExpDatedx].Style.Add("display", "none");
                    e.Row.Cells[iStkPrdx].Style.Add("display", "none");
                    e.Row.Cells[iOptTypedx].Style.Add("display", "none");
                    e.Row.Cells[iInstNamedx].Style.Add("display", "none");
                    e.Row.Cells[iTokendx].Style.Add("display", "none");
                    e.Row.Cells[iMarketdx].Style.Add("display", "none");
                    e.Row.Cells[iSettlordx].Style.Add("display", "none");
                    e.Row.Cells[iIOCdx].Style.Add("display", "none");
                    e.Row.Cells[iGTCdx].Style.Add("display", "none");
                    e.Row.Cells[iDaydx].Style.Add("display", "none");
                    e.Row.Cells[iRemarksdx].Style.Add("display", "none");
                    e.Row.Cells[iAMOIDdx].Style.Add("display", "none");
                    e.Row.Cells[iOrderTimedx].Style.Add("display", "none");
                    e.Row.Cells[iFOKIdx].Visible = false;

                    if (ConfigManager.CONST_SOR_ALLOWED == "OFF")
                    {
                        e.Row.Cells[iSORIDdx].Style.Add("display", "none");
                        e.Row.Cells[iOrderFromdx].Style.Add("display", "none");
                    }
                }
                else
                {
                    e.Row.Cells[iAccountCodedx].Visible = false;
                    e.Row.Cells[iExchdx].Visible = false;
                    e.Row.Cells[iSymboldx].Visible = false;
                    e.Row.Cells[iSeriesdx].Visible = false;
                    e.Row.Cells[iExpDatedx].Visible = false;
                    e.Row.Cells[iStkPrdx].Visible = false;
                    e.Row.Cells[iOptTypedx].Visible = false;
                    e.Row.Cells[iInstNamedx].Visible = false;
                    e.Row.Cells[iTokendx].Visible = false;
                    e.Row.Cells[iMarketdx].Visible = false;
                    e.Row.Cells[iSettlordx].Visible = false;
                    e.Row.Cells[iIOCdx].Visible = false;
                    e.Row.Cells[iGTCdx].Visible = false;
                    e.Row.Cells[iDaydx].Visible = false;
                    e.Row.Cells[iRemarksdx].Visible = false;
                    e.Row.Cells[iAMOIDdx].Visible = false;
                    e.Row.Cells[iOrderTimedx].Visible = false;
                    e.Row.Cells[iFOKIdx].Visible = false;

                    if (ConfigManager.CONST_SOR_ALLOWED == "OFF")
                    {
                        e.Row.Cells[iSORIDdx].Visible = false;
                        e.Row.Cells[iOrderFromdx].Visible = false;
                    }
                }
            }
            // The footer gets the same treatment so its cell count matches the header and data
            // rows in the rendered table.
            if (e.Row.RowType == DataControlRowType.Footer)
            {
                if (!FTReportGridUC1.ExcelClick)
                {
                    e.Row.Cells[iAccountCodedx].Style.Add("display", "none");
                    e.Row.Cells[iExchdx].Style.Add("display", "none");
                    e.Row.Cells[iSymboldx].Style.Add("display", "none");
                    e.Row.Cells[iSeriesdx].Style.Add("display", "none");
                    e.Row.Cells[iExpDatedx].Style.Add("display", "none");
                    e.Row.Cells[iStkPrdx].Style.Add("display", "none");
                    e.Row.Cells[iOptTypedx].Style.Add("display", "none");
                    e.Row.Cells[iInstNamedx].Style.Add("display", "none");
                    e.Row.Cells[iTokendx].Style.Add("display", "none");
                    e.Row.Cells[iMarketdx].Style.Add("display", "none");
                    e.Row.Cells[iSettlordx].Style.Add("display", "none");
                    e.Row.Cells[iIOCdx].Style.Add("display", "none");
                    e.Row.Cells[iGTCdx].Style.Add("display", "none");
                    e.Row.Cells[iDaydx].Style.Add("display", "none");
                    e.Row.Cells[iRemarksdx].Style.Add("display", "none");
                    e.Row.Cells[iAMOIDdx].Style.Add("display", "none");
                    e.Row.Cells[iOrderTimedx].Style.Add("display", "none");

                    if (ConfigManager.CONST_SOR_ALLOWED == "OFF")
                    {
                        e.Row.Cells[iSORIDdx].Style.Add("display", "none");
                        e.Row.Cells[iOrderFromdx].Style.Add("display", "none");
                    }
                }
                else
                {
                    e.Row.Cells[iAccountCodedx].Visible = false;
                    e.Row.Cells[iExchdx].Visible = false;
                    e.Row.Cells[iSymboldx].Visible = false;
                    e.Row.Cells[iSeriesdx].Visible = false;
                    e.Row.Cells[iExpDatedx].Visible = false;
                    e.Row.Cells[iStkPrdx].Visible = false;
                    e.Row.Cells[iOptTypedx].Visible = false;
                    e.Row.Cells[iInstNamedx].Visible = false;
                    e.Row.Cells[iTokendx].Visible = false;
                    e.Row.Cells[iMarketdx].Visible = false;
                    e.Row.Cells[iSettlordx].Visible = false;
                    e.Row.Cells[iIOCdx].Visible = false;
                    e.Row.Cells[iGTCdx].Visible = false;
                    e.Row.Cells[iDaydx].Visible = false;
                    e.Row.Cells[iRemarksdx].Visible = false;
                    e.Row.Cells[iAMOIDdx].Visible = false;
                    e.Row.Cells[iOrderTimedx].Visible = false;

                    if (ConfigManager.CONST_SOR_ALLOWED == "OFF")
                    {
                        e.Row.Cells[iSORIDdx].Visible = false;
                        e.Row.Cells[iOrderFromdx].Visible = false;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("OrderBookHistory.aspx", "FTReportGridUC1_gvRowEvent", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Maps a one-letter app code to a label. Both "N" and "L" give NET.NET. An unknown letter, or
    /// an empty string, gives an empty string.
    /// </summary>
    private string ReturnApptype(string strApp)
    {
        string strApptype = string.Empty;
        try
        {
            if (strApp == "A")
                strApptype = "ADMIN";
            else if (strApp == "Z")
                strApptype = "TWS";
            else if (strApp == "C")
                strApptype = "CALL N TRADE";
            else if (strApp == "Y")
                strApptype = "DIET";
            else if (strApp == "R")
                strApptype = "NRI";
            else if (strApp == "N" || strApp == "L")
                strApptype = "NET.NET";
            else if (strApp == "I")
                strApptype = "IWIN";
            else if (strApp == "D")
                strApptype = "IWIN DMA";
            else if (strApp == "S")
                strApptype = "Finalytics";
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("OrderBookHistory.aspx", "ReturnApptype", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return strApptype;
    }

    /// <summary>
    /// Each check overwrites the result of the ones before it, so later flags win. For example, IOC
    /// "1" with Day "1" on segment "1" gives "DAY". A non-zero good-till value gives "GTD" plus the
    /// date unless GTC is "1". FOK "1" overrides everything.
    /// </summary>
    private string GetValidity(string strIOC, string strGoodTillDays, string strGTDDate, string strGTC, string strDays, string strMarketSegmentId, string strFOK)
    {
        string strTemp;
        try
        {
            strTemp = "";
            if (strIOC == "1")
            {
                strTemp = "IOC";
            }
            if (strGTC == "1")
            {
                // Segment "8" uses its own labels for the GTC and day flags, and falls back to
                // EOSESS when no flag matched.
                if (strMarketSegmentId == "8")
                {
                    strTemp = "EOSTLM";
                }
                else
                {
                    strTemp = "GTC";
                }
            }
            if (strDays == "1")
            {
                if (strMarketSegmentId == "8")
                {
                    strTemp = "EOTODY";
                }
                else
                {
                    strTemp = "DAY";
                }
            }
            if (strGoodTillDays != "0")
            {
                if (strGTC != "1")
                    strTemp = "GTD " + strGTDDate;
                else
                    strTemp = "GTC";
            }
            if (strMarketSegmentId == "8" && strTemp == "")
            {
                strTemp = "EOSESS";
            }
            if (strFOK == "1")
            {
                strTemp = "FillOrKill";
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("OrderBookHistory.aspx", "GetValidity", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            // On any exception the validity cell is left empty rather than partly built.
            strTemp = "";
        }
        return strTemp;
    }

    /// <summary>
    /// Codes "1" and "2" depend on the segment. Segments 1, 8, 8192 and 512 get the margin or
    /// delivery text, 536870912 gets the single letters "M" or "D", and every other segment gets
    /// the intraday or carry-forward text. The remaining listed codes map to one label each
    /// regardless of segment, and unknown codes give an empty string.
    /// </summary>
    private string GetProductType(string strProduct, int intMarketSegmentID)
    {
        string strProductType = string.Empty;
        try
        {
            if (strProduct == "1")
            {
                if (intMarketSegmentID == 1 || intMarketSegmentID == 8 || intMarketSegmentID == 8192
                    || intMarketSegmentID == 512)
                    strProductType = Constants.C_S_PRODUCTTYPE_MARGIN_TEXT;
                else if (intMarketSegmentID == 536870912)
                    strProductType = "M";
                else
                    strProductType = Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT;
            }
            else if (strProduct == "2")
            {
                if (intMarketSegmentID == 1 || intMarketSegmentID == 8 || intMarketSegmentID == 8192
                    || intMarketSegmentID == 512)
                    strProductType = Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT;
                else if (intMarketSegmentID == 536870912)
                    strProductType = "D";
                else
                    strProductType = Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT;
            }
            else if (strProduct == "9")
            {
                strProductType = Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT;
            }
            else if (strProduct == "10")
            {
                strProductType = Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT;
            }
            else if (strProduct == "8")
            {
                strProductType = Constants.C_S_PRODUCTTYPE_MTF_TEXT;
            }
            else if (strProduct == "64")
            {
                strProductType = Constants.C_S_PRODUCTTYPE_PTST_TEXT;
            }
            else if (strProduct == "4")
            {
                strProductType = Constants.C_S_PRODUCTTYPE_MP_TEXT;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("OrderBookHistory.aspx", "GetProductType", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return strProductType;
    }

    private void FTReportGridUC1_gvExportEvent(object sender, ImageClickEventArgs e)
    {
        try
        {
            // Paging is switched off and ExcelClick set before rebinding. This makes the grid hold
            // every row and makes the row handler remove the helper cells with Visible=false
            // instead of hiding them with CSS.
            FTReportGridUC1.GridPaging = false;
            FTReportGridUC1.ExcelClick = true;
            FTReportGridUC1.BorderWidth = 1;
            DataTable dt = BindOrderBookHistory();
            FTReportGridUC1.BindReportGrid(dt);  //for removal of paging in excel.
            StringWriter stringWrite = new StringWriter();
            HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWrite);
            // The grid is rendered to an in-memory string. Paging is restored only after
            // rendering, so the on-screen grid pages again on later binds.
            FTReportGridUC1.ReportGrid.RenderControl(htmlWrite);
            FTReportGridUC1.GridPaging = true;
            FTReportGridUC1.ExportReportGrid(stringWrite, dt, "OrderBookHistory");
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Left empty so RenderControl can render the grid outside the page's form during export. By
    /// default ASP.NET throws when a server control renders outside a server form.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
    }

    private void FTReportGridUC1_gvEmailEvent(object sender, EventArgs e)
    {

    }
    #endregion

    #region BindData
    private DataTable BindOrderBookHistory()
    {
        DataTable dt = null;
        try
        {

            // Expects day/month/year separated by '/' or '-', as Page_Load writes it. With fewer
            // than three parts, or non-numeric parts, an exception is logged and the method
            // returns null, which callers pass on to the grid.
            string strFromDate = txtFromDate.Value.Replace('-', '/').Trim();
            string[] arrFDate = strFromDate.Split('/');
            strFromDate = arrFDate[1].PadLeft(2, '0') + "/" + arrFDate[0].PadLeft(2, '0') + "/" + arrFDate[2];

            // The DateTime is built as (year, month, day) from the split parts. For example,
            // "07/03/2021" gives the seventh day of the third month. The result is converted to a
            // second count for the query's lower bound.
            System.DateTime FromDate = new System.DateTime(Convert.ToInt32(arrFDate[2]), Convert.ToInt32(arrFDate[1]), Convert.ToInt32(arrFDate[0]));
            string strFromDateTime = CommonMethods.ConvertToSecondswithTime(FromDate);            

            string strToDate = txtToDate.Value.Replace('-', '/').Trim();
            string[] arrTDate = strToDate.Split('/');
            strToDate = arrTDate[1].PadLeft(2, '0') + "/" + arrTDate[0].PadLeft(2, '0') + "/" + arrTDate[2];

            // The upper bound is taken from the current moment, not from the To box. Its second
            // count is rounded to a whole number by Convert.ToInt32. For example, 1234.6 becomes
            // 1235.
            System.DateTime ToDate = System.DateTime.Now;
            string strToDateTime = Convert.ToString(Convert.ToInt32(Convert.ToDouble(CommonMethods.ConvertToSecondswithTime(ToDate))));

            string strSymbol = string.Empty;
            // A non-empty symbol is upper-cased and trimmed before it is sent. Otherwise an empty
            // string is passed.
            if (txtSymbol.Text.Length > 0)
            {
                strSymbol = txtSymbol.Text.ToUpper().Trim();
            }
            string strSOR = string.Empty;
            if (chkSOR.Checked) strSOR = "1";
            else strSOR = "0";
            // When the first item is selected, its "ALL" value is sent as the exchange filter.
            string strExchange = cmbExchange.SelectedItem.Value;
            string strProductType = cmbProductType.SelectedItem.Value;
            dt = Reports.GetOrderBookHistory(objUser.UserInfo.OMConString, Convert.ToInt32(strFromDateTime), Convert.ToInt32(strToDateTime), objUser.UserId, objUser.GroupId, objUser.UserCode, strSymbol, strProductType, strExchange, strSOR);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("OrderBookHistory.aspx", "BindOrderBookHistory", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return dt;
    }
    #endregion

    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        try
        {
            // Rebinds with whatever filters are currently entered. The grid receives null if the
            // query or the date parsing failed.
            FTReportGridUC1.BindReportGrid(BindOrderBookHistory());
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("OrderBookHistory.aspx", "btnSubmit_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Maps a numeric message-code string to display text, matched exactly. Codes not listed,
    /// including ones with surrounding spaces, return an empty string. The row handler trims the
    /// cell before calling.
    /// </summary>
    public string GetSORBookStatus(string strMessageCode)
    {
        string strStatus = string.Empty;
        try
        {
            if (strMessageCode == "2073")
            {
                strStatus = "Order confirmed";
            }
            else if (strMessageCode == "2074")
            {
                strStatus = "MODIFY order confirmed";
            }
            else if (strMessageCode == "2075")
            {
                strStatus = "Order cancelled";
            }
            else if (strMessageCode == "2222")
            {
                strStatus = "Traded";
            }
            else if (strMessageCode == "2212")
            {
                strStatus = "SL triggered";
            }
            else if (strMessageCode == "2000")
            {
                strStatus = "Order entry request";
            }
            else if (strMessageCode == "2040")
            {
                strStatus = "Modification request";
            }
            else if (strMessageCode == "2070")
            {
                strStatus = "Cancellation request";
            }
            else if (strMessageCode == "2170")
            {
                strStatus = "Order frozen";
            }
            else if (strMessageCode == "2231")
            {
                strStatus = "Order Error";
            }
            else if (strMessageCode == "2042")
            {
                strStatus = "Modification Error";
            }
            else if (strMessageCode == "2072")
            {
                strStatus = "Cancellation error";
            }
            else if (strMessageCode == "15")
            {
                strStatus = "Admin pending";
            }
            else if (strMessageCode == "16")
            {
                strStatus = "Order accepted by ADMIN";
            }
            else if (strMessageCode == "17")
            {
                strStatus = "Rejected by Admin";
            }
            else if (strMessageCode == "9002")
            {
                strStatus = "Outstanding order cancelled at the end of day";
            }
            else if (strMessageCode == "30160")
            {
                strStatus = "Position Conversion Request";
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("OrderBookHistory.aspx", "GetSORBookStatus", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        return strStatus;
    }
}

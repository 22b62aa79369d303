/*
 * End-to-end tests of the order book history page, run against the live site from the shared Site
 * fixture. Each test drives a Browser signed in as TRADER1: it reads the filter values out of the
 * rendered page, posts them back, and reads the grid or the Excel export by header text. The
 * expectations follow the orders that Site seeds, each named by its symbol. Because the seeded
 * times are relative to Site.Now, the date and ordering assertions hold whenever the run starts.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

[Collection("site")]
public class OrderBookHistoryTests(Site site)
{
    /// <summary>
    /// The invariant culture makes "/" in dd/MM/yyyy a literal slash whatever the machine's date
    /// separator.
    /// </summary>
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    static List<string> Symbols(string html) => Browser.Grid(html).Select(r => r["Symbol"]).ToList();

    /// <summary>
    /// The changed filter only takes effect on the next Post; the page just opened still shows
    /// TRADER1's saved product.
    /// </summary>
    Browser AllProducts()
    {
        var browser = new Browser(site);
        browser.Open();
        browser.Filters["cmbProductType"] = "ALL";
        return browser;
    }

    [Fact]
    public void Open_shows_default_filters_and_the_users_orders_of_the_saved_product()
    {
        var browser = new Browser(site);
        string html = browser.Open();
        // Site.Now is fixed when the fixture loads, so these dates assume the run does not cross
        // midnight before the page loads.
        Assert.Equal(Site.Now.AddDays(-30).ToString("dd/MM/yyyy", Invariant), browser.Filters["txtFromDate"]);
        Assert.Equal(Site.Now.ToString("dd/MM/yyyy", Invariant), browser.Filters["txtToDate"]);
        // Slices the HTML between the exchange list and the From date box so that the regex sees
        // only cmbExchange's options.
        var exchanges = Regex.Matches(html.Substring(html.IndexOf("cmbExchange"), html.IndexOf("txtFromDate") - html.IndexOf("cmbExchange")), "value=\"([^\"]*)\">([^<]*)<");
        // An ALL entry comes first, then TRADER1's "NSE,BSE,NSECDS,MCX" in the exchange table's
        // order, each valued by its mapped segment id.
        Assert.Equal(["ALL ALL", "1 NSE", "8 BSE", "1024 NSECDS", "2048 MCX"], exchanges.Select(m => m.Groups[1].Value + " " + m.Groups[2].Value));
        Assert.Equal("ALL", browser.Filters["cmbExchange"]);
        Assert.Equal("2", browser.Filters["cmbProductType"]);
        Assert.Contains("<td id=\"dvSOR\" style=\"display\">", html);
        // Only TRADER1's DELIVERY orders from the last 30 days appear: OTHER belongs to TRADER2
        // and OLDORDER is 40 days old. Rows are sorted by ascending OrderTime and each seeded
        // order is a minute older than the last, so P_CF (seeded 16th) comes before SBIN (2nd) and
        // RELIANCE (1st).
        Assert.Equal(["P_CF", "SBIN", "RELIANCE"], Symbols(html));
    }

    [Fact]
    public void Submit_narrows_by_each_filter()
    {
        var browser = AllProducts();
        (string, string) submit = ("btnSubmit", "Submit");
        browser.Filters["cmbExchange"] = "8";
        // The five orders seeded with exch 8, earliest first.
        Assert.Equal(["V_EOSESS", "V_GTDGTC", "V_EOTODY", "V_EOSTLM", "SBIN"], Symbols(browser.Post(submit)));
        browser.Filters["cmbProductType"] = "2";
        Assert.Equal(["SBIN"], Symbols(browser.Post(submit)));
        browser.Filters["cmbExchange"] = "ALL";
        browser.Filters["txtSymbol"] = "reliance";
        // The symbol is typed in lower case yet finds RELIANCE.
        Assert.Equal(["RELIANCE"], Symbols(browser.Post(submit)));
        browser.Filters["txtSymbol"] = "";
        // Fields passed to Post are not stored in Filters, so chkSOR is sent only on this post;
        // SBIN is the one order with a Smart Order id.
        Assert.Equal(["SBIN"], Symbols(browser.Post(submit, ("chkSOR", "on"))));
        // Dashes instead of slashes: the From date must still parse.
        browser.Filters["txtFromDate"] = Site.Now.AddDays(-45).ToString("dd-MM-yyyy", Invariant);
        // 45 days back brings in OLDORDER, which is 40 days old; SOR is off again because chkSOR
        // was not resent.
        Assert.Equal(["OLDORDER", "P_CF", "SBIN", "RELIANCE"], Symbols(browser.Post(submit)));
    }

    [Fact]
    public void Pager_shows_the_chosen_page()
    {
        var browser = AllProducts();
        // 20 of TRADER1's orders are in range, and O_CODES, seeded 22nd, is the earliest.
        Assert.Equal("O_CODES", Symbols(browser.Post(("btnSubmit", "Submit")))[0]);
        // Replays the GridView's own pager postback; Page$2 is the second page.
        var page2 = Symbols(browser.Post(("__EVENTTARGET", "FTReportGridUC1$gvReport"), ("__EVENTARGUMENT", "Page$2")));
        Assert.Equal(10, page2.Count);
        // With 10 rows per page, page 2 runs from V_FOK (seeded 12th) to RELIANCE (seeded 1st),
        // skipping OTHER and OLDORDER.
        Assert.Equal(("V_FOK", "RELIANCE"), (page2[0], page2[9]));
    }

    [Fact]
    public void Export_downloads_every_row_without_the_hidden_columns()
    {
        var browser = AllProducts();
        var rows = Browser.Grid(browser.Export());
        Assert.Equal("attachment; filename=OrderBookHistory.xls", browser.Response.Content.Headers.GetValues("Content-Disposition").Single());
        // The export ignores paging and carries all 20 rows.
        Assert.Equal(20, rows.Count);
        // 22 of the query's 40 columns survive the export; AccountCode is hidden, while the
        // page-filled Order From is kept.
        Assert.Equal(22, rows[0].Count);
        Assert.DoesNotContain("AccountCode", rows[0].Keys);
        Assert.Contains("Order From", rows[0].Keys);
    }

    [Fact]
    public void Email_posts_back_and_keeps_the_grid()
    {
        var browser = new Browser(site);
        browser.Open();
        // An image button posts its click coordinates as name.x and name.y, and these alone raise
        // its click.
        string html = browser.Post(("FTReportGridUC1$btnEmail.x", "1"), ("FTReportGridUC1$btnEmail.y", "1"));
        Assert.Equal(["P_CF", "SBIN", "RELIANCE"], Symbols(html));
    }

    [Fact]
    public void Errors_are_logged_and_the_page_still_renders_an_empty_grid()
    {
        // The log file is shared across the fixture, so only entries written after this count are
        // checked.
        int logged = site.LogEntries().Count();
        var browser = new Browser(site);
        browser.Open();
        // 31 February is not a date, so binding fails, exactly one entry is logged, and the grid
        // renders empty.
        browser.Filters["txtFromDate"] = "31/02/2026";
        string html = browser.Post(("btnSubmit", "Submit"));
        Assert.Contains("frmOrderHistory", html);
        Assert.Empty(Browser.Grid(html));
        Assert.Contains("| BindOrderBookHistory |", site.LogEntries().Skip(logged).Single());

        // A Browser with no user code never signs in, so Page_Load finds no user and logs the
        // second entry.
        html = new Browser(site, userCode: null).Open();
        Assert.Contains("frmOrderHistory", html);
        Assert.Empty(Browser.Grid(html));
        Assert.Contains("| Page_Load |", site.LogEntries().Skip(logged + 1).Single());
    }

    [Fact]
    public void Validity_follows_its_precedence()
    {
        var orders = AllProducts().ExportedOrders();
        string Validity(string symbol) => orders[symbol + " EQ"]["Validity"];
        Assert.Equal("DAY", Validity("RELIANCE"));
        Assert.Equal("IOC", Validity("V_IOC"));
        Assert.Equal("GTC", Validity("V_GTC"));
        // On BSE (exch 8) the same flags read differently: GTC becomes EOSTLM, DAY becomes EOTODY,
        // and no flag gives EOSESS.
        Assert.Equal("EOSTLM", Validity("V_EOSTLM"));
        Assert.Equal("EOTODY", Validity("V_EOTODY"));
        // goodTill holds the seconds from 1980 to 15 January 2027.
        Assert.Equal("GTD 15/01/2027", Validity("V_GTD"));
        // V_GTDGTC has both a good-till value and GTC, and GTC wins.
        Assert.Equal("GTC", Validity("V_GTDGTC"));
        Assert.Equal("EOSESS", Validity("V_EOSESS"));
        // V_FOK also sets IOC, but FillOrKill outranks it.
        Assert.Equal("FillOrKill", Validity("V_FOK"));
    }

    [Fact]
    public void Segment_sets_product_type_price_decimals_and_scrip_description()
    {
        var orders = AllProducts().ExportedOrders();
        // Product code 1 is labelled by segment: MARGIN on 512, INTRADAY on 1024, a bare M on
        // 536870912. Code 2 is CARRYFORWARD on 2048 but DELIVERY on NSE.
        Assert.Equal("MARGIN", orders["P_MARGIN EQ"]["Product Type"]);
        Assert.Equal("INTRADAY", orders["P_INTRADAY 28DEC2026"]["Product Type"]);
        Assert.Equal("M", orders["P_M EQ"]["Product Type"]);
        Assert.Equal("CARRYFORWARD", orders["P_CF 05JAN2027"]["Product Type"]);
        Assert.Equal("AMO MARGIN", orders["P_AMO EQ"]["Product Type"]);
        Assert.Equal("DELIVERY", orders["RELIANCE EQ"]["Product Type"]);
        // Prices are stored scaled up: 245050 on NSE reads 2450.50 (÷100, two places), 123456789
        // on 2048 reads 12.3457 (÷10^7, four places), the same on 2049 reads 12.35, and 825000 on
        // 1024 reads 82.5000 (÷10^4).
        Assert.Equal("2450.50", orders["RELIANCE EQ"]["Price"]);
        Assert.Equal("12.3457", orders["P_CF 05JAN2027"]["Price"]);
        Assert.Equal("12.35", orders["P_2049 20JAN2027 CE 4500.00"]["Price"]);
        Assert.Equal("82.5000", orders["USDINR 28DEC2026 CE 82.25"]["Price"]);
    }

    [Fact]
    public void Codes_become_labels()
    {
        var orders = AllProducts().ExportedOrders();
        // Order type 1 is RL and 2 is SL; a nonzero market adds MKT.
        Assert.Equal("RL", orders["RELIANCE EQ"]["Order Type"]);
        Assert.Equal("RL MKT", orders["O_RLMKT EQ"]["Order Type"]);
        Assert.Equal("SL", orders["USDINR 28DEC2026 CE 82.25"]["Order Type"]);
        Assert.Equal("SL MKT", orders["O_SLMKT EQ"]["Order Type"]);
        // An unknown status code (1234) shows as empty.
        Assert.Equal(("Order confirmed", "Traded", ""), (orders["RELIANCE EQ"]["Status"], orders["SBIN EQ"]["Status"], orders["O_CODES EQ"]["Status"]));
        // The last three characters of Remarks, after 22 filler x's, become the three origin
        // columns.
        Assert.Equal(("TWS", "ADMIN", "NORMAL"), (orders["RELIANCE EQ"]["Initiated From"], orders["RELIANCE EQ"]["Modified From"], orders["RELIANCE EQ"]["Order From"]));
        Assert.Equal(("IWIN", "IWIN DMA"), (orders["O_CODES EQ"]["Initiated From"], orders["O_CODES EQ"]["Modified From"]));
        Assert.Equal(("7", "SOR"), (orders["SBIN EQ"]["Smart OrderID"], orders["SBIN EQ"]["Order From"]));
        Assert.Equal("", orders["RELIANCE EQ"]["Smart OrderID"]);
        // O_CODES, the 22nd order, is timed Now less 1h22m; Client Order No is the first ten
        // characters of its account code followed by that day as ddMMyyyy.
        string day = new DateTime(1980, 1, 1).AddSeconds(Site.Seconds(Site.Now) - 3600 - 22 * 60).ToString("ddMMyyyy");
        Assert.Equal("ACC0000001" + day, orders["O_CODES EQ"]["Client Order No"]);
        Assert.Equal(("BUY", "Normal"), (orders["RELIANCE EQ"]["Buy/Sell"], orders["RELIANCE EQ"]["Spread"]));
    }
}

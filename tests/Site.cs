/*
 * Test fixture that starts the site once for the test collection. It copies the built web root to
 * a temporary folder, builds a fresh SQLite OM.db from the schema, the user stub and the seeded
 * orders, then runs start.sh on two free loopback ports and polls until the site answers. Browser
 * wraps an HttpClient with a cookie jar so it can sign in and replay WebForms postbacks, and Grid
 * scrapes the rendered GridView into rows keyed by header text. Dispose stops the server and
 * deletes the copy.
 */
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// A copy of the built site (src/ with src/bin) with its own OM.db, served by start.sh on free
/// loopback ports for the whole test run.
/// </summary>
public sealed class Site : IDisposable
{
    /// <summary>
    /// Captured once; the seeded order times and the tests' expected dates both derive from it, so
    /// they agree.
    /// </summary>
    public static readonly DateTime Now = DateTime.Now;
    /// <summary>
    /// A new GUID-named folder keeps this run's files apart from any other run.
    /// </summary>
    public readonly string Root = Path.Combine(Path.GetTempPath(), "obh-" + Guid.NewGuid().ToString("N"));
    public readonly Uri Address;
    readonly Process server;

    public Site()
    {
        string repo = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(repo, "start.sh"))) repo = Path.GetDirectoryName(repo);
        // The copy drops obj and starts with an empty App_Data, so the database and the error log
        // begin fresh.
        Run("bash", $"-c \"cp -r src/. {Root} && rm -rf {Root}/obj {Root}/App_Data && mkdir {Root}/App_Data\"", repo);
        // sqlite3 reads the SQL from standard input and creates OM.db; the schema must come first,
        // then the users, then the orders.
        Run("sqlite3", Path.Combine(Root, "App_Data", "OM.db"), repo,
            File.ReadAllText(Path.Combine(repo, "db/OM.sql")) + File.ReadAllText(Path.Combine(repo, "stubs/Users.sql")) + Orders());
        int port = FreePort();
        Address = new Uri($"http://127.0.0.1:{port}/");
        var start = new ProcessStartInfo("bash", "start.sh") { WorkingDirectory = repo };
        start.Environment["WEBROOT"] = Root;
        start.Environment["PORT"] = port.ToString();
        start.Environment["FASTCGI_PORT"] = FreePort().ToString();
        server = Process.Start(start);
        // Polls up to 120 times, 500 ms apart (about a minute). Any HTTP answer counts, even the
        // 403 from SignIn.axd without a user code, because only connection failures throw.
        for (int i = 0; i < 120; i++)
        {
            try { new HttpClient().GetAsync(Address + "SignIn.axd").Result.Dispose(); return; }
            catch (AggregateException) { Thread.Sleep(500); }
        }
        throw new TimeoutException("the site did not start");
    }

    /// <summary>Seconds from 1980, as the order book stores times.</summary>
    public static long Seconds(DateTime time) => (long)(time - new DateTime(1980, 1, 1)).TotalSeconds;

    // TRADER1 saves product type 2 (DELIVERY); TRADER2's order and the 40-day-old one are outside
    // TRADER1's default view. Each order is named by its symbol.
    static string Orders()
    {
        // Both users share group 10, so only UserId and UserCode keep TRADER2's order out of
        // TRADER1's results.
        var sql = "INSERT INTO Users VALUES (1, 10, 'TRADER1', 'NSE,BSE,NSECDS,MCX', '1', '2'), (2, 10, 'TRADER2', 'NSE', '1', 'ALL');\n";
        // n counts orders in seeding order, which fixes the grid order the tests expect.
        int n = 0;
        string Order(string symbol, int exch = 1, int product = 1, int user = 1, int daysAgo = 0, int sor = 0, string inst = "EQUITY",
            string expiry = "", double strike = 0, string option = "", int orderType = 1, int market = 0, long price = 10000,
            int status = 2073, int ioc = 0, int gtc = 0, int day = 1, long goodTill = 0, int fok = 0, string origins = "NZA")
        {
            // Each order is timed an hour plus n minutes before Now, shifted back daysAgo days;
            // for example the third order of today sits at Now−1h03m.
            long time = Seconds(Now.AddDays(-daysAgo)) - 3600 - ++n * 60;
            // OrderTime and TransactionTime get the same seconds; the strike uses the invariant
            // culture so that a decimal comma cannot break the SQL.
            return "INSERT INTO OrderBookHistory (UserId, GroupId, UserCode, SmartOrderID, AccountCode, ExchangeCode, Symbol, Series, ExpDate, StrikePrice, OptionType, InstrumentName, Token, OrderType, BuySell, PendingQty, Price, TotalQty, Status, TransactionTime, ProductType, Market, IOC, GTC, Day, GoodTillDate, Remarks, OrderTime, FillOrKill) VALUES " +
                $"({user}, 10, 'TRADER{user}', {sor}, 'ACC0000001X', {exch}, '{symbol}', 'EQ', '{expiry}', {strike.ToString(CultureInfo.InvariantCulture)}, '{option}', '{inst}', 1, {orderType}, 1, 0, {price}, 1, {status}, " +
                $"{time}, {product}, {market}, {ioc}, {gtc}, {day}, {goodTill}, '{new string('x', 22) + origins}', {time}, {fok});\n";
        }
        // Reordering these calls changes every expected row order in the tests.
        return sql
            + Order("RELIANCE", product: 2, price: 245050) + Order("SBIN", exch: 8, product: 2, sor: 7, status: 2222)
            + Order("OTHER", product: 2, user: 2) + Order("OLDORDER", product: 2, daysAgo: 40)
            + Order("V_IOC", ioc: 1, day: 0) + Order("V_GTC", gtc: 1, day: 0) + Order("V_EOSTLM", exch: 8, gtc: 1, day: 0)
            + Order("V_EOTODY", exch: 8) + Order("V_GTD", day: 0, goodTill: Seconds(new DateTime(2027, 1, 15)))
            + Order("V_GTDGTC", exch: 8, day: 0, gtc: 1, goodTill: 1) + Order("V_EOSESS", exch: 8, day: 0) + Order("V_FOK", ioc: 1, day: 0, fok: 1)
            + Order("P_MARGIN", exch: 512) + Order("P_INTRADAY", exch: 1024, inst: "FUTCUR", expiry: "28 dec 2026")
            + Order("P_M", exch: 536870912) + Order("P_CF", exch: 2048, product: 2, inst: "FUTCOM", expiry: "05JAN2027", price: 123456789)
            + Order("P_AMO", product: 9) + Order("P_2049", exch: 2049, inst: "OPTFUT", expiry: "20JAN2027", strike: 4500, option: "CE", price: 123456789)
            + Order("USDINR", exch: 1024, inst: "OPTCUR", expiry: "28 dec 2026", strike: 82.25, option: "CE", orderType: 2, price: 825000)
            + Order("O_RLMKT", market: 1) + Order("O_SLMKT", orderType: 2, market: 1) + Order("O_CODES", status: 1234, origins: "LID");
    }

    /// <summary>
    /// Only lines logged for page OrderBookHistory.aspx are returned; a missing file gives no
    /// entries.
    /// </summary>
    public IEnumerable<string> LogEntries() =>
        File.Exists(Path.Combine(Root, "App_Data/ErrorLog.txt"))
            ? File.ReadAllLines(Path.Combine(Root, "App_Data/ErrorLog.txt")).Where(l => l.Contains(" | OrderBookHistory.aspx | ")) : [];

    static int FreePort()
    {
        // Port 0 makes the OS pick a free port, and the listener is stopped so that the server can
        // bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static void Run(string file, string args, string dir, string input = null)
    {
        // Standard input is always redirected and closed, so the command reads the given input, or
        // an empty stream, instead of waiting.
        var p = Process.Start(new ProcessStartInfo(file, args) { WorkingDirectory = dir, RedirectStandardInput = true });
        p.StandardInput.Write(input ?? "");
        p.StandardInput.Close();
        p.WaitForExit();
        // A nonzero exit fails the fixture, for example when sqlite3 rejects the SQL.
        if (p.ExitCode != 0) throw new Exception($"{file} {args} failed");
    }

    public void Dispose()
    {
        // Kills the start.sh process by id and allows up to ten seconds for it to exit before the
        // copy is deleted.
        Process.Start("kill", server.Id.ToString()).WaitForExit();
        server.WaitForExit(10000);
        Directory.Delete(Root, true);
    }
}

/// <summary>
/// All tests tagged "site" share one Site, created before the first test and disposed after the
/// last.
/// </summary>
[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

/// <summary>
/// A signed-in browser: GET, then postbacks that carry the form's hidden fields and filters.
/// </summary>
public class Browser(Site site, string userCode = "TRADER1")
{
    /// <summary>
    /// Each Browser has its own cookie jar and therefore its own session.
    /// </summary>
    readonly HttpClient http = SignIn(site, userCode);
    string page;
    public HttpResponseMessage Response;
    public Dictionary<string, string> Filters;

    static HttpClient SignIn(Site site, string userCode)
    {
        var http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = site.Address };
        // A null user code skips sign-in; an unknown one fails here because the handler answers
        // 403.
        if (userCode != null) http.GetAsync("SignIn.axd?UserCode=" + userCode).Result.EnsureSuccessStatusCode();
        return http;
    }

    public string Open()
    {
        // Open must run first: Post and Filters rely on the page it stores.
        page = http.GetStringAsync("OrderBookHistory.aspx").Result;
        // Text boxes: the value attribute, or empty when the tag closes without one.
        Filters = new[] { "txtFromDate", "txtToDate", "txtSymbol" }.ToDictionary(n => n, n => Regex.Match(page, $"name=\"{n}\"[^>]*?(?:value=\"([^\"]*)\"|/>)").Groups[1].Value);
        foreach (var list in new[] { "cmbExchange", "cmbProductType" })
            Filters[list] = Regex.Match(page, $"name=\"{list}\".*?selected=\"selected\" value=\"([^\"]*)\"", RegexOptions.Singleline).Groups[1].Value;
        return page;
    }

    public string Post(params (string Name, string Value)[] fields)
    {
        // Copies the hidden __ fields (view state and the rest) from the last HTML page, as
        // WebForms needs them to accept a postback.
        var form = Regex.Matches(page, "name=\"(__[A-Z]+)\" id=\"__[A-Z]+\" value=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
        // Filters go in first and the extra fields second, so a field can override a filter for
        // this post only.
        foreach (var f in Filters.Concat(fields.Select(f => KeyValuePair.Create(f.Name, f.Value)))) form[f.Key] = f.Value;
        Response = http.PostAsync("OrderBookHistory.aspx", new FormUrlEncodedContent(form)).Result;
        string body = Response.Content.ReadAsStringAsync().Result;
        // An Excel download is not HTML, so page keeps the last HTML page and later posts still
        // carry valid view state.
        if (Response.Content.Headers.ContentType.MediaType == "text/html") page = body;
        return body;
    }

    public string Export() => Post(("FTReportGridUC1$btnExport.x", "1"), ("FTReportGridUC1$btnExport.y", "1"));

    /// <summary>The grid's rows, each cell keyed by its header text.</summary>
    public static List<Dictionary<string, string>> Grid(string html)
    {
        // Takes the grid's markup up to the first </div> after its id; rows containing colspan,
        // such as the pager, are dropped.
        var table = Regex.Match(html, "id=\"FTReportGridUC1_gvReport\".*?</div>", RegexOptions.Singleline).Value;
        var rows = Regex.Matches(table, "<tr>(.*?)</tr>", RegexOptions.Singleline).Select(m => m.Groups[1].Value).Where(r => !r.Contains("colspan"))
            .Select(r => Regex.Matches(r, "<t[hd][^>]*>(.*?)</t[hd]>").Select(c => c.Groups[1].Value).ToList()).ToList();
        // The first row gives the headers, and each later row is zipped with them, so a short row
        // lacks the trailing keys.
        return rows.Skip(1).Select(r => rows[0].Zip(r).ToDictionary(c => c.First, c => c.Second)).ToList();
    }

    /// <summary>The rows of an export, by scrip description.</summary>
    public Dictionary<string, Dictionary<string, string>> ExportedOrders() =>
        Grid(Export()).ToDictionary(r => r["Scrip Description"]);
}

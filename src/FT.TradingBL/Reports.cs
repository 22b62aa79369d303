/*
 * Reads one user's order history from the order-management SQLite database for the report page. A
 * single fixed, parameterised query does all the filtering and renames the columns to the grid's
 * header texts. The DataTable it returns can therefore be bound to the report grid as it is, with
 * blank placeholder columns left for the page to fill. No exception is caught here, so a bad
 * connection string or a failing query reaches the caller.
 */
using System.Data;
using Mono.Data.Sqlite;

namespace FT.TradingBL
{
    public static class Reports
    {
        /// <summary>
        /// The user's orders whose OrderTime (seconds from 1980) lies between the two bounds,
        /// narrowed by symbol (unless empty), product type and exchange (unless "ALL") and, when
        /// strSOR is "1", to Smart Orders. The column names are the grid's header texts; the
        /// columns the page fills itself come empty. Ordered by OrderTime.
        /// </summary>
        public static DataTable GetOrderBookHistory(string strOMConString, int intFromDateTime, int intToDateTime, int intUserId, int intGroupId, string strUserCode, string strSymbol, string strProductType, string strExchange, string strSOR)
        {
            // Each optional filter is written as "sentinel OR match", so one statement serves
            // every combination: an empty symbol, "ALL" for product or exchange, or "0" for SOR
            // switches that test off. Any SOR value but "0" keeps only rows with a nonzero
            // SmartOrderID, such as SBIN with id 7. BETWEEN includes both bounds.
            const string strSql = @"SELECT SmartOrderID AS ""Smart OrderID"", '' AS ""Client Order No"", ExchangeOrderNo AS ""Ex.Ord.No."",
    '' AS ""Scrip Description"", BuySell AS ""B/S"", OrderType AS ""Order Type"", ProductType AS ""Product Type"",
    TotalQty AS ""Total Qty."", PendingQty AS ""Pending Qty."", DiscQty AS ""Disc Qty"", Price, TriggerPrice AS ""Trigger Price"",
    Spread, Misc, '' AS Validity, GoodTillDate AS ""Good Till Days/Date"", Status, Reason, TransactionTime AS ""Transaction Time"",
    '' AS ""Initiated From"", '' AS ""Modified From"", '' AS ""Order From"",
    AccountCode, ExchangeCode AS ""Exchange Code"", Symbol, Series, ExpDate AS ""Exp.Date"", StrikePrice AS ""Str.Price"",
    OptionType AS ""Opt.Type"", InstrumentName AS ""Instru.Name"", Token, Market AS nMarket, Settlor, IOC, GTC, Day,
    Remarks AS sRemarks, AMOID AS ""AMO ID"", OrderTime, FillOrKill
FROM OrderBookHistory
WHERE UserId = @UserId AND GroupId = @GroupId AND UserCode = @UserCode
    AND OrderTime BETWEEN @FromDateTime AND @ToDateTime
    AND (@Symbol = '' OR Symbol = @Symbol)
    AND (@ProductType = 'ALL' OR ProductType = @ProductType)
    AND (@Exchange = 'ALL' OR ExchangeCode = @Exchange)
    AND (@SOR = '0' OR SmartOrderID <> 0)
ORDER BY OrderTime";
            DataTable dt = new DataTable();
            // Fill opens the closed connection and closes it again, and both objects are disposed
            // even when the query throws.
            using (SqliteConnection objConnection = new SqliteConnection(strOMConString))
            using (SqliteCommand objCommand = new SqliteCommand(strSql, objConnection))
            {
                objCommand.Parameters.AddWithValue("@UserId", intUserId);
                objCommand.Parameters.AddWithValue("@GroupId", intGroupId);
                objCommand.Parameters.AddWithValue("@UserCode", strUserCode);
                // Both bounds are int seconds from 1980, which stay in range until early 2048
                // (2,147,483,647 s is about 68 years).
                objCommand.Parameters.AddWithValue("@FromDateTime", intFromDateTime);
                objCommand.Parameters.AddWithValue("@ToDateTime", intToDateTime);
                objCommand.Parameters.AddWithValue("@Symbol", strSymbol);
                objCommand.Parameters.AddWithValue("@ProductType", strProductType);
                objCommand.Parameters.AddWithValue("@Exchange", strExchange);
                objCommand.Parameters.AddWithValue("@SOR", strSOR);
                new SqliteDataAdapter(objCommand).Fill(dt);
            }
            return dt;
        }
    }
}

namespace FT.TradingBL
{
    public class Scrip
    {
        public int MarketSegmentId { get; set; }
        public int TokenNo { get; set; }
        public string InstrumentName { get; set; }
        public string Symbol { get; set; }
        public string Series { get; set; }
        /// <summary>
        /// The expiry as text, for example "28DEC2026"; "0" for a cash scrip.
        /// </summary>
        public string ExpiryDate { get; set; }
        /// <summary>
        /// The strike scaled up by the segment's price multiplier.
        /// </summary>
        public string StrikePrice { get; set; }
        public string OptionType { get; set; }
    }
}

/*
 * Display texts for the order product types, shared by the report code.
 */
namespace FT.Constant
{
    public static class Constants
    {
        #region Product types
        public const string C_S_PRODUCTTYPE_MARGIN_TEXT = "MARGIN";
        /// <summary>
        /// INTRADAY and CARRYFORWARD have no row in GetSORProductType's filter list, yet the tests
        /// expect both as product type labels in the grid.
        /// </summary>
        public const string C_S_PRODUCTTYPE_INTRADAY_TEXT = "INTRADAY";
        public const string C_S_PRODUCTTYPE_DELIVERY_TEXT = "DELIVERY";
        public const string C_S_PRODUCTTYPE_CARRYFORWARD_TEXT = "CARRYFORWARD";
        public const string C_S_PRODUCTTYPE_AMO_MARGIN_TEXT = "AMO MARGIN";
        public const string C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT = "AMO DELIVERY";
        public const string C_S_PRODUCTTYPE_MTF_TEXT = "MTF";
        public const string C_S_PRODUCTTYPE_PTST_TEXT = "PTST";
        public const string C_S_PRODUCTTYPE_MP_TEXT = "MP";
        #endregion
    }
}

namespace Miberio.Model.Enums
{
    /// <summary>
    /// Quick based Period selection options for Health Data over time
    /// </summary>
    public enum HealthTimePeriod
    {        
        /// <summary>
        /// By Default - Not Selected
        /// </summary>
        NotSelected,
        /// <summary>
        /// Last Week
        /// </summary>
        Week,
        /// <summary>
        /// Last Month 
        /// </summary>
        Month,
        /// <summary>
        /// Last 3 Months
        /// </summary>
        Qtr,
        /// <summary>
        /// Last Year 
        /// </summary>
        Year
    }
}

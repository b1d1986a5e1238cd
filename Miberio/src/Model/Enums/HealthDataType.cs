namespace Miberio.Model.Enums
{
    /// <summary>
    /// Health Data Grouping type - eg: Graph or by Day
    /// </summary>
    public enum HealthDataType
    {        
        /// <summary>
        /// Meta Data should be displayed in graph form
        /// </summary>
        Graph,
        /// <summary>
        /// Meta Data should be displayed by daily
        /// </summary>
        ByDay
    }
}

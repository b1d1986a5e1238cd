namespace SelviTro
{
    /// <summary>
    /// These strings are the values stored in Tracker.Encoding.
    /// </summary>
    public sealed class TrackerEncoding
    {
        public const string DECIMAL = "decimal";    // a double
        public const string JSON = "json";          // Unformatted JSON-encoded data
        public const string IMAGE = "image";        // A graphical image
        public const string TEXT = "text";   // Encoded in the value as a string
        /// <summary>
        /// Unlike the other values here, this one is capitalised.
        /// </summary>
        public const string COUNTED = "Counted";    // True if it has a value of 1 encoded as a double, false if a string
    }
}

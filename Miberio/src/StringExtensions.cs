namespace Miberio
{
    /// <summary>
    /// String helpers of the messages service.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The text of source between the first start marker and the end marker after it; the rest of
        /// source when no end marker follows, and an empty string when there is no start marker.
        /// "a[IMAGE]b.jpg[/IMAGE]" with "[IMAGE]" and "[/IMAGE]" gives "b.jpg".
        /// </summary>
        public static string Between(this string value, string source, string start, string end)
        {
            var from = source.IndexOf(start);
            if (from < 0)
                return string.Empty;
            from += start.Length;
            var to = source.IndexOf(end, from);
            return to < 0 ? source.Substring(from) : source.Substring(from, to - from);
        }
    }
}

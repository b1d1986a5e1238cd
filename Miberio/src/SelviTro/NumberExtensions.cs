/*
 * Tests whether a boxed value is one of the built-in integer or floating-point types or decimal;
 * null, char, bool and every other type give false.
 */
namespace SelviTro
{
    public static class NumberExtensions
    {
        public static bool IsNumber(this object value)
        {
            return value is sbyte
                    || value is byte
                    || value is short
                    || value is ushort
                    || value is int
                    || value is uint
                    || value is long
                    || value is ulong
                    || value is float
                    || value is double
                    || value is decimal;
        }
    }
}

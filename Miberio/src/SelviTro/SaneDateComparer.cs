/*
 * Orders DateTime values by instant rather than by raw ticks, converting both sides to UTC first
 * so that Local and Utc values compare correctly; ToUniversalTime treats Unspecified values as
 * local.
 */
using System;
using System.Collections.Generic;

namespace SelviTro
{
    public class SaneDateComparer : IComparer<System.DateTime>
    {
        public static SaneDateComparer Default { get; } = new SaneDateComparer();

        public int Compare(DateTime x, DateTime y)
        {
            x = x.ToUniversalTime();
            y = y.ToUniversalTime();
            return x.CompareTo(y);
        }
    }

    /// <summary>
    /// Sorts newest first.
    /// </summary>
    public class SaneDateComparerReverse : IComparer<System.DateTime>
    {
        public static SaneDateComparerReverse Default { get; } = new SaneDateComparerReverse();

        public int Compare(DateTime x, DateTime y)
        {
            x = x.ToUniversalTime();
            y = y.ToUniversalTime();
            // The arguments are swapped, which gives descending order.
            return y.CompareTo(x);
        }
    }
}

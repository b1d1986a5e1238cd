using System;

namespace Miberio.Model.Enums
{
    /// <summary>
    /// Bucket Type: How to record meta data over time
    /// </summary>
    public enum BucketType { DayBucket, MonthBucket, QuarterBucket, YearBucket };
}

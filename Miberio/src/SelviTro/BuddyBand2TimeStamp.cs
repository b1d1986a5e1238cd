using System;

namespace SelviTro
{
    /// <summary>
    /// The band's clock counts seconds from 2000-01-01 00:00, and takes its dates as year-2000,
    /// zero-based month and zero-based day, as the sync request sends them. All zeros give 0.
    /// </summary>
    public static class BuddyBand2TimeStamp
    {
        private static readonly DateTime epoch = new DateTime(2000, 1, 1, 0, 0, 0);

        public static int osal_time(int year, int month, int day, int hour, int minute, int second)
        {
            DateTime when = new DateTime(2000 + year, 1 + month, 1 + day, hour, minute, second);
            return (int)(when - epoch).TotalSeconds;
        }
    }
}

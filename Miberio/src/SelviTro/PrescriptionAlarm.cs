using System;

namespace SelviTro
{
    /// <summary>
    /// One dose alarm of a prescription schedule: the time of day and the days (one bit each) it
    /// rings on.
    /// </summary>
    public class PrescriptionAlarm
    {
        public ushort DayMask { get; set; }
        public ushort Hour { get; set; }
        public ushort Minute { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace Miberio.Model.Entities
{
    /// <summary>
    /// One kind of data the user records (a tracker): its name, whether it is a health tracker or a
    /// continuous series, its numeric range and units, and the server's ids for it (SoapMetaData:
    /// devicetype, datapos, datatype).
    /// </summary>
    public class DataType
    {
        public string Description { get; set; }
        public bool IsHealthTracker { get; set; }
        public bool IsContinuous { get; set; }
        public NumericMetaData NumericMetaData { get; set; }
        public Dictionary<string, string> SoapMetaData { get; set; } = new Dictionary<string, string>();
    }

    public class NumericMetaData
    {
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public int DecimalPlaces { get; set; }
        public string Units { get; set; }
        public List<TrackerZone> Zones { get; set; }
    }
}

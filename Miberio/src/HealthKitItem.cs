/*
 * Holds one health data item's settings: its identifier, display data, link fields and read/write
 * access flags. HKID can be set only through the constructor that takes it. Convert holds a
 * function from a day's metadata to a dynamic value, supplied by whoever builds the item.
 */
using System;
using Miberio.Model.Entities;

namespace Miberio
{
    public class HealthKitItem
    {
        public HealthKitItem() { }
        public HealthKitItem(string hkId)
        {
            HKID = hkId;
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public string HKID { get; private set; }
        public string Image { get; set; }
        public string DataType { get; set; }
        public string LinkedTo { get; set; }
        public string LinkedFrom { get; set; }
        public bool RequestedAccess { get; set; }
        public bool CanRead { get; set; }
        public bool CanWrite { get; set; }

        public bool IsReading { get; set; }
        public bool IsWriting { get; set; }

        public Func<DayMetaData, dynamic> Convert { get; set; }
    }
}

/*
 * Carries one logged reading: its log time, device type, up to six decimal values, raw text, a
 * UID, a data type and a position mask.
 */
using System;


namespace Miberio.Model.Entities
{
    public class DataPayload
    {
        public DateTime LogDate { get; set; }

        public int DeviceType { get; set; }

        public decimal Data1 { get; set; }

        public decimal Data2 { get; set; }

        public decimal Data3 { get; set; }

        public decimal Data4 { get; set; }

        public decimal Data5 { get; set; }

        public decimal Data6 { get; set; }

        public String RawData { get; set; }

        public int UID { get; set; }

        public int DataType { get; set; }

        public int DataPosMask { get; set; }

        public DataPayload()
        {
        }
    }

}

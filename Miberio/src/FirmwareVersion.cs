/*
 * Plain data for one firmware release. The upgrade logs its Code and passes the whole record to
 * the firmware fetch.
 */
using SelviTro;

namespace Miberio
{
    public class FirmwareVersion
    {
        public int Code;
        public string Summary;
        public string Filename;
        public FirmwareDeviceType DeviceType;
    }
}

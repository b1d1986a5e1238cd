/*
 * Numeric codes for two device types; no member has the value zero.
 */
using Newtonsoft.Json;


namespace SelviTro {
  public enum FirmwareDeviceType : int
  {
   BUDDYBAND2 = 1,
   PUFFCLICKER = 2,
  }
 
}

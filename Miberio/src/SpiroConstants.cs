/*
 * Holds the spirometer's Bluetooth service and characteristic identifiers, builds a source string
 * from a device id, and compares letter grades.
 */
using System;
using Xamarin.Forms;
using SelviTro;

namespace Miberio {


  public class SpiroConstants {
    public static Guid peakflow_svc = BluetoothExtensions.AsGuid("ff12");
    public static Guid pfchar_w = BluetoothExtensions.AsGuid("ff01");
    public static Guid pfchar_r = BluetoothExtensions.AsGuid("ff02");

    public static ServiceDescriptor svc1 = new ServiceDescriptor() {
      Service = peakflow_svc, Characteristics=new Guid[] { pfchar_r, pfchar_w }
    };

    public static string SourceFromId(string device_id) {
      return $"spirometer/contec-sp80b/{device_id}";
    }

    /// <summary>
    /// Lower letters rank better: 'F' accepts anything, 'U' accepts 'U' or 'A' to 'E', otherwise g
    /// must be at or before r, e.g. ('B','C') is true.
    /// </summary>
    public static bool gradeBetterThanOrEqual(char g, char r) {
      if (r == 'F')
        return true;
      if (r == 'U')
        return (g == 'U' || g <= 'E');
      return (r <= 'E' && g <= r);
    }
  }
}

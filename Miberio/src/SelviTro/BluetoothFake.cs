/*
 * Bluetooth manager that reports no support, returns null instead of opening a core, and does
 * nothing on shutdown.
 */
using SelviTro;

namespace SelviTro
{
    public class BluetoothFake : IBluetoothManager
    {
        public IBluetoothCore openBluetooth(string module_name, IBluetoothDelegate user, bool lockout)
        {
            return null;
        }

        public bool isBluetoothSupported()
        {
            return false;
        }

        public void Shutdown()
        {
        }
    }
}

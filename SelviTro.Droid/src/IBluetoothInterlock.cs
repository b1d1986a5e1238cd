/*
 * Callbacks reporting Bluetooth turning active or inactive, and requesting a named permission.
 */
namespace SelviTro.Droid
{
    public interface IBluetoothInterlock
    {
        void bluetoothActive();
        void bluetoothNotActive();
        void requestBluetoothPermission(string permission);
    }
}

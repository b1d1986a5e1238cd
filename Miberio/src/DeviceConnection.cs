/*
 * Four transports a device may use: Bluetooth, audio, pogo and USB.
 */
namespace Miberio
{
	public enum DeviceConnection
	{
        Bluetooth,
        Audio,
        Pogo,
        Usb
	}
}

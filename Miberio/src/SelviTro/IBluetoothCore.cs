using System;

namespace SelviTro
{
    /// <summary>
    /// The platform Bluetooth LE connection. Results come back through IBluetoothDelegate, not as
    /// return values.
    /// </summary>
    public interface IBluetoothCore
    {
        /// <summary>
        /// Ends the session. Get a new core from IBluetoothManager.openBluetooth before using
        /// Bluetooth again.
        /// </summary>
        void closeBluetooth();
        /// <summary>
        /// Devices that are found are reported through deviceDiscovered, and failures through
        /// discoveryFailed.
        /// </summary>
        void startScanning();
        /// <summary>
        /// The three descriptors are the services to use on the device. The result comes as
        /// deviceConnected or deviceNotConnected.
        /// </summary>
        void connectDevice(Guid identifier, ServiceDescriptor svc1, ServiceDescriptor svc2 = null, ServiceDescriptor svc3 = null);
        /// <summary>
        /// Used after failing to connect, when we disconnect, when the BT goes and we are not scanning, etc.
        /// </summary>
        void resetToIdle();

        /// <summary>
        /// Starting notifying on the characteristic, might be true or might want to be false one day. Sysnc,dosometing would return bool or we add a delgate call to the caller for success/failue ios, dunno.
        /// For och evidence this resulted in write failures as the new delegate reappeared just in time. I dont know why. Could be timing related due to delegate switches..
        /// </summary>
        /// <param name="characteristic"></param>
        void startNotifying(Guid characteristic);
        /// <summary>
        /// Asynchronous. The value comes back through dataReceived for this characteristic.
        /// </summary>
        void readCharacteristic(Guid characteristic);

        /// <summary>
        /// Sems to be possible to get write errors after a switch delegate. I notice on the JS the delegate change message made it through and the device responded to a message in the old delegagte array
        /// I'm not sure why because doesnt that break the JS abstraction in the first place. there is no current work suggesting the correct transport mechanics so expect hanges and updates.
        /// </summary>
        /// <param name="characteristic"></param>
        /// <param name="data"></param>
        void writeCharacteristic(Guid characteristic, Byte[] data);

        /// <summary>
        /// This returns the GUID of the current connected device (or null, if not connected)
        /// </summary>
        /// <returns></returns>
        Guid getConnectedDevice();

        /// <summary>
        /// Its bad for device authorisation if you dont have bluetooth permissions - on iOS this is called Authorisation. (I think location on Android is the same?)
        /// </summary>
        /// <returns>false if we already have the right setting, or true if we need the user's permission to change this from any other setting (you will be buggered if they select never)</returns>
        bool notAuthorized();

        /// <summary>
        /// We are not powered when the bluetooth device is off, our power sources failed (NFC, for example), etc.
        /// </summary>
        /// <returns>false until the device is powered, then true.</returns>
        bool notPowered();

        /// <summary>
        /// In Android we need to swtich on LOCATION services - dont switch off for 10 minutes (times out occasionally) but you can switch it off unless your developer - use diff library, I think is what I have learned after a bit of messing around.
        /// Not implemented in iOS and will assert if called, this is for permission engine only.
        /// </summary>
        /// <returns>true if we are on android and we have no location services enabvled and we requested, requires extra parameter to existing API, there is no way to do this automatically using Essentials only..</returns>
        bool locationRequiredAndNotEnabled();

        /// <summary>
        /// Search for the device in the device list by name, returning the GUID for actual use in a connectDevice. Not yet implemented and will assert if called.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        Guid getPairedDeviceByName(String name);

        /// <summary>
        /// Not actually used except it could reinitalise if broken, I think. Or maybe we call it after parameter change.
        /// </summary>
        void reInitialise();
    }
}

using System;

namespace SelviTro
{
    /// <summary>
    /// Callbacks from IBluetoothCore. They may come on a Bluetooth thread, not on the UI thread.
    /// </summary>
    public interface IBluetoothDelegate
    {
        /// <summary>
        /// The rssi is signal strength in dBm, where values nearer zero mean the device is closer.
        /// </summary>
        void deviceDiscovered(Guid identifier, String name, Guid[] services, Byte[] manufacturer, int rssi);
        /// <summary>
        /// Scanning stopped without a result. Call resetToIdle before trying again.
        /// </summary>
        void discoveryFailed();
        /// <summary>
        /// Called after connectDevice succeeds. Notifying can be started from here.
        /// </summary>
        void deviceConnected();
        /// <summary>
        /// connectDevice failed without ever connecting, which is not the same as
        /// deviceDisconnected.
        /// </summary>
        void deviceNotConnected();
        /// <summary>
        /// A connection that was working has dropped.
        /// </summary>
        void deviceDisconnected();

        /// <summary>
        /// Data was received. We maybe should change the headers from notification headers to characteristics only, because dataSent is also used for read data, but you never know, maybe there are implications with other device types
        /// </summary>
        /// <param name="characteristic"></param>
        /// <param name="data"></param>
        void dataReceived(Guid characteristic, Byte[] data);

        /// <summary>
        /// We never noticed dataSent working properly.
        /// </summary>
        /// <param name="characteristic"></param>
        void dataSent(Guid characteristic);
        /// <summary>
        /// Comes after startNotifying once the descriptor write is done. Notifications only arrive
        /// after this.
        /// </summary>
        void descriptorWriteCompleted(Guid characteristic);
    }
}

/*
 * Declares a band contract like IBuddyBand but with its own data and status types. It adds
 * disconnecting, reading device values, sending messages, and storing and reading firmware.
 */
using System;
using Miberio.Model.Entities;

namespace Miberio.Interfaces
{
    public interface IBuddyBand2
    {
        Guid GetCurrentBand();
        BuddyBand2Data GetSettings();
        void SetSettings(BuddyBand2Data new_settings);
        void ConnectToBand(Guid band);
        void ConnectToBand(IBluetoothCore handle);
        /// <summary>
        /// Unlike the void connect calls, disconnecting by handle returns a bool.
        /// </summary>
        bool DisconnectFromBand(IBluetoothCore handle);
        BuddyBand2Status GetStatus();
        void PingBuddyBand2();
        int GetVersion();
        int GetCalories();
        int GetLatestActivityTime();
        int GetBattery();
        void SendDisconnectMessage();
        void SendUpdateMessage();
        bool IsConnected();
        /// <summary>
        /// Firmware goes in as a version number plus raw bytes; a separate built-in version and
        /// image are read through GetBuiltinFirmwareVersion and GetBuiltinFirmware.
        /// </summary>
        void SaveFirmware(int new_version, byte[] new_firmware);
        byte[] GetFirmware();
        int GetBuiltinFirmwareVersion();
        byte[] GetBuiltinFirmware();
    }
}

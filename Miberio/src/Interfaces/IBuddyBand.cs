/*
 * Declares operations on a band: reading its Guid, status and settings, replacing settings,
 * connecting by Guid or Bluetooth handle, and pinging.
 */
using System;
using Miberio.Model.Entities;

namespace Miberio.Interfaces
{
    public interface IBuddyBand
    {
        Guid GetCurrentBand();
        BuddyBandData GetSettings();
        void SetSettings(BuddyBandData new_settings);
        void ConnectToBand(Guid band);
        void ConnectToBand(IBluetoothCore handle);
        BuddyBandStatus GetStatus();
        void PingBuddyBand();
    }
}

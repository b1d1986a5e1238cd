using System;
using System.Threading.Tasks;
using SelviTro;
using Xamarin.Forms;

namespace Miberio
{
    /// <summary>
    /// A collection of methods that are provides a way to customise instances of the BB2 UI.
    /// </summary>
    public interface IBuddyBand2UIDelegate : IStateMachineDelegate
    {
        /// <summary>Gets the "Normal" name for this device. Displayed to the user.</summary>
        string DeviceName();

        /// <summary>Gets the device type. "HL7", "BB", etc</summary>
        string DeviceType();

        /// <summary>Whenever the device requires a bond when connecting</summary>
        bool UseBonding();

        /// <summary>The URL for the image or file to be used during the Identify stage</summary>
        string IdentifyImage();

        /// <summary>The URL for the image or file to be used during the "connecting to..." stage of the connection.</summary>
        string ConnectingImage();

        /// <summary>URL to contact us when we can't pair</summary>
        string PairingHelpUrl();

        /// <summary>
        /// Sets the active device if this type.
        /// </summary>
        /// <param name="device">Device.</param>
        void SetActiveDevice(BuddyBand2HardwareSettings device);

        /// <summary>
        /// Gets the active device of this type.
        /// </summary>
        /// <returns>The active device.</returns>
        BuddyBand2HardwareSettings GetActiveDevice();

        /// <summary>
        /// Clears the active device.
        /// </summary>
        void ClearActiveDevice();

        /// <summary>
        /// Determines if the manufacture data stored in this byte[] is the right form for this sort of device
        /// </summary>
        /// <param name="manu">Manu.</param>
        DiscoveredBuddyBand2 CheckDevice(byte[] manu);

        /// <summary>
        /// Whenever the connection has reached a place where it needs to call onStateMachineCheck() on its delegate.
        /// </summary>
        bool RunStateCheck();

        /// <summary>
        /// If the BB2 comes up in a boot state meaning it's rebooted itself, this is called.
        /// </summary>
        void Reboot();

        /// <summary>
        /// Method to override to provide a instruction screen that shows how to get the device into connectable mode.
        /// </summary>
        /// <returns>The instruction view.</returns>
        /// <param name="done_action">Done action.</param>
        View GetInstructionView(Action done_action);

        /// <summary>
        /// Gets the firmware binary for this particular device version
        /// </summary>
        /// <returns>The firmware.</returns>
        /// <param name="f">F.</param>
        Task<byte[]> GetFirmware(FirmwareVersion f);
    }
}

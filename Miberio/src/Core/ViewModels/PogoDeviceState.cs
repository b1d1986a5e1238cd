/*
 * Moves the view model's Pogo SubState through its stages. A connection leads to DOWNLOADING, and
 * a successful download leads to DOWNLOADED. A matching USB plug on top of either stage leads to
 * its _PLUGGED twin, unplugging steps back, and a disconnect or a failed download goes to
 * DISCONNECTED. Overridable hooks tell a subclass when the Pogo and then the device become ready.
 * Because SubState lives on the view model, it carries over from one step to the next.
 */
using System;

namespace Miberio.Core.ViewModels
{
    /// <summary>
    /// A step that talks to a USB device through the Pogo: PogoForegroundViewModel hands it the
    /// Pogo's events. Once the Pogo is connected its script is downloaded; the Pogo is ready when the
    /// download is done, and the device is ready when it is also plugged in.
    /// </summary>
    public class PogoDeviceState : DeviceState
    {
        public PogoDeviceState(PogoForegroundViewModel model, string name) : base(model, name)
        {
        }

        PogoForegroundViewModel PogoModel
        {
            get { return (PogoForegroundViewModel)RawModel; }
        }

        public bool IsPogoReady()
        {
            return PogoModel.SubState == PogoSubState.DOWNLOADED || PogoModel.SubState == PogoSubState.DOWNLOADED_PLUGGED;
        }

        public bool IsDeviceReady()
        {
            return PogoModel.SubState == PogoSubState.DOWNLOADED_PLUGGED;
        }

        public virtual void OnPogoConnected()
        {
            PogoModel.SubState = PogoSubState.DOWNLOADING;
            // DOWNLOADING is set before the download starts, so a plug that arrives meanwhile is
            // recorded as DOWNLOADING_PLUGGED.
            PogoModel.Pogo.download(PogoModel.Descriptor.Script);
        }

        public virtual void OnPogoDisconnected()
        {
            PogoModel.SubState = PogoSubState.DISCONNECTED;
        }

        public virtual void OnPogoUSBConnected(ushort vid, ushort pid)
        {
            // When a descriptor is set, a device whose vid or pid differs from it is ignored; with
            // no descriptor, any device counts.
            if (PogoModel.Descriptor != null && (vid != PogoModel.Descriptor.Vid || pid != PogoModel.Descriptor.Pid))
                return;
            // Plugging in while disconnected, or while already plugged, changes nothing.
            if (PogoModel.SubState == PogoSubState.DOWNLOADED)
            {
                PogoModel.SubState = PogoSubState.DOWNLOADED_PLUGGED;
                OnDeviceReady();
            }
            else if (PogoModel.SubState == PogoSubState.DOWNLOADING)
                PogoModel.SubState = PogoSubState.DOWNLOADING_PLUGGED;
        }

        public virtual void OnPogoUSBDisconnected()
        {
            // Kept as a separate public method so a subclass that overrides this handler can still
            // call the default behaviour.
            DefaultUSBDisconnected();
        }

        public void DefaultUSBDisconnected()
        {
            // Unplugging keeps the download progress and drops only the plugged part; in any other
            // stage it does nothing.
            if (PogoModel.SubState == PogoSubState.DOWNLOADED_PLUGGED)
                PogoModel.SubState = PogoSubState.DOWNLOADED;
            else if (PogoModel.SubState == PogoSubState.DOWNLOADING_PLUGGED)
                PogoModel.SubState = PogoSubState.DOWNLOADING;
        }

        public virtual void OnPogoDownloadComplete(bool status)
        {
            if (!status)
            {
                // A failed download falls back to DISCONNECTED, and none of the hooks are called.
                PogoModel.SubState = PogoSubState.DISCONNECTED;
                return;
            }
            // If the device was plugged in during the download, SubState becomes
            // DOWNLOADED_PLUGGED and OnDownloadComplete, OnPogoReady and OnDeviceReady run in that
            // order; if not, only the first two run.
            bool plugged = PogoModel.SubState == PogoSubState.DOWNLOADING_PLUGGED;
            PogoModel.SubState = plugged ? PogoSubState.DOWNLOADED_PLUGGED : PogoSubState.DOWNLOADED;
            OnDownloadComplete();
            OnPogoReady();
            if (plugged)
                OnDeviceReady();
        }

        public virtual void OnPogoDataReceived(byte[] data)
        {
        }

        public virtual void OnDownloadComplete()
        {
        }

        public virtual void OnPogoReady()
        {
        }

        public virtual void OnDeviceReady()
        {
        }
    }
}

using Miberio.Core.Interfaces;
using Miberio.Interfaces;

namespace Miberio.Core.ViewModels
{
    /// <summary>
    /// Holds a script string and a USB vendor and product id pair. Nothing in this file reads it.
    /// </summary>
    public class PogoDescriptor
    {
        public string Script;
        public ushort Vid;
        public ushort Pid;
    }

    /// <summary>
    /// Adds a Pogo connection to the device screen. The connection is opened on entering a
    /// PogoDeviceState and closed on entering any other kind of state. It is passed to the manager
    /// as its delegate, so the manager's Pogo callbacks come back here. Each callback is forwarded
    /// to the current state.
    /// </summary>
    public abstract class PogoForegroundViewModel : ForegroundDeviceViewModel, IPogoDelegate
    {
        IPogoManager _pogo_manager;
        public PogoSubState SubState;
        public PogoDescriptor Descriptor;

        public PogoForegroundViewModel(IPogoManager pogo, INavigator nav, IAuthenticationService auth, IHealthDataService upload, string device_name) : base(nav, auth, upload, device_name)
        {
            SubState = PogoSubState.DISCONNECTED;
            _pogo_manager = pogo;
            Pogo = null;
        }


        #region Properties

        public IPogoCore Pogo { get; private set; }

        #endregion

        /// <summary>
        /// This does nothing if a connection is already open, so back-to-back Pogo states share one
        /// connection instead of reopening it.
        /// </summary>
        void startPogo()
        {
            if (Pogo == null)
                Pogo = _pogo_manager.openPogo(DeviceName, this);
        }

        /// <summary>
        /// After closing, Pogo is cleared, so a later startPogo opens a new connection.
        /// </summary>
        void stopPogo()
        {
            if (Pogo != null)
            {
                Pogo.closePogo();
                Pogo = null;
            }
        }

        public override void LeftState (BaseDeviceState state)
        {
            base.LeftState (state);
        }

        /// <summary>
        /// The connection is opened or closed before base.EnteredState, so the new state's
        /// StateStarted already sees Pogo in its final condition.
        /// </summary>
        public override void EnteredState (BaseDeviceState state)
        {
            if (state as PogoDeviceState == null)
                stopPogo ();
            else
                startPogo ();
            base.EnteredState (state);
        }

        /// <summary>
        /// The Pogo connection is closed first, then the base class cancels the state timer.
        /// </summary>
        public override void Cleanup ()
        {
            stopPogo ();
            base.Cleanup ();
        }

        /// <summary>
        /// Each callback below does nothing when no state is current. Otherwise it passes the event
        /// to the current state's matching handler.
        /// </summary>
        public void PogoConnected()
        {
            if (CurrentState!=null)
                (CurrentState as PogoDeviceState).OnPogoConnected ();
        }

        public void PogoDisconnected()
        {
            if (CurrentState!=null)
                (CurrentState as PogoDeviceState).OnPogoDisconnected ();
        }

        public void PogoUSBConnected(ushort vid, ushort pid)
        {
            if (CurrentState!=null)
                (CurrentState as PogoDeviceState).OnPogoUSBConnected (vid, pid);
        }

        public void PogoUSBDisconnected()
        {
            if (CurrentState!=null)
                (CurrentState as PogoDeviceState).OnPogoUSBDisconnected ();
        }

        public void PogoDownloadComplete(bool status)
        {
            if (CurrentState!=null)
                (CurrentState as PogoDeviceState).OnPogoDownloadComplete (status);
        }

        public void PogoDataReceived(byte[] data)
        {
            if (CurrentState!=null)
                (CurrentState as PogoDeviceState).OnPogoDataReceived (data);
        }
    }
}

/*
 * openPogo takes a module name and a delegate and returns an IPogoCore handle; the delegate gets
 * callbacks for connect and disconnect, USB attach with vendor and product ids, download
 * completion and received data.
 */
using System;

namespace Miberio
{
    public interface IPogoDelegate
    {
        void PogoConnected();
        void PogoDisconnected();
        void PogoUSBConnected(UInt16 vid, UInt16 pid);
        void PogoUSBDisconnected();
        void PogoDownloadComplete(bool status);
        void PogoDataReceived(byte[] data);
    }

    public interface IPogoManager
    {
        IPogoCore openPogo(string module_name, IPogoDelegate user);
    }
}

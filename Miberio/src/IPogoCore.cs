/*
 * A handle on an opened pogo module that downloads scripts, runs data or named events, checks
 * connections and closes.
 */
namespace Miberio
{
    public interface IPogoCore
    {
        void closePogo();
        bool download(string script);
        bool run(byte[] data, uint offset);
        bool runEvent(string ev, byte[] data, uint offset);
        bool isPogoConnected();
        uint isUsbConnected();
    }
}

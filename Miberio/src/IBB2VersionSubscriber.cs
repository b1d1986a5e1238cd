/*
 * Signals a change in the available BB2 version without passing the version itself.
 */
namespace Miberio
{
    public interface IBB2VersionSubscriber
    {
        void BB2AvailableVersionChanged();
    }
}

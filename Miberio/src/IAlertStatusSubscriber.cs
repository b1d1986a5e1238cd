/*
 * A single no-argument callback for objects told of alert status changes.
 */
namespace Miberio
{
    public interface IAlertStatusSubscriber
    {
        void AlertStatusChanged();
    }
}

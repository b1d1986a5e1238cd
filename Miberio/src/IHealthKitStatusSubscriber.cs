/*
 * HealthKit status callback; no status is passed, so read it separately.
 */
namespace Miberio
{
    public interface IHealthKitStatusSubscriber
    {
        void HealthKitStatusChanged();
    }
}

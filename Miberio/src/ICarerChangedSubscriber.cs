/*
 * The callback takes no arguments, so implementers reload carer data themselves.
 */
namespace Miberio
{
    public interface ICarerChangedSubscriber
    {
        void CarersChanged();
    }
}

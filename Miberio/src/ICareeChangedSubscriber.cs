/*
 * The callback takes no arguments, so implementers reload caree data themselves.
 */
namespace Miberio
{
    public interface ICareeChangedSubscriber
    {
        void CareesChanged();
    }
}

/*
 * BB2StatusChanged passes nothing, so implementers query the current status themselves.
 */
namespace Miberio
{
    public interface IBB2StatusSubscriber
    {
        void BB2StatusChanged();
    }
}

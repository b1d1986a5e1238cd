/*
 * Declares one callback subscribers implement to be told of prescription updates.
 */
namespace Miberio
{
    public interface IPrescriptionUpdatedSubscriber
    {
        void PrescriptionUpdated();
    }
}

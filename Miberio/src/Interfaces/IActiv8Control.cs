/*
 * A control contract with a single parameterless Reset operation.
 */
namespace Miberio.Interfaces
{
    public interface IActiv8Control
    {
        void Reset();
    }
}

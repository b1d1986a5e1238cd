/*
 * DayUpdated carries no date, so implementers read the day themselves.
 */
namespace Miberio
{
    public interface IDaySubscriber
    {
        void DayUpdated();
    }
}

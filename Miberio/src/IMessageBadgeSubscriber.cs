/*
 * Badge callback; IMiberio's ClearMessageBadge and IsMessageBadged read and reset the state.
 */
namespace Miberio
{
    public interface IMessageBadgeSubscriber
    {
        void MessageBadgeChanged();
    }
}

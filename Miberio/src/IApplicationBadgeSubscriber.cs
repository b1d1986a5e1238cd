/*
 * One parameterless callback, so implementers fetch the changed badge state themselves.
 */
namespace Miberio
{
    public interface IApplicationBadgeSubscriber
    {
        void ApplicationBadgeChanged();
    }
}

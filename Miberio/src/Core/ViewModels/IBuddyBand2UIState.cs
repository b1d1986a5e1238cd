/*
 * Declares one parameterless callback that is invoked when a status changes.
 */
namespace Miberio.Core.ViewModels
{
    public interface IBuddyBand2UIState
    {
        void BuddyBand2StatusChanged();
    }
}

/*
 * Base of the slide states: GetSlide returns the Forms view to show.
 */
using Xamarin.Forms;

namespace Miberio
{
    public interface IUIState
    {
        View GetSlide();
    }
}

/*
 * Declares a widget contract with a single appearance hook.
 */
using Xamarin.Forms;

namespace Miberio
{
    public interface IWidget2
    {
        void OnAppearing();
    }
}

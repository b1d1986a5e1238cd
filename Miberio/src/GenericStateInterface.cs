/*
 * Extends IUIState's GetSlide with the title, top and bottom text, image, content view and padding
 * of a two-button slide, plus one handler per button.
 */
using Xamarin.Forms;
using Thickness = Xamarin.Forms.Thickness;

namespace Miberio
{
    public interface GenericState : IUIState
    {
        string Button1Label { get; }
        string Button2Label { get; }
        string TitleText { get; }
        string TopText { get; }
        string BottomText { get; }
        string Image { get; }
        View Content { get; }
        void OnButton1();
        void OnButton2();
        Thickness SlidePadding { get; }
    }
}

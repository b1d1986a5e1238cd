using Xamarin.Forms;

namespace Miberio
{
    /// <summary>
    /// A dashboard tile laid out by span and refreshed when the date changes.
    /// </summary>
    public interface IWidget
    {
        /** get the number of spans this widget requires horizontally */
        int GetSpan();

        /*
        * Use this method to configure the updates for your widget
        * when the date changes.
        * Fetch the new data and update any labels
        */
        void DateChanged();

        /*
        * Called just before exiting a slide, so the widget can
        * remove any subscriptions it holds.
        */
        void CloseDown();
    }
}

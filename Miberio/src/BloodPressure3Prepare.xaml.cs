/*
 * A preparation panel that shows two localized captions and a help section that toggles on each
 * click. When the help opens, the panel finds the nearest enclosing ScrollView and scrolls until
 * the help is visible.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Vernacular;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BloodPressure3Prepare : StackLayout
    {
        /// <summary>
        /// Nearest ScrollView ancestor, cached after it is first found. If none exists it stays
        /// null, and opening the help does not scroll.
        /// </summary>
        private ScrollView s;

        public BloodPressure3Prepare()
        {
            Resources = Theme.GetResourceDictionary();

            InitializeComponent();

            _help_container.OnClickEvent += _help_container_OnClickEvent;

            _caption_gif.LabelList = new string[] { Catalog.GetString("Turn off your Blood Pressure3 Monitor."),
                                                    Catalog.GetString("Connect air hose (left side).")  };
        }

        private void _help_container_OnClickEvent(object sender, EventArgs e)
        {
            if (s == null)
            {
                // Walks up from the direct parent to the first ScrollView. The search runs only
                // while s is null, so it is tried again on later clicks.
                for (Element c = Parent; c != null; c = c.Parent)
                {
                    if (c is ScrollView)
                    {
                        s = (ScrollView)c; // cache
                        break;
                    }
                }
            }

            if (!_help_container.HelpVisible)
            {
                _help_container.HelpVisible = true;

                if (s != null)
                {
                    // allow animation to age then scroll
                    Task.Delay(100).ContinueWith(t =>
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await s.ScrollToAsync(_help_container, ScrollToPosition.MakeVisible, true);
                        });
                    });
                }
            }
            else
            {
                _help_container.HelpVisible = false;
            }
        }
    }
}

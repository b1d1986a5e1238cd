/*
 * Scrollable view that applies the theme's resources, builds its XAML layout, and leaves through
 * the shared app instance when its done button is clicked.
 */
using System;
using Xamarin.Forms;
using Vernacular;
using Vernacular.Xaml;

namespace Miberio
{
    public partial class PhoneStepCounterWarnings : ScrollView
    {
        public PhoneStepCounterWarnings()
        {
            // Assigned before InitializeComponent so the XAML can find theme resources while it
            // builds.
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();
            // _done exists only once InitializeComponent has run, so the handler is attached
            // afterwards.
            _done.Clicked += _done_Clicked;
        }

        void _done_Clicked(object sender, EventArgs e)
        {
            CommonApp.CurrentCommonApp.PopDirect();
        }
    }
}

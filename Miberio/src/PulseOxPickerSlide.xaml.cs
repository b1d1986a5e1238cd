/*
 * Offers two device buttons and runs the matching supplied action when one is tapped.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System;

using Vernacular;

namespace Miberio
{
    public partial class PulseOxPickerSlide : StackLayout
    {

        public PulseOxPickerSlide(Action po1, Action po2)
        {
            Resources = Theme.GetResourceDictionary();

            InitializeComponent();

            _pulseox1.Clicked += (sender, e) => { po1 (); };
            _pulseox2.Clicked += (sender, e) => { po2 (); };
        }
    }
}

/*
 * Lists discovered PeakFlow2 devices and passes the one the user picks to a callback given at
 * construction. AddPeakFlow fills an observable collection bound to the list, skipping repeated
 * identifiers. One device shows a single-device prompt, and more devices show the list and hint.
 * The yes button picks the first device, and the no button swaps the prompt for the full list.
 */
using System;
using System.Collections.ObjectModel;
using Vernacular;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeakFlow2DiscoverySlide : StackLayout 
    {

        System.Action<DiscoveredPeakFlow2> action_;
        public PeakFlow2DiscoverySlide(System.Action<DiscoveredPeakFlow2> action)
        {
            action_ = action;
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();
            // Because the collection is bound to the list, items added by AddPeakFlow appear in it
            // without further calls.
            _list.ItemsSource = source_;
            if (action != null)
            {
                _list.ItemSelected += (object sender, SelectedItemChangedEventArgs e) =>
                {
                    action(e.SelectedItem as DiscoveredPeakFlow2);
                };
            }

            _no.Clicked += _no_Clicked;
            _yes.Clicked += _yes_Clicked;
        }

        private void _yes_Clicked(object sender, EventArgs e)
        {
            // With no devices or no callback, the click does nothing.
            if (action_ != null && source_.Count > 0)
            {
                action_(source_[0]);
            }
        }

        private void _no_Clicked(object sender, EventArgs e)
        {
            _single.IsVisible = false;
            _list_container.IsVisible = true;
            _hint.IsVisible = true;
        }

        public void Clear()
        {
            source_.Clear();
        }

        ObservableCollection<DiscoveredPeakFlow2> source_ = new ObservableCollection<DiscoveredPeakFlow2>();
        public void AddPeakFlow(DiscoveredPeakFlow2 device)
        {
            // A linear scan by Identifier means adding the same device twice keeps only one entry.
            foreach (var d in source_)
            {
                if (d.Identifier == device.Identifier) return;
            }
            source_.Add(device);
            // The first device makes Count 1 and shows the single prompt, and a second device
            // makes Count 2 and switches to the list.
            if (source_.Count == 1) 
            {
                _single.IsVisible = true;
                _list_container.IsVisible = false;
                _single_lbl.Text = Catalog.Format("Found Spirometer @Home #{0}", source_[0].Identifier);

            }
            else if (source_.Count > 1)
            {
                _single.IsVisible = false;
                _list_container.IsVisible = true;
                _hint.IsVisible = true;
            }
            else 
            {
                _single.IsVisible = false;
                _list_container.IsVisible = false;
            }

        }
    }
}

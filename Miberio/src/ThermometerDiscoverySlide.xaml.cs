/*
 * Shows thermometers found during discovery in a scrollable list bound to an observable
 * collection, so Clear and AddThermometer update the list directly. Choosing an item passes it to
 * the callback given to the constructor.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using SelviTro;

namespace Miberio
{
    public partial class ThermometerDiscoverySlide : ScrollView
    {
        ObservableCollection<DiscoveredThermometer> source_ = new ObservableCollection<DiscoveredThermometer>();

        public ThermometerDiscoverySlide (Action<DiscoveredThermometer> action)
        {
            InitializeComponent ();

            // The binding is set once here, and later changes reach the list through the
            // collection.
            _list.ItemsSource = source_;
            if (action != null)
                _list.ItemSelected += (sender, e) =>
                {
                    action(e.SelectedItem as DiscoveredThermometer);
                };
        }

        public void Clear ()
        {
            source_.Clear();
        }

        public void AddThermometer (DiscoveredThermometer device)
        {
            source_.Add(device);
        }
    }
}

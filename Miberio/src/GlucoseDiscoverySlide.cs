/*
 * Shows discovered glucose meters in a list and reports the one the user picks. Entries passed to
 * AddGlucose go into an observable collection bound to the list, so Add and Clear update the list
 * directly.
 */
using System;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using SelviTro;
using Newtonsoft.Json.Linq;

namespace Miberio
{
    public class DiscoveredGlucose
    {
        public string Identifier { get; set; }
        public int Rssi { get; set; }
        public Guid Guid { get; set; }
    }

	public partial class GlucoseDiscoverySlide : StackLayout
    {
        ObservableCollection<DiscoveredGlucose> source_ = new ObservableCollection<DiscoveredGlucose>();

        public GlucoseDiscoverySlide (Action <DiscoveredGlucose> action)
        {
            InitializeComponent ();
            _list.ItemsSource = source_;

            if (action != null) {
                _list.ItemSelected += (sender, e) => {
                    // The cast yields null for any selected item that is not a DiscoveredGlucose,
                    // so the action must accept null.
                    action (e.SelectedItem as DiscoveredGlucose);
                };
            }
        }

        public void Clear()
        {
            source_.Clear ();
        }

        public void AddGlucose (DiscoveredGlucose band)
        {
            source_.Add(band);
        }
    }



}

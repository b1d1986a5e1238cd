/*
 * A list view bound to an observable collection of discovered peak flow devices; AddPeakFlow and
 * Clear change the collection so the list follows, and a selected item is passed to the callback
 * when one is given.
 */
using System;
using System.Collections.ObjectModel;
using SelviTro;
using Vernacular.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio

{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeakFlowDiscoverySlide : Activ8ListView
    {
		System.Collections.ObjectModel.ObservableCollection<DiscoveredPeakFlow> source_ = new System.Collections.ObjectModel.ObservableCollection<DiscoveredPeakFlow>();

        public PeakFlowDiscoverySlide(Action<DiscoveredPeakFlow> action)
        {
            InitializeComponent();

			ItemsSource = source_;

			if (action != null)
			{
				ItemSelected += (sender, e) => {
					// The callback gets null when the selected item is not a DiscoveredPeakFlow,
					// including when the selection is cleared.
					action(e.SelectedItem as DiscoveredPeakFlow);
				};
			}
        }

		public void Clear()
		{
			source_.Clear();
		}

		public void AddPeakFlow(DiscoveredPeakFlow device)
		{
			source_.Add(device);
		}
    }
}

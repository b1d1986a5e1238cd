/*
 * Scrollable credits view with a localized title, styled by the shared theme.
 */
using Xamarin.Forms;
using Miberio;
using Vernacular;

namespace Asthma
{
	
	public partial class Acknowledgements : ScrollView
	{
		public Acknowledgements ()
		{
			// Set before InitializeComponent so resource lookups in the XAML find theme entries.
			Resources = Theme.GetResourceDictionary ();

			InitializeComponent ();
		}

		public string Title { get { return Catalog.GetString ("Credits"); } }
	}
}

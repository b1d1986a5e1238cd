/*
 * Setup step view whose next button drops focus, waits half a second, then tells the owning setup
 * page that setup is complete.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Miberio
{
	public partial class MedicationSetup6 : ScrollView
	{
		public MedicationSetup6(MedicationSetup main_page)
		{
			Resources = Theme.GetResourceDictionary();

			InitializeComponent();

			_next.Clicked += (sender, e) => {
				Unfocus();
				Task.Delay(500).ContinueWith(t=>{
					// The delay's continuation can run off the UI thread, so the completion call
					// is sent back to the main thread.
					Device.BeginInvokeOnMainThread(()=>{
						main_page.SetupComplete();
					});
				});
			};
		}
	}
}

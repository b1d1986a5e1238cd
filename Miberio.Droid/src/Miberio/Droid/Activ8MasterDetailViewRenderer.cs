/*
 * Renders a Xamarin.Forms master-detail page on Android with the stock renderer, adding nothing
 * beyond passing the Android context through.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Miberio.Droid
{
	public class Activ8MasterDetailViewRenderer : MasterDetailRenderer
	{
		public Activ8MasterDetailViewRenderer(Context context) : base(context)
		{}

	}
}

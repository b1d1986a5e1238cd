/*
 * Defines a Xamarin.Forms page whose constructor only builds its XAML-declared controls.
 */
using Xamarin.Forms;
using System.Net.Http;
using Newtonsoft.Json;

namespace Miberio
{
	public partial class WelcomeView : ContentPage
	{
		public WelcomeView ()
		{
			InitializeComponent ();
		}
    }
}

/*
 * Sets MainPage to a d_MainPage that receives the d_Navigationservice the App creates in its
 * constructor.
 */
using Autofac;
using Xamarin.Forms;
using Miberio.Core;

namespace Miberio
{
	public class App : Application
	{
		private d_Navigationservice navigation = null;
		public App ()
		{
			navigation = new d_Navigationservice ();
			MainPage = new d_MainPage (navigation);
		}
	}
}

using Xamarin.Forms;

namespace Miberio.Controls
{
	/// <summary>
	/// A list the user can pull down to refresh.
	/// </summary>
	public class Activ8PullToRefreshListView : ListView
	{
		public Activ8PullToRefreshListView()
		{
			IsPullToRefreshEnabled = true;
		}
	}
}

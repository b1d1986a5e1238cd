/*
 * Plain data pair naming a target view and an optional parameter passed with it.
 */
namespace Miberio
{
	public class NavigationMessage
	{
		public string TargetView { get; set; }

		public object Parameter { get; set; }
	}
}

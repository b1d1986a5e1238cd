/*
 * Plain data holder pairing a tracker key with a display name.
 */
using Miberio.Model.Enums;

namespace Miberio.Model.Entities
{
	public class CustomTrackerBase
	{
		public CustomTrackerBase ()
		{
		}
		
		public string Key { get; set; }
		public string Name { get; set; }
	}
}

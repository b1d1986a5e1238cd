using System;

namespace Miberio
{
	/// <summary>
	/// The person whose details a user details view model holds; SEX numbers the Gender values
	/// (0 female, 1 male).
	/// </summary>
	public class Participant
	{
		public enum SEX
		{
			Female = 0,
			Male = 1
		}
	}
}

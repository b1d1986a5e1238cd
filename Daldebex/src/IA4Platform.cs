using System;
using Miberio;

namespace Daldebex
{
	/// <summary>
	/// What A4App needs from the platform beyond the common services.
	/// </summary>
	public interface IA4Platform : ICommonPlatform
	{
		void ClearApplicationBadge();
		bool IsApplicationBadged();
		Func<Xamarin.Forms.View> HealthKitMenuItem();
	}
}

/*
 * Applies an element's tint color to an Android ImageView with a SrcIn color filter, which
 * recolors the image's visible pixels while keeping its alpha.
 */
using System;
using Android.Graphics;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Miberio.Droid
{
	public class TintImageImpl : PlatformEffect
	{
		protected override void OnAttached()
		{
			try
			{
				ImageView iv = ControlOrContainer();
				if (iv != null)
				{
					var tintAndroidColor = TintEffect.GetTintColor(Element).ToAndroid();
					PorterDuffColorFilter filter =
					new PorterDuffColorFilter(tintAndroidColor, PorterDuff.Mode.SrcIn);
					iv.SetColorFilter(filter);
				}
			}
			catch (Exception) { }
		}

		private ImageView ControlOrContainer()
		{
			// A control that is not an ImageView yields null, so the effect does nothing; errors
			// while attaching are swallowed.
			if (this.Control != null)
				return this.Control as ImageView;
			return null;
		}

		protected override void OnDetached()
		{ }
	}
}

// Stands in for Android.Widget (TextView, EditText, ImageView) and Xamarin.Android.Net.AndroidClientHandler; widgets keep their state and draw nothing.
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		public TextView(Context context) : base(context)
		{
		}

		public string Text { get; set; }
		public GravityFlags Gravity { get; set; }
		public Color HintTextColor { get; private set; }
		public bool IsCursorVisible { get; private set; } = true;

		public void SetHintTextColor(Color color)
		{
			HintTextColor = color;
		}

		public void SetCursorVisible(bool visible)
		{
			IsCursorVisible = visible;
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context)
		{
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context)
		{
		}

		public ColorFilter ColorFilter { get; private set; }

		public void SetColorFilter(ColorFilter cf)
		{
			ColorFilter = cf;
		}
	}
}

namespace Xamarin.Android.Net
{
	/// <summary>
	/// Adds nothing to HttpClientHandler here, so requests go through .NET's own handler rather
	/// than through Android's network stack as in Xamarin.Android.
	/// </summary>
	public class AndroidClientHandler : System.Net.Http.HttpClientHandler
	{
	}
}

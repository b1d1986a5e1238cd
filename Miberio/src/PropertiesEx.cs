using System;
using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// Reads an optional Action property (AppearAction, DisappearAction...) of a view by name.
	/// </summary>
	public static class PropertiesEx
	{
		public static Action GetAction(View view, string name, Action def)
		{
			return view.GetAction(name) ?? def;
		}
	}
}

using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	/// <summary>
	/// XAML font size scaled from the platform's default label size: FontSize="{a8:LabelScale Scale=0.75}".
	/// </summary>
	public class LabelScale : IMarkupExtension<double>
	{
		public double Scale { get; set; } = 1;

		public double ProvideValue (IServiceProvider serviceProvider)
		{
			return Device.GetNamedSize (NamedSize.Default, typeof (Label)) * Scale;
		}

		object IMarkupExtension.ProvideValue (IServiceProvider serviceProvider)
		{
			return ProvideValue (serviceProvider);
		}
	}
}

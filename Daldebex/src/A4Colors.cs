/*
 * Holds one shared ThemeDefinition instance in a public static field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Miberio;

namespace Daldebex
{	
	public static class A4Colors
	{
		public static ThemeDefinition Theme = new ThemeDefinition();
	}
}

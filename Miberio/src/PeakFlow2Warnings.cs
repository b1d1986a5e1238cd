/*
 * Builds a scrollable warning screen for the spirometer: an image, a bold centred heading and a
 * reminder to read the device's own warnings, then a Done button that pops this screen off the
 * app's navigation.
 */
using System;
using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// The spirometer's important-information screen, opened from PeakFlow2HowTo; Done closes it
	/// (the same screen BloodPressure3Warnings is for the blood pressure monitor).
	/// </summary>
	public class PeakFlow2Warnings : ScrollView
	{
		public PeakFlow2Warnings ()
		{
			Resources = Theme.GetResourceDictionary ();
			var theme = Theme.GetTheme ();
			var done = new BlueButton { Text = Vernacular.Catalog.GetString ("Done") };
			done.Clicked += (sender, e) => CommonApp.CurrentCommonApp.PopDirect ();

			var stack = new StackLayout { Spacing = 10, Padding = new Thickness (10) };
			stack.Children.Add (new Image { Source = "device_fvc_spiro", HeightRequest = 100 });
			stack.Children.Add (new Label {
				Text = Vernacular.Catalog.GetString ("Important information about your Spirometer @Home"),
				FontSize = 18, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, TextColor = theme.PageTextColor
			});
			stack.Children.Add (new Label {
				Text = Vernacular.Catalog.GetString ("Read the warnings in the instructions for use that came with your Spirometer @Home before you use it."),
				FontSize = 18, TextColor = theme.PageTextColor
			});
			stack.Children.Add (done);
			// The background is white whatever the theme, while both labels take the theme's page
			// text colour.
			BackgroundColor = Color.White;
			Content = stack;
		}
	}
}

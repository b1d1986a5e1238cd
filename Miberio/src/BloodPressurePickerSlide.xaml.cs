/*
 * A scrolling slide with three blood-pressure buttons, each of which runs the caller's action
 * passed in the matching constructor position.
 */
using System;
using Xamarin.Forms;
using Vernacular;

namespace Miberio
{
	public partial class BloodPressurePickerSlide : ScrollView
	{

		public BloodPressurePickerSlide (Action po1, Action po2, Action po3)
		{
			// The theme dictionary is assigned before InitializeComponent so the XAML's resource
			// lookups can find it.
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();

			_bloodpressure1.Clicked += (sender, e) => {
				po1 ();
			};

			_bloodpressure2.Clicked += (sender, e) => {
				po2 ();
			};

			_bloodpressure3.Clicked += (sender, e) => {
				po3 ();
			};

		}
	}
}

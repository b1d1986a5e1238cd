/*
 * When the binding context becomes a DaySelectionViewModel, the page adds one DayButtonView per
 * entry in DayOptions to the "_dayListContainer" stack, and each button's touch runs the view
 * model's DaySelectedCommand with the chosen day.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Miberio.ViewModels;
using Miberio.Controls;

namespace Miberio {
	public partial class DaySelectionView : Activ8ContentPage {

		private DaySelectionViewModel _vm;

		public DaySelectionView() {
			InitializeComponent();
		}

		/// <summary>
		/// Fires when the binding context is set, initializes the contents of the view.
		/// </summary>
		protected override void OnBindingContextChanged() {
			base.OnBindingContextChanged();
			// A context of any other type leaves _vm null and adds no buttons.
			_vm = BindingContext as DaySelectionViewModel;
			if (_vm != null) {
			List<Day> list = _vm.DayOptions;
				StackLayout innerContainer = this.FindByName<StackLayout>("_dayListContainer");
				// The container is not cleared first, so each later context change with a view
				// model appends another full set.
				foreach (Day day in list) {
					var buttonView = new DayButtonView ();
					buttonView.Day = day;
					buttonView.Title = day.Title;
					// The id uses the Day's string form.
					buttonView.StyleId = "ManualData_" + day + "_TestID";
					buttonView.DayButtonTouched += HandleDayButtonTouched;
					innerContainer.Children.Add (buttonView);
				}
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		private void HandleDayButtonTouched(object sender, DayButtonTouchedArgs e)
		{
			_vm.DaySelectedCommand.Execute(e.DaySelected);
		}
	}
}

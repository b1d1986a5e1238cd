/*
 * One tracker row. When its binding context becomes a ManualDataItemViewModel, it builds test IDs
 * from the item name. Tapping the row focuses the main entry, and leaving either entry asks the
 * view model to check its constraint.
 */
using System;
using System.Threading.Tasks;
using Miberio.Helpers;
using Miberio.Model.Entities;
using Miberio.ViewModels;
using Autofac;
using Xamarin.Forms;


namespace Miberio
{
	public partial class TrackerEntryView : StackLayout
	{
		private ManualDataItemViewModel _vm;

		public TrackerEntryView()
		{
			InitializeComponent();
			_trackerEntryStackLayout.ClickAction = OnUnitClicked;
			_trackerEntry.Unfocused += OnEntryUnfocused;
			_trackerEntry2.Unfocused += OnEntryUnfocused;
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			_vm = BindingContext as ManualDataItemViewModel;
			// Spaces become underscores, so the name "Body Fat" gives
			// "ManualData_Body_Fat_TestID".
			this.StyleId = $"ManualData_{_vm.Name.Replace(" ", "_")}_TestID";
			_trackerEntry.StyleId = $"ManualData_{_vm.Name.Replace(" ", "_")}_Entry_TestID";
		}

		private void OnUnitClicked(string action, string[] args)
		{
			// defer is necc see https://github.com/xamarin/Xamarin.Forms/issues/1330#issuecomment-237677931
			Task.Run(() =>
			{
				// Focus must run on the UI thread, so the background task hands it back through
				// BeginInvokeOnMainThread.
				Device.BeginInvokeOnMainThread(() => { _trackerEntry.Focus(); });
			});
		}
		private void OnEntryUnfocused(object sender, EventArgs e)
		{
			_vm.CheckConstrain();
		}
	}
}

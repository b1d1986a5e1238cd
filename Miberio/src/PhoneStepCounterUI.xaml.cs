/*
 * Collects height, weight and stride length, each through a unit picker paired with a value input.
 * The Next button is enabled only when a phone step counter exists, all three units are picked and
 * all three values are positive. Picking a unit swaps a placeholder for its value input, and each
 * value input calls back into CheckNextEnabled through a delegate. On Next, the latest stored
 * values are read again from the data model and checked in stride, weight, height order. Only then
 * are the skip-check flag and completion action applied, and RemoveAction shuts the inputs down
 * and unsubscribes.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Miberio {
	public partial class PhoneStepCounterUI : StackLayout, IDataSubscriber {

        private IPhoneStepCounter step_counter_;
        private bool auto_set;
        private PhoneStepCounterPage main_page;
        private Action complete_action_;
	    public PhoneStepCounterUI (PhoneStepCounterPage main_page_, Action complete_action, bool _auto_set = false) {
            this.complete_action_ = complete_action;
            this.auto_set = _auto_set;
            this.main_page = main_page_;
            Setup();
        }
        /// <summary>
        /// The theme dictionary is assigned before InitializeComponent so it is already in place
        /// while the XAML is loaded.
        /// </summary>
        private void Setup() {
            this.Resources = Theme.GetResourceDictionary();
            this.InitializeComponent ();
            step_counter_ = CommonApp.CurrentCommonApp.getPhoneStepCounter();
            // Without a step counter, no Next handler is attached, and NextEnabled keeps the
            // button disabled in any case.
            if (step_counter_ != null) {
                MessageCenterUtils.DataUpdated(this);

                _next_btn.Clicked += _next_Clicked;
            }
            // SelectedIndex of -1 means no unit is chosen, so the placeholder is shown instead of
            // the input; the three unit handlers below repeat this same toggle on every change.
            height_input.IsVisible = !(height_units_input.SelectedIndex == -1);
            height_input.SetDelegate(new PhoneSTepCounterCheckStateDelegate(MetaData.HEIGHT, new Action(CheckNextEnabled)), true);
            no_height_input.IsVisible = (height_units_input.SelectedIndex == -1);
            weight_input.IsVisible = !(weight_units_input.SelectedIndex == -1);
            weight_input.SetDelegate(new PhoneSTepCounterCheckStateDelegate(MetaData.WEIGHT, new Action(CheckNextEnabled)), true);
            no_weight_input.IsVisible = (weight_units_input.SelectedIndex == -1);
            stride_input.IsVisible = !(units_input.SelectedIndex == -1);
            stride_input.SetDelegate(new PhoneSTepCounterCheckStateDelegate(MetaData.STRIDE_LENGTH, new Action(CheckNextEnabled)), true);
            no_stride_input.IsVisible = (units_input.SelectedIndex == -1);
            height_units_input.SelectedIndexChanged += HeightUnitsSet;
            weight_units_input.SelectedIndexChanged += WeightUnitsSet;
            units_input.SelectedIndexChanged += UnitsSet;
            // Sets the starting button state, so units or values already filled in at load time
            // are taken into account.
            CheckNextEnabled();
        }
        private void _next_Clicked(object sender, EventArgs e) {
		    this.Unfocus();
            DataModel data_model = CommonApp.CurrentCommonApp.getDataModel();
            // A default of -1 marks a missing value. The checks below use a threshold of 1, so a
            // stored stride of 0.5 is rejected here even though NextEnabled accepts any value
            // above 0.
            double stride_len = data_model.GetLatestNumericValueForType("Stride-length", -1);
            double weight = data_model.GetLatestNumericValueForType("Weight", -1);
            double height = data_model.GetLatestNumericValueForType("Height", -1);
            // The checks return after the first failure, so the user sees one alert at a time:
            // stride first, then weight, then height.
            if (stride_len < 1) {
                CommonApp.CurrentCommonApp.DisplayAlert1(Vernacular.Xaml.Catalog.GetString("Error: No Stride Length entered", Vernacular.Xaml.StringModifier.None, null),Vernacular.Xaml.Catalog.GetString("We ask for your stride length so that we can convert the number of steps you take into the distance you have walked\n\nPlease ensure that the correct value is entered", Vernacular.Xaml.StringModifier.None, null),Vernacular.Xaml.Catalog.GetString("OK", Vernacular.Xaml.StringModifier.None, null));
                return;
            }
            if (weight < 1) {
                CommonApp.CurrentCommonApp.DisplayAlert1(Vernacular.Xaml.Catalog.GetString("Error: No Weight entered", Vernacular.Xaml.StringModifier.None, null),Vernacular.Xaml.Catalog.GetString("We ask for your weight so that we can calculate calories consumed\n\nPlease ensure that the correct value is entered", Vernacular.Xaml.StringModifier.None, null),Vernacular.Xaml.Catalog.GetString("OK", Vernacular.Xaml.StringModifier.None, null));
                return;
            }
            if (height < 1) {
                CommonApp.CurrentCommonApp.DisplayAlert1(Vernacular.Xaml.Catalog.GetString("Error: No Height entered", Vernacular.Xaml.StringModifier.None, null),Vernacular.Xaml.Catalog.GetString("We ask for your height so that we can calculate calories consumed\n\nPlease ensure that the correct value is entered", Vernacular.Xaml.StringModifier.None, null),Vernacular.Xaml.Catalog.GetString("OK", Vernacular.Xaml.StringModifier.None, null));
                return;
            }
            // Reached only when all three stored values are at least 1; the flag is set for the
            // primary user before the completion action runs.
            data_model.SetBoolLocalParameter("phone-pedometer-skip-check", true, data_model.PrimaryUser.UserId);
            complete_action_();
        }

        public void CheckNextEnabled() {
            // The update is queued on the main thread, so the input delegates may call this from
            // any thread.
            Device.BeginInvokeOnMainThread(() => {
                _next_btn.IsEnabled = NextEnabled();
            });
        }
        /// <summary>
        /// Example: units all picked, weight 70, height 0, stride 60 gives false because of the
        /// height value; setting height to 175 gives true.
        /// </summary>
        public bool NextEnabled() {
            if (step_counter_ == null) {
                return false;
            }
            if (weight_units_input.SelectedIndex < 0 || height_units_input.SelectedIndex < 0 || units_input.SelectedIndex < 0) {
		        return false;
            }
            if (weight_input.CurrentValue <= 0 || height_input.CurrentValue <= 0 || stride_input.CurrentValue <= 0) {
		        return false;
            }
            return true;
        }
        private void HeightUnitsSet(object sender, EventArgs e) {
            height_input.IsVisible = !(height_units_input.SelectedIndex == -1);
            no_height_input.IsVisible = (height_units_input.SelectedIndex == -1);
            _next_btn.IsEnabled = NextEnabled();
        }
        private void WeightUnitsSet(object sender, EventArgs e) {
            weight_input.IsVisible = !(weight_units_input.SelectedIndex == -1);
            no_weight_input.IsVisible = (weight_units_input.SelectedIndex == -1);
            _next_btn.IsEnabled = NextEnabled();
        }
        private void UnitsSet(object sender, EventArgs e) {
            stride_input.IsVisible = !(units_input.SelectedIndex == -1);
            no_stride_input.IsVisible = (units_input.SelectedIndex == -1);
            _next_btn.IsEnabled = NextEnabled();
        }
        /// <summary>
        /// Left empty, so data updates do not change this panel.
        /// </summary>
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date) {}

	    /// <summary>
	    /// Each read of this property returns a new delegate. Invoking it unsubscribes this panel
	    /// and shuts down all six inputs.
	    /// </summary>
	    public Action RemoveAction => () => {
            MessageCenterUtils.Unsubscribe(this);
            height_input.Shutdown();
            height_units_input.Shutdown();
            weight_input.Shutdown();
            weight_units_input.Shutdown();
            stride_input.Shutdown();
            units_input.Shutdown();
        };
	}
}

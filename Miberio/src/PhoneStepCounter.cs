/*
 * Runs the phone step-counter setup flow as a set of slides. PhoneStepCounterPage picks the first
 * slide from whether the device step counter is supported and already running. Each slide calls
 * back into the page, which replaces the current slide with a right-to-left transition.
 * TrackingEnabled hands a "Steps" list and "pedometer/phone" to the done action given at
 * construction. The delegate class clamps an entered value to the tracker's range, stores it, and
 * then signals that the user may go on.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Vernacular;

namespace Miberio
{
	/// <summary>
	/// Present just IND and USE IFU for device
	/// </summary>
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class PhoneStepCounterHowTo : StackLayout
	{
		/// <summary>
		/// Owning page, so the buttons can ask it to move to another slide.
		/// </summary>
		PhoneStepCounterPage main_page;
		public PhoneStepCounterHowTo (PhoneStepCounterPage main_page_)
		{
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();
			main_page = main_page_;

			_cancel.Clicked += _cancel_Clicked;
			_next.Clicked += _next_Clicked;
			// A left click on the IFU frame pushes the warnings page on top of the flow rather
			// than replacing the slide.
			_ifu_frame.OnClickEventLeft += _ifu_frame_OnClickEventLeft;
		}

		void _ifu_frame_OnClickEventLeft (object sender, EventArgs e)
		{
			CommonApp.CurrentCommonApp.PushDirect (new PhoneStepCounterWarnings (), Direction.RightToLeft);
		}

		void _next_Clicked (object sender, EventArgs e)
		{
			// Next moves on to the enable slide.
			main_page.EnableSlide ();
		}

		void _cancel_Clicked (object sender, EventArgs e)
		{
			// Cancel returns to a settings slide whose continuation is EnableSlide, so the how-to
			// slide is not shown again.
			main_page.SettingsSlide ();
		}

	}

	/// <summary>
	/// Master Sliding page that orchestrate the four sliding pages determining if the step counter
	/// is supported, running or not running.
	/// </summary>
	public class PhoneStepCounterPage : SlidingView
	{
		internal IPhoneStepCounter step_counter_;
		Action<IList<string>,string> done_action_;
		public PhoneStepCounterPage (Action<IList<string>, string> done_action) : base()
		{
			done_action_ = done_action;
			step_counter_ = CommonApp.CurrentCommonApp.getPhoneStepCounter();


			// An unsupported counter gets a dead-end slide, a running one goes straight to
			// enabling, and otherwise the settings UI continues to the how-to slide.
			if (!step_counter_.IsStepCounterSupported ())
				CommonApp.CurrentCommonApp.AsyncReport (Top(new PhoneStepCounterUnsupported ()));
			else if (step_counter_.IsStepCounterRunning ())
				CommonApp.CurrentCommonApp.AsyncReport (Top(new PhoneStepCounterEnable (this)));
			else
				CommonApp.CurrentCommonApp.AsyncReport (Top(new PhoneStepCounterUI (this, HowToSlide)));
		}

		internal void SettingsSlide ()
		{
			CommonApp.CurrentCommonApp.AsyncReport (Replace (new PhoneStepCounterUI (this, EnableSlide), Direction.RightToLeft));
		}

		internal void EnableSlide ()
		{
			CommonApp.CurrentCommonApp.AsyncReport (Replace (new PhoneStepCounterEnable (this), Direction.RightToLeft));
		}

		internal void HowToSlide ()
		{
			CommonApp.CurrentCommonApp.AsyncReport (Replace(new PhoneStepCounterHowTo (this), Direction.RightToLeft));
		}

		internal void TrackingEnabled ()
		{
			// Ends the flow by reporting the tracked type and source to the caller.
			done_action_.Invoke (new List<string> { "Steps" }, "pedometer/phone");
		}

		public override System.Action HelpAction {
			get {
				return () => {
					CommonApp.CurrentCommonApp.PushDirect (WebFactory.MakeWebPage ("help/#/active/pedometer", Catalog.GetString ("Activity Tracking Help")), Direction.RightToLeft);
				};
			}
		}

	}

	internal class PhoneSTepCounterCheckStateDelegate : IEditorDelegate
	{
		MetaData tracker_;
		Action next_enabled_;

		public PhoneSTepCounterCheckStateDelegate (MetaData tracker, Action next_enabled)
		{
			tracker_ = tracker;
			next_enabled_ = next_enabled;
		}

		/// <summary>
		/// Reads the latest stored value for the tracker, passing def through to the data model.
		/// </summary>
		public double? GetValue (GenericEditor context, double? def)
		{
			return CommonApp.CurrentCommonApp.getDataModel ().GetLatestNumericValueForTypeNoDefaults (tracker_.Tracker, def);
		}

		public double SetValue (GenericEditor context, double value)
		{
			// Out-of-range input is clamped with an alert, for example AbsMinimum 0 and value -5
			// stores 0; the maximum is checked only when it has a value.
			if (value < tracker_.AbsMinimum ) {
				value = (double)tracker_.AbsMinimum;
				CommonApp.CurrentCommonApp.AsyncReport (CommonApp.CurrentCommonApp.DisplayAlert1 (Catalog.GetString ("Input out of Range"), Catalog.GetString ("You cannot enter values outside of the given tracker range. The value has been updated to reflect the minimum valid entry"), Catalog.GetString ("OK")));
			} else if (tracker_.AbsMaximum.HasValue && value > tracker_.AbsMaximum.Value) {
				value = (double)tracker_.AbsMaximum;
				CommonApp.CurrentCommonApp.AsyncReport (CommonApp.CurrentCommonApp.DisplayAlert1 (Catalog.GetString ("Input out of Range"), Catalog.GetString ("You cannot enter values outside of the given tracker range. The value has been updated to reflect the maximum valid entry"), Catalog.GetString ("OK")));
			} 
			// The clamped value is stored with the current UTC time before next_enabled_ runs, so
			// the next step sees saved data.
			CommonApp.CurrentCommonApp.getDataModel ().AddNumericData (SelviTro.SourceName.Application, tracker_.Tracker, value, DateTime.UtcNow);
			next_enabled_ ();
			return value;
		}

		public void Shutdown ()
		{

		}
	}
}

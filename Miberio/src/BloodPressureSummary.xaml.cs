/*
 * Shows the latest systolic, diastolic and pulse readings up to a chosen day, with trend arrows
 * and colors, along with the three most recent blood pressure readings overall. The constructor
 * builds the XAML view and wires day stepping, editor navigation and the date picker. It then
 * passes itself to MessageCenterUtils and runs a first refresh. DataUpdated refreshes again
 * whenever a relevant type changes, and RemoveAction undoes the MessageCenterUtils registration.
 * Both refresh paths wait a fixed delay, query the shared DataModel inside a task continuation,
 * and then write labels through BeginInvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using Xamarin.Forms;
using Newtonsoft.Json;
using NGraphics;
using Miberio;
using SelviTro;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace Miberio {
	public partial class BloodPressureSummary : StackLayout, IDataSubscriber {

		/// <summary>
		/// A null target_date falls back to today, and show_measure_ack decides whether the
		/// acknowledgement popup starts visible.
		/// </summary>
		public BloodPressureSummary(DateTime? target_date, bool show_measure_ack) {
			// Resources are assigned before InitializeComponent, so the XAML it loads can already
			// see the theme dictionary.
			Resources = Theme.GetResourceDictionary();
			InitializeComponent ();

			if (show_measure_ack) {
				_popup.IsVisible = true;
			}
			else {
				_popup.IsVisible = false;
			}

			// Both background refreshes read from this model through the model_ field.
			model_ = CommonApp.CurrentCommonApp.getDataModel();

			// Placeholders stay visible until the delayed refresh replaces them.
			_sys_v.Text = "--";
			_dia_v.Text = "--";
			_hr_v.Text = "--";
			_sys1_v.Text = "--";
			_sys2_v.Text = "--";
			_sys3_v.Text = "--";
			_dia1_v.Text = "--";
			_dia2_v.Text = "--";
			_dia3_v.Text = "--";

            _date.Date = target_date ?? DateTime.Today;
            _date.Format = Vernacular.Catalog.GetString("D");
            _date.HorizontalAlignment = TextAlignment.Center;
			// The picker cannot select a day after today.
			_date.MaximumDate = DateTime.Today;
			
			// Closing the popup only hides it, so the view can show it again by setting IsVisible.
			_close.Clicked += delegate {
				_popup.IsVisible = false;
			};

			// The previous and next arrows move the picker by one day at a time.
			_prev.OnClickEvent += delegate {
				_date.Date = _date.Date.AddDays (-1.0);
			};
			
			_next.OnClickEvent += delegate {
				_date.Date = _date.Date.AddDays (1.0);
			};
			
			// Each tile opens the editor for its own data type at the day currently shown in the
			// picker.
			_sys.OnClickEvent += delegate {
				View nextView = EditorFactory.CreateEditorFor ("Systolic-Blood-Pressure", _date.Date);
				CommonApp.CurrentCommonApp.Push (nextView, Direction.RightToLeft);
			};
			
			_dia.OnClickEvent += delegate {
				View nextView = EditorFactory.CreateEditorFor ("Diastolic-Blood-Pressure", _date.Date);
				CommonApp.CurrentCommonApp.Push (nextView, Direction.RightToLeft);
			};
			
			_hr.OnClickEvent += delegate {
				View nextView = EditorFactory.CreateEditorFor ("Pulse", _date.Date);
				CommonApp.CurrentCommonApp.Push (nextView, Direction.RightToLeft);
			};

			// Picking a day refreshes only the upper per-type values, because the last-three list
			// does not depend on the selected date.
			_date.DateSelected += delegate(object sender, DateChangedEventArgs e) {
				UpdateValues ();
			};

			MessageCenterUtils.DataUpdated(this);

			UpdateAll ();
		}

		//
		// IDataSubscriber
		//

		public void DataUpdated(ISet<string> changes, ISet<string> sources, DateTime min_date, DateTime max_date) {
			// A null change set is treated as all types changed.
			if (changes == null ||
				changes.Contains("Systolic-Blood-Pressure") ||
				changes.Contains("Diastolic-Blood-Pressure") ||
				changes.Contains("Pulse")) {
			
				UpdateAll ();
			}

		}

		/// <summary>
		/// Each get returns a new delegate, and it has no effect until it is invoked.
		/// </summary>
		public Action RemoveAction {
			get {
				return () => {
					MessageCenterUtils.Unsubscribe(this);
				};
			}
		}

		~BloodPressureSummary() {
		}

		#region Data update

		/// <summary>
		/// UpdateValues fills the per-type tiles for the picked day, and Update fills the
		/// date-independent last-three list.
		/// </summary>
		private void UpdateAll() {
			UpdateValues ();
			Update ();
		}
		
		private void UpdateValues() {
			NGraphics.Color _value_color = Theme.GetTheme().PageHeaderTextColor.ToNGraphics();
			Xamarin.Forms.Color _no_value_color = Theme.GetTheme().NoValueTextColor.ToForms();

			// Waiting AnimateDelays.TOTALDELAY first lets any animation finish, and the queries in
			// the continuation stay off the main thread.
			Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(
				t => {
					
					DateTime n = DateTime.Now;
					DateTime selected_date = _date.Date.Date;
					// For today the cut-off is the current moment; for a past day it is midnight
					// at the start of the next day, so any reading taken on the picked day
					// qualifies.
					DateTime end_time = PrettyDate.IsToday(selected_date) ? n : selected_date.AddDays(1.0);
					
					//
					// regular
					//

					NumericItem sys = model_.GetLatestNumericItemForType("Systolic-Blood-Pressure", end_time);
					NumericItem dia = model_.GetLatestNumericItemForType("Diastolic-Blood-Pressure", end_time);
					NumericItem hr = model_.GetLatestNumericItemForType("Pulse", end_time);

					// The current reading's StartDate is used as the cut-off to fetch an earlier
					// reading for the trend arrow, and this query is skipped when there is no
					// current reading.
					NumericItem sys_prev = sys == null ? null : model_.GetLatestNumericItemForType("Systolic-Blood-Pressure", sys.StartDate);
					NumericItem dia_prev = dia == null ? null : model_.GetLatestNumericItemForType("Diastolic-Blood-Pressure", dia.StartDate);
					NumericItem hr_prev = hr == null ? null : model_.GetLatestNumericItemForType("Pulse", hr.StartDate);

					Device.BeginInvokeOnMainThread(
						() => {
							if (sys != null) {
								// ragColor is given the header text color as its base color, and
								// the result is converted to a Forms color.
								_sys_v.Text = MetaData.SYS.ToHumanString(sys.Value);
								_sys_v.TextColor = MetaData.SYS.ragColor(sys.Value, _value_color).ToForms();
								_sys.SetAccessibilityLabel(String.Format(Vernacular.Catalog.GetString("Systolic blood pressure {0}", "Accessibility text"), _sys_v.Text));
								// A trend arrow needs both readings; with only one reading the
								// arrow image is cleared.
								if (sys_prev != null)
									_sys_t.Source = Trends.GetTrendArrow(sys.Value, sys_prev.Value);
								else
									_sys_t.Source = null;
							}
							else {
								_sys_v.Text = "--";
								_sys_v.TextColor = _no_value_color;
								_sys_t.Source = null;
								_sys.SetAccessibilityLabel(Vernacular.Catalog.GetString("Systolic blood pressure not recorded", "Accessibility text"));
							}
							
							if (dia != null) {
								_dia_v.Text = MetaData.DIA.ToHumanString(dia.Value);
								_dia_v.TextColor = MetaData.DIA.ragColor(dia.Value, _value_color).ToForms();
								_dia.SetAccessibilityLabel(String.Format(Vernacular.Catalog.GetString("Diastolic blood pressure {0}", "Accessibility text"), _dia_v.Text));
								if (dia_prev != null)
									_dia_t.Source = Trends.GetTrendArrow(dia.Value, dia_prev.Value);
								else
									_dia_t.Source = null;
							}
							else {
								_dia_v.Text = "--";
								_dia_v.TextColor = _no_value_color;
								_dia_t.Source = null;
								_dia.SetAccessibilityLabel(Vernacular.Catalog.GetString("Diastolic blood pressure not recorded", "Accessibility text"));
							}
							
							if (hr != null) {
								_hr_v.Text = MetaData.PULSE.ToHumanString(hr.Value);
								_hr_v.TextColor = MetaData.PULSE.ragColor(hr.Value, _value_color).ToForms();
								_hr.SetAccessibilityLabel(String.Format(Vernacular.Catalog.GetString("Heart rate {0}", "Accessibility text"), _hr_v.Text));
								if (hr_prev != null)
									_hr_t.Source = Trends.GetTrendArrow(hr.Value, hr_prev.Value);
								else
									_hr_t.Source = null;
							}
							else {
								_hr_v.Text = "--";
								_hr_v.TextColor = _no_value_color;
								_hr_t.Source = null;
								_hr.SetAccessibilityLabel(Vernacular.Catalog.GetString("Heart rate not recorded", "Accessibility text"));
							}
						}
						);
				}
			);
		}
		
		private void Update() {
			Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(
				t =>
				{

					DateTime n = DateTime.Now;

					// Slot 0 holds the newest reading and slot 2 the oldest, and a slot stays null
					// when no earlier reading exists.
					NumericItem[] latest_sys = new NumericItem[] {null, null, null};
					NumericItem[] latest_dia = new NumericItem[] {null, null, null};
					
					// Each pass moves the cut-off n back to the found reading's StartDate, and the
					// diastolic time wins when both readings exist. For example, with a systolic
					// reading at 08:00 and a diastolic at 08:01, the next pass searches before
					// 08:01.
					for(int i = 0; i < 3; i++) {
						NumericItem s = model_.GetLatestNumericItemForType("Systolic-Blood-Pressure", n);
						latest_sys[i] = s;
						NumericItem d = model_.GetLatestNumericItemForType("Diastolic-Blood-Pressure", n);
						latest_dia[i] = d;
						// If neither reading is found, n stays the same, so later passes repeat
						// the same query and also get null.
						if(s != null) {
							n = s.StartDate;
						}
						if(d != null) {
							n = d.StartDate;
						}
					}
					
					Device.BeginInvokeOnMainThread(
						() => 
						{

							// The theme colors are read here, inside the main-thread callback,
							// unlike UpdateValues, which reads them before the delay.
							NGraphics.Color _value_color = Theme.GetTheme().PageHeaderTextColor.ToNGraphics();
							Xamarin.Forms.Color _no_value_color = Theme.GetTheme().NoValueTextColor.ToForms();
							
							string lastsystxt = Vernacular.Catalog.GetString("Your last 3 blood pressure readings: ");
							
							if(latest_sys[0] != null) {
								// The date label is written by the systolic entry and overwritten
								// by the diastolic entry at the same index when one exists. When
								// both are null, the label keeps its previous text.
								_bp1_d.Text = latest_sys[0].StartDate.ToString(@"dddd dd MMMM yyyy");
								_sys1_v.Text = latest_sys[0].Value.ToString();
								_sys1_v.TextColor = MetaData.SYS.ragColor(latest_sys[0].Value, _value_color).ToForms();
							}
							else {
								_sys1_v.Text = "--";
								_sys1_v.TextColor = _no_value_color;
							}
							
							if(latest_sys[1] != null) {
								_bp2_d.Text = latest_sys[1].StartDate.ToString(@"dddd dd MMMM yyyy");
								_sys2_v.Text = latest_sys[1].Value.ToString();
								_sys2_v.TextColor = MetaData.SYS.ragColor(latest_sys[1].Value, _value_color).ToForms();
							}
							else {
								_sys2_v.Text = "--";
								_sys2_v.TextColor = _no_value_color;
							}
							
							if(latest_sys[2] != null) {
								_bp3_d.Text = latest_sys[2].StartDate.ToString(@"dddd dd MMMM yyyy");
								_sys3_v.Text = latest_sys[2].Value.ToString();
								_sys3_v.TextColor = MetaData.SYS.ragColor(latest_sys[2].Value, _value_color).ToForms();
							}
							else {
								_sys3_v.Text = "--";
								_sys3_v.TextColor = _no_value_color;
							}
							
							if(latest_dia[0] != null) {
								_bp1_d.Text = latest_dia[0].StartDate.ToString(@"dddd dd MMMM yyyy");
								_dia1_v.Text = latest_dia[0].Value.ToString();
								_dia1_v.TextColor = MetaData.DIA.ragColor(latest_dia[0].Value, _value_color).ToForms();
							}
							else {
								_dia1_v.Text = "--";
								_dia1_v.TextColor = _no_value_color;
							}
							
							if(latest_dia[1] != null) {
								_bp2_d.Text = latest_dia[1].StartDate.ToString(@"dddd dd MMMM yyyy");
								_dia2_v.Text = latest_dia[1].Value.ToString();
								_dia2_v.TextColor = MetaData.DIA.ragColor(latest_dia[1].Value, _value_color).ToForms();
							}
							else {
								_dia2_v.Text = "--";
								_dia2_v.TextColor = _no_value_color;
							}
							
							if(latest_dia[2] != null) {
								_bp3_d.Text = latest_dia[2].StartDate.ToString(@"dddd dd MMMM yyyy");
								_dia3_v.Text = latest_dia[2].Value.ToString();
								_dia3_v.TextColor = MetaData.DIA.ragColor(latest_dia[2].Value, _value_color).ToForms();
							}
							else {
								_dia3_v.Text = "--";
								_dia3_v.TextColor = _no_value_color;
							}
							
							// The spoken summary is built from the label texts set just above, so
							// it must run after every label has been written.
							lastsystxt += String.Format(Vernacular.Catalog.GetString("1: {0} {1} over {2}. "), _bp1_d.Text, _sys1_v.Text, _dia1_v.Text);
							lastsystxt += String.Format(Vernacular.Catalog.GetString("2: {0} {1} over {2}. "), _bp2_d.Text, _sys2_v.Text, _dia2_v.Text);
							lastsystxt += String.Format(Vernacular.Catalog.GetString("3: {0} {1} over {2}. "), _bp3_d.Text, _sys3_v.Text, _dia3_v.Text);

							_last3.SetAccessibilityLabel(lastsystxt);

						}
						);					
				});
		}

		#endregion

		/// <summary>
		/// This field is assigned once in the constructor and then read by both refresh methods.
		/// </summary>
		DataModel model_;
	}
}

using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Collections.Generic;
using SelviTro;
using NGraphics;
using Color = Xamarin.Forms.Color;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace Miberio
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class TemperatureSummary : StackLayout, IDataSubscriber
	{
		/// <summary>
		/// Data model taken once from the running app; the background continuations in UpdateValues
		/// and Update read it.
		/// </summary>
		DataModel model_;

		public TemperatureSummary (DateTime? target_date = null)
		{
			// The theme dictionary is assigned before InitializeComponent so that resources the
			// XAML refers to are available while the layout loads.
			Resources = Theme.GetResourceDictionary ();

			InitializeComponent ();

			model_ = CommonApp.CurrentCommonApp.getDataModel ();

			// Placeholder text stays in place until the delayed background lookups fill in real
			// values.
			_body_v.Text = "--";
			_room_v.Text = "--";
			_body1_v.Text = "--";
			_body2_v.Text = "--";
			_body3_v.Text = "--";

			// A null argument opens the view on today; the picker itself cannot go past today.
			_date.Date = target_date.GetValueOrDefault (DateTime.Today);
			_date.Format = Vernacular.Catalog.GetString("D");
			_date.HorizontalAlignment = Xamarin.Forms.TextAlignment.Center;
			_date.MaximumDate = DateTime.Today;
			// Setting Date raises DateSelected, so each arrow click also refreshes the per-day
			// values below.
			_prev.OnClickEvent += delegate { _date.Date = _date.Date.AddDays(-1.0); };
			_next.OnClickEvent += delegate { _date.Date = _date.Date.AddDays(1.0); }; 
			// Each editor is created for the date currently shown, so a new entry is made for that
			// day rather than for today.
			_room.OnClickEvent += delegate {
				View editor = EditorFactory.CreateEditorFor("Room Temperature", _date.Date);
				CommonApp.CurrentCommonApp.Push(editor, Direction.RightToLeft);
			};
			_body.OnClickEvent += delegate {
				View editor = EditorFactory.CreateEditorFor("Temperature", _date.Date);
				CommonApp.CurrentCommonApp.Push(editor, Direction.RightToLeft);
			};
			// Only the per-day values depend on the selected date; the last-three list filled by
			// Update does not, so it is not refreshed here.
			_date.DateSelected += delegate { 
				UpdateValues(); 
			};

			// Registers for data-change notifications, which arrive through DataUpdated;
			// RemoveAction undoes this registration.
			MessageCenterUtils.DataUpdated (this);
			UpdateAll ();
		}


		/// <summary>
		/// A null change set counts as "everything changed". Otherwise only changes to either
		/// temperature type trigger a refresh. The sources and the date range are not used.
		/// </summary>
		public void DataUpdated (ISet<string> changes, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			if (changes == null || (changes.Contains("Temperature") || changes.Contains("Room Temperature"))) {
				UpdateAll ();
			}
		}

		/// <summary>
		/// Each read returns a new delegate that unsubscribes this view; the owner calls it when
		/// the view is removed.
		/// </summary>
		public Action RemoveAction {
			get {
				return () => { MessageCenterUtils.Unsubscribe (this); };
			}
		}

		~TemperatureSummary ()
		{
		}

		private void UpdateAll(){
			UpdateValues ();
			Update ();
		}

		void UpdateValues() {
			// Waits TOTALDELAY milliseconds before querying the model off the UI thread; all label
			// changes are then sent back to the main thread.
			Task.Delay ((int)AnimateDelays.TOTALDELAY).ContinueWith (t => {
				DateTime target_date = _date.Date.Date;

				// For today, search from the current time; for a past day, from the start of the
				// next day, so the latest reading of the selected day is found. A reading from an
				// earlier day is not shown.
				DateTime date_for_searching = PrettyDate.IsToday(target_date) ? DateTime.Now : target_date.AddDays(1);

				NumericItem body = model_.GetLatestNumericItemForType("Temperature", date_for_searching);
				NumericItem room = model_.GetLatestNumericItemForType("Room Temperature", date_for_searching);
				// The reading's StartDate is compared with the selected day's local midnight
				// converted to UTC.
				if (body != null && body.StartDate < target_date.ToUniversalTime())
					body = null;
				if (room != null && room.StartDate < target_date.ToUniversalTime())
					room = null;

				// The previous reading is searched from the current reading's own start time and
				// may come from any earlier day; it only drives the trend arrow.
				NumericItem body_prev = body != null ? model_.GetLatestNumericItemForType("Temperature", body.StartDate) : null;
				NumericItem room_prev = room != null ? model_.GetLatestNumericItemForType("Room Temperature", room.StartDate) : null;

				Device.BeginInvokeOnMainThread (() => {
					if (body != null) {
						_body_v.Text = MetaData.BODY_TEMPERATURE.ToHumanString (body.Value);
						// The text colour comes from ragColor, which is given a fallback colour;
						// missing values use the theme's no-value colour instead.
						_body_v.TextColor = MetaData.BODY_TEMPERATURE.ragColor (body.Value, Colors.ASTHMA_BLACK_N).ToForms ();
						// Screen readers get the same formatted text that is displayed; a missing
						// reading gets its own "not recorded" phrase.
						AccessibilityEffect.SetAccessibilityLabel(_body, String.Format (Vernacular.Catalog.GetString("Body temperature {0}", "Accessibility text"), _body_v.Text));
						if (body_prev != null) {
							_body_t.Source = Trends.GetTrendArrow (body.Value, body_prev.Value);
						} else {
							_body_t.Source = null;
						}
					} else {
						_body_v.Text = "--";
						_body_v.TextColor = Theme.GetTheme().NoValueTextColor.ToForms();
						_body_t.Source = null;
						AccessibilityEffect.SetAccessibilityLabel(_body, Vernacular.Catalog.GetString("Body temperature not recorded", "Accessibility text"));
					}
					if( room != null ){
						_room_v.Text = MetaData.ROOM_TEMPERATURE.ToHumanString (room.Value);
						_room_v.TextColor = MetaData.ROOM_TEMPERATURE.ragColor (room.Value, Colors.ASTHMA_BLACK_N).ToForms ();
						AccessibilityEffect.SetAccessibilityLabel(_room, String.Format (Vernacular.Catalog.GetString("Room temperature {0}", "Accessibility text"), _room_v.Text));
						if (room_prev != null) {
							_room_t.Source = Trends.GetTrendArrow (room.Value, room_prev.Value);
						} else {
							_room_t.Source = null;
						}
					} else {
						_room_v.Text = "--";
						_room_v.TextColor = Theme.GetTheme().NoValueTextColor.ToForms();
						_room_t.Source = null;
						AccessibilityEffect.SetAccessibilityLabel(_room, Vernacular.Catalog.GetString("Room temperature not recorded", "Accessibility text"));
					}
				});
			});
		}

		void Update() {
			Task.Delay ((int)AnimateDelays.TOTALDELAY).ContinueWith (t =>{

				// Walks back through the history. Each search starts from the previous hit's
				// StartDate, so the slots hold successive readings, newest first, whatever date is
				// selected. When a lookup returns null, now stays unchanged and the following
				// lookups repeat the same search.
				DateTime now = DateTime.Now;

				// last three recorded body temperatures
				NumericItem[] latest_body = new NumericItem[3] { null, null, null };
				for (int i = 0; i < 3; ++i) {
					NumericItem ni = model_.GetLatestNumericItemForType("Temperature", now);
					latest_body [i] = ni;
					if (ni != null) {
						now = ni.StartDate;
					}
				}

				Device.BeginInvokeOnMainThread (() => {
					// One spoken summary for _last3 is built while the three rows are filled. Each
					// slot appends either its date and value or "Not recorded". For example, with
					// two readings stored, the text ends with "3: Not recorded. ".
					string body_temperature_list = Vernacular.Catalog.GetString("Your last 3 body temperature readings: ");
					if (latest_body[0] != null) {
						_body1_d.Text = latest_body [0].StartDate.ToString ("dddd dd MMMM yyyy");
						_body1_v.Text = MetaData.BODY_TEMPERATURE.ToHumanString (latest_body [0].Value);
						_body1_v.TextColor = MetaData.BODY_TEMPERATURE.ragColor (latest_body [0].Value, Colors.ASTHMA_BLACK_N).ToForms ();
						body_temperature_list += String.Format(Vernacular.Catalog.GetString("1: {0}. {1:F0}. "), _body1_d.Text, _body1_v.Text);
					} else {
						_body1_v.Text = "--";
						_body1_v.TextColor = Theme.GetTheme ().NoValueTextColor.ToForms ();
						body_temperature_list += Vernacular.Catalog.GetString("1: Not recorded. ");
					}
					if (latest_body [1] != null) {
						_body2_d.Text = latest_body [1].StartDate.ToString ("dddd dd MMMM yyyy");
						_body2_v.Text = MetaData.BODY_TEMPERATURE.ToHumanString (latest_body [1].Value);
						_body2_v.TextColor = MetaData.BODY_TEMPERATURE.ragColor (latest_body [1].Value, Colors.ASTHMA_BLACK_N).ToForms ();
						body_temperature_list += String.Format(Vernacular.Catalog.GetString("2: {0}. {1:F0}. "), _body2_d.Text, _body2_v.Text);
					} else {
						_body2_v.Text = "--";
						_body2_v.TextColor = Theme.GetTheme().NoValueTextColor.ToForms();
						body_temperature_list += Vernacular.Catalog.GetString("2: Not recorded. ");
					}
					if (latest_body [2] != null) {
						_body3_d.Text = latest_body [2].StartDate.ToString ("dddd dd MMMM yyyy");
						_body3_v.Text = MetaData.BODY_TEMPERATURE.ToHumanString (latest_body [2].Value);
						_body3_v.TextColor = MetaData.BODY_TEMPERATURE.ragColor (latest_body [2].Value, Colors.ASTHMA_BLACK_N).ToForms ();
						body_temperature_list += String.Format(Vernacular.Catalog.GetString("3: {0}. {1:F0}. "), _body3_d.Text, _body3_v.Text);
					} else {
						_body3_v.Text = "--";
						_body3_v.TextColor = Theme.GetTheme().NoValueTextColor.ToForms();
						body_temperature_list += Vernacular.Catalog.GetString("3: Not recorded. ");
					}
					// The label is set once after all three slots are processed, so it always
					// describes the full set just displayed.
					AccessibilityEffect.SetAccessibilityLabel(_last3, body_temperature_list);
				});
			});
		}

	}
}

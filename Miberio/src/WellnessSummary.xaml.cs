/*
 * A Xamarin.Forms panel that shows, for one chosen day, the latest reading of eight wellness
 * measures, each with a coloured value, a trend arrow and an accessibility label, and opens an
 * editor when a measure's row is tapped. The constructor wires up the date buttons, row taps and
 * date picker, hands the panel to MessageCenterUtils, and runs a first refresh. A date change, or
 * a DataUpdated call naming one of the eight type keys, goes through UpdateValues. UpdateValues
 * waits a delay, queries the shared model, discards readings that started before the chosen day,
 * and then writes every label on the main thread. The same type strings are used for editors,
 * change filtering and model queries, so they must stay identical in all three places.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviTro;
using static NGraphics.FormsExtensions;

namespace Miberio
{
	public partial class WellnessSummary : StackLayout, IDataSubscriber
	{
		/// <summary>
		/// Fetched once in the constructor and read later inside the delayed continuation of
		/// UpdateValues.
		/// </summary>
		private DataModel model_;

		public WellnessSummary (DateTime? target_date = null)
		{
			// Set before InitializeComponent, so resources the XAML refers to are already present
			// when the controls are built.
			Resources = Theme.GetResourceDictionary ();

			InitializeComponent ();

			model_ = CommonApp.CurrentCommonApp.getDataModel ();

			// Placeholders that stay visible until the first delayed UpdateValues pass fills in
			// real values.
			_wellness_v.Text = "--";
			_cough_v.Text = "--";
			_appetite_v.Text = "--";
			_breathing_v.Text = "--";
			_energy_v.Text = "--";
			_pain_v.Text = "--";
			_inspo2_v.Text = "--";
			_consciousness_v.Text = "--";

			// With no argument the panel opens on today.
			_date.Date = target_date ?? DateTime.Today;
			_date.Format = Vernacular.Catalog.GetString ("D");
			_date.HorizontalAlignment = TextAlignment.Center;
			// Stops the picker from offering days after today.
			_date.MaximumDate = DateTime.Today;

			// The arrows only move the date by one day and never query the model themselves; the
			// DateSelected handler below is what refreshes the values.
			_prev.OnClickEvent += (sender, e) => {
				_date.Date = _date.Date.AddDays(-1);
			};

			_next.OnClickEvent += (sender, e) => {
				_date.Date = _date.Date.AddDays(1);
			};

			// Each row opens the editor for its own type key, using the date currently selected.
			// The new view is pushed through the shared CommonApp instance.
			_wellness.OnClickEvent += (sender, e) => {
				var view = EditorFactory.CreateEditorFor("Wellness", _date.Date);
				CommonApp.CurrentCommonApp.Push(view);
			};
			_cough.OnClickEvent += (sender, e) => {
				var view = EditorFactory.CreateEditorFor("Cough", _date.Date);
				CommonApp.CurrentCommonApp.Push(view);
			};
			_appetite.OnClickEvent += (sender, e) => {
				var view = EditorFactory.CreateEditorFor("Appetite", _date.Date);
				CommonApp.CurrentCommonApp.Push(view);
			};
			_breathing.OnClickEvent += (sender, e) => {
				var view = EditorFactory.CreateEditorFor("Breathing", _date.Date);
				CommonApp.CurrentCommonApp.Push(view);
			};
			_energy.OnClickEvent += (sender, e) => {
				var view = EditorFactory.CreateEditorFor("Energy", _date.Date);
				CommonApp.CurrentCommonApp.Push(view);
			};
			_pain.OnClickEvent += (sender, e) => {
				var view = EditorFactory.CreateEditorFor("Pain-Score", _date.Date);
				CommonApp.CurrentCommonApp.Push(view);
			};
			_inspo2.OnClickEvent += (sender, e) => {
				var view = EditorFactory.CreateEditorFor("Inspired-o2", _date.Date);
				CommonApp.CurrentCommonApp.Push(view);
			};
			_consciousness.OnClickEvent += (sender, e) => {
				var view = EditorFactory.CreateEditorFor("Conciousness", _date.Date);
				CommonApp.CurrentCommonApp.Push(view);
			};

			// Any change of selected date re-reads all eight measures for the new day.
			_date.DateSelected += (sender, e) => {
				UpdateValues ();
			};


			// Passes this panel, an IDataSubscriber, to MessageCenterUtils; the matching
			// Unsubscribe is reached through RemoveAction.
			MessageCenterUtils.DataUpdated (this);

			// Runs the first refresh. The labels still show "--" until its delay has passed.
			UpdateAll ();
		}

		#region system overrides

		~WellnessSummary ()
		{
		}

		#endregion

		#region IDataSubscriber

		/// <summary>
		/// A null set is treated as "anything may have changed". Otherwise one matching key
		/// refreshes all eight rows, so {"Cough"} redraws everything and a set holding none of the
		/// eight keys does nothing. The sources and date range are not consulted.
		/// </summary>
		public void DataUpdated (ISet<string> changes, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			if (changes == null ||
				changes.Contains ("Wellness") ||
				changes.Contains ("Cough") ||
				changes.Contains ("Appetite") ||
				changes.Contains ("Breathing") ||
				changes.Contains ("Energy") ||
				changes.Contains ("Pain-Score") ||
				changes.Contains ("Inspired-o2") ||
				changes.Contains ("Conciousness")
			) {
				UpdateAll ();
			}
		}

		/// <summary>
		/// Each get returns a new closure. The owner must invoke it to call Unsubscribe for this
		/// panel.
		/// </summary>
		public Action RemoveAction {
			get {
				return () => {
					MessageCenterUtils.Unsubscribe (this);
				};
			}
		}

		#endregion

		#region implementation

		/// <summary>
		/// Currently only forwards to UpdateValues.
		/// </summary>
		void UpdateAll ()
		{
			UpdateValues ();
		}

		void UpdateValues ()
		{
			// Waits AnimateDelays.TOTALDELAY milliseconds before reading. The model queries run
			// inside the continuation, and every control change is sent back through
			// BeginInvokeOnMainThread.
			Task.Delay ((int)AnimateDelays.TOTALDELAY).ContinueWith ((t) =>
			{
				var now = DateTime.Now;
				// Only the calendar day of the picker value is used; any time part is dropped.
				var target_date = _date.Date.Date;

				// Upper bound for the lookups. For today it is the current moment; for a past day
				// it is the next midnight, so choosing 10 March asks for the latest reading before
				// 11 March 00:00.
				var max_t = PrettyDate.IsToday(target_date) ? now : target_date.AddDays(1);

				var wellness = model_.GetLatestNumericItemForType ("Wellness", max_t);
				var cough = model_.GetLatestNumericItemForType ("Cough", max_t);
				var appetite = model_.GetLatestNumericItemForType ("Appetite", max_t);
				var breathing = model_.GetLatestNumericItemForType ("Breathing", max_t);
				var energy = model_.GetLatestNumericItemForType ("Energy", max_t);
				var pain = model_.GetLatestNumericItemForType ("Pain-Score", max_t);
				var inspo2 = model_.GetLatestNumericItemForType ("Inspired-o2", max_t);
				var consciousness = model_.GetLatestNumericItemForType ("Conciousness", max_t);
				// Readings from before the selected day are not shown as that day's.
				var day_start = target_date.ToUniversalTime();
				// The day's local midnight is compared in UTC. A day with no reading of its own
				// therefore shows "--" instead of an older value carried forward.
				if ((wellness != null) && (wellness.StartDate < day_start)) wellness = null;
				if ((cough != null) && (cough.StartDate < day_start)) cough = null;
				if ((appetite != null) && (appetite.StartDate < day_start)) appetite = null;
				if ((breathing != null) && (breathing.StartDate < day_start)) breathing = null;
				if ((energy != null) && (energy.StartDate < day_start)) energy = null;
				if ((pain != null) && (pain.StartDate < day_start)) pain = null;
				if ((inspo2 != null) && (inspo2.StartDate < day_start)) inspo2 = null;
				if ((consciousness != null) && (consciousness.StartDate < day_start)) consciousness = null;

				// The earlier reading for the trend is looked up with the current reading's
				// StartDate as the bound. It is not limited to the chosen day, so it may come from
				// any earlier date.
				var wellness_prev = (wellness != null) ? model_.GetLatestNumericItemForType ("Wellness", wellness.StartDate) : null;
				var cough_prev = (cough != null) ? model_.GetLatestNumericItemForType ("Cough", cough.StartDate) : null;
				var appetite_prev = (appetite != null) ? model_.GetLatestNumericItemForType ("Appetite", appetite.StartDate) : null;
				var breathing_prev = (breathing != null) ? model_.GetLatestNumericItemForType ("Breathing", breathing.StartDate) : null;
				var energy_prev = (energy != null) ? model_.GetLatestNumericItemForType ("Energy", energy.StartDate) : null;
				var pain_prev = (pain != null) ? model_.GetLatestNumericItemForType ("Pain-Score", pain.StartDate) : null;
				var inspo2_prev = (inspo2 != null) ? model_.GetLatestNumericItemForType ("Inspired-o2", inspo2.StartDate) : null;
				var consciousness_prev = (consciousness != null) ? model_.GetLatestNumericItemForType ("Conciousness", consciousness.StartDate) : null;

				// Controls may only be changed on the UI thread, so all results are applied in one
				// main-thread block.
				Device.BeginInvokeOnMainThread (() => {
						if (wellness != null) {
							// A present reading gets its MetaData text and a rating colour, with
							// A8_BLUE_N passed as the fallback. The accessibility label is built
							// from the text shown.
							_wellness_v.Text = MetaData.WELLNESS.ToHumanString (wellness.Value);
							_wellness_v.TextColor = MetaData.WELLNESS.ragColor (wellness.Value, Colors.A8_BLUE_N).ToForms();
							AccessibilityEffect.SetAccessibilityLabel (_wellness, string.Format (Vernacular.Catalog.GetString ("Wellness {0}", "Accessibility text"), _wellness_v.Text));
							if (wellness_prev != null) {
								// The arrow compares the shown value with the earlier reading.
								// Without an earlier reading the arrow is cleared.
								_wellness_t.Source = Trends.GetTrendArrow (wellness.Value, wellness_prev.Value);
							} else {
								_wellness_t.Source = null;
							}
						} else {
							// With no reading for the day, the value is "--" in A8_BLUE_X, there
							// is no arrow, and the label says the measure was not recorded.
							_wellness_v.Text = "--";
							_wellness_v.TextColor = Colors.A8_BLUE_X;
							_wellness_t.Source = null;
							AccessibilityEffect.SetAccessibilityLabel (_wellness, Vernacular.Catalog.GetString ("Wellness not recorded", "Accessibility text"));

						}

						if (cough != null) {
							_cough_v.Text = MetaData.COUGH.ToHumanString (cough.Value);
							_cough_v.TextColor = MetaData.COUGH.ragColor (cough.Value, Colors.A8_BLUE_N).ToForms();
							AccessibilityEffect.SetAccessibilityLabel (_cough, string.Format (Vernacular.Catalog.GetString ("Cough {0}", "Accessibility text"), _cough_v.Text));
							if (cough_prev != null) {
								_cough_t.Source = Trends.GetTrendArrow (cough.Value, cough_prev.Value);
							} else {
								_cough_t.Source = null;
							}
						} else {
							_cough_v.Text = "--";
							_cough_v.TextColor = Colors.A8_BLUE_X;
							_cough_t.Source = null;
							AccessibilityEffect.SetAccessibilityLabel (_cough, Vernacular.Catalog.GetString ("Cough not recorded", "Accessibility text"));
						}

						if (appetite != null) {
							_appetite_v.Text = MetaData.APPETITE.ToHumanString (appetite.Value);
							_appetite_v.TextColor = MetaData.APPETITE.ragColor (appetite.Value, Colors.A8_BLUE_N).ToForms();
							AccessibilityEffect.SetAccessibilityLabel (_appetite, string.Format (Vernacular.Catalog.GetString ("Appetite {0}", "Accessibility text"), _appetite_v.Text));
							if (appetite_prev != null) {
								_appetite_t.Source = Trends.GetTrendArrow (appetite.Value, appetite_prev.Value);
							} else {
								_appetite_t.Source = null;
							}
						} else {
							_appetite_v.Text = "--";
							_appetite_v.TextColor = Colors.A8_BLUE_X;
							_appetite_t.Source = null;
							AccessibilityEffect.SetAccessibilityLabel (_appetite, Vernacular.Catalog.GetString ("Appetite not recorded", "Accessibility text"));
						}

						if (breathing != null) {
							_breathing_v.Text = MetaData.BREATHING.ToHumanString (breathing.Value);
							_breathing_v.TextColor = MetaData.BREATHING.ragColor (breathing.Value, Colors.A8_BLUE_N).ToForms();
							AccessibilityEffect.SetAccessibilityLabel (_breathing, string.Format (Vernacular.Catalog.GetString ("Breathing {0}", "Accessibility text"), _breathing_v.Text));
							if (breathing_prev != null) {
								_breathing_t.Source = Trends.GetTrendArrow (breathing.Value, breathing_prev.Value);
							} else {
								_breathing_t.Source = null;
							}
						} else {
							_breathing_v.Text = "--";
							_breathing_v.TextColor = Colors.A8_BLUE_X;
							_breathing_t.Source = null;
							AccessibilityEffect.SetAccessibilityLabel (_breathing, Vernacular.Catalog.GetString ("Breathing not recorded", "Accessibility text"));
						}

						if (energy != null) {
							_energy_v.Text = MetaData.ENERGY.ToHumanString (energy.Value);
							_energy_v.TextColor = MetaData.ENERGY.ragColor (energy.Value, Colors.A8_BLUE_N).ToForms();
							AccessibilityEffect.SetAccessibilityLabel (_energy, string.Format (Vernacular.Catalog.GetString ("Energy {0}", "Accessibility text"), _energy_v.Text));
							if (energy_prev != null) {
								_energy_t.Source = Trends.GetTrendArrow (energy.Value, energy_prev.Value);
							} else {
								_energy_t.Source = null;
							}
						} else {
							_energy_v.Text = "--";
							_energy_v.TextColor = Colors.A8_BLUE_X;
							_energy_t.Source = null;
							AccessibilityEffect.SetAccessibilityLabel (_energy, Vernacular.Catalog.GetString ("Energy not recorded", "Accessibility text"));
						}

						if (pain != null) {
							_pain_v.Text = MetaData.PAIN_SCORE.ToHumanString (pain.Value);
							_pain_v.TextColor = MetaData.PAIN_SCORE.ragColor (pain.Value, Colors.A8_BLUE_N).ToForms();
							AccessibilityEffect.SetAccessibilityLabel (_pain, string.Format (Vernacular.Catalog.GetString ("Pain Score {0}", "Accessibility text"), _pain_v.Text));
							if (pain_prev != null) {
								_pain_t.Source = Trends.GetTrendArrow (pain.Value, pain_prev.Value);
							} else {
								_pain_t.Source = null;
							}
						} else {
							_pain_v.Text = "--";
							_pain_v.TextColor = Colors.A8_BLUE_X;
							_pain_t.Source = null;
							AccessibilityEffect.SetAccessibilityLabel (_pain, Vernacular.Catalog.GetString ("Pain score not recorded", "Accessibility text"));
						}

						if (inspo2 != null) {
							// Shown as a yes/no flag, not through MetaData text: 0 or 0.5 shows
							// "No", and 1 or anything higher shows "Yes". The colour still comes
							// from the INSPIRED_O2 rating.
							_inspo2_v.Text = (inspo2.Value < 1.0) ? Vernacular.Catalog.GetString ("No") : Vernacular.Catalog.GetString ("Yes") ;
							_inspo2_v.TextColor = MetaData.INSPIRED_O2.ragColor (inspo2.Value, Colors.A8_BLUE_N).ToForms();
							AccessibilityEffect.SetAccessibilityLabel (_inspo2, string.Format (Vernacular.Catalog.GetString ("Inspired supplementary oxygen {0}", "Accessibility text"), _inspo2_v.Text));
							if (inspo2_prev != null) {
								_inspo2_t.Source = Trends.GetTrendArrow (inspo2.Value, inspo2_prev.Value);
							} else {
								_inspo2_t.Source = null;
							}
						} else {
							_inspo2_v.Text = "--";
							_inspo2_v.TextColor = Colors.A8_BLUE_X;
							_inspo2_t.Source = null;
							AccessibilityEffect.SetAccessibilityLabel (_inspo2, Vernacular.Catalog.GetString ("Inspired supplementary oxygen not recorded", "Accessibility text"));
						}

						if (consciousness != null) {
							// Only the first character of the MetaData text is shown, and the
							// accessibility label reads that same single character.
							_consciousness_v.Text = MetaData.CONSCIOUSNESS.ToHumanString (consciousness.Value).Substring(0,1);
							_consciousness_v.TextColor = MetaData.CONSCIOUSNESS.ragColor (consciousness.Value, Colors.A8_BLUE_N).ToForms();
							AccessibilityEffect.SetAccessibilityLabel (_consciousness, string.Format (Vernacular.Catalog.GetString ("Consciousness {0}", "Accessibility text"), _consciousness_v.Text));
							// Consciousness never shows a trend arrow, even when a reading exists.
							_consciousness_t.Source = null;
						} else {
							_consciousness_v.Text = "--";
							_consciousness_v.TextColor = Colors.A8_BLUE_X;
							_consciousness_t.Source = null;
							AccessibilityEffect.SetAccessibilityLabel (_consciousness, Vernacular.Catalog.GetString ("Consciousness not recorded", "Accessibility text"));
						}
				});
			});
		}
		#endregion
	}
}

/*
 * Shows blood glucose and blood ketone readings in a Xamarin.Forms stack layout. One section shows
 * the latest reading on or before a chosen date, with a trend arrow that compares it to the
 * reading before it. Another section lists the three most recent readings of each type. The
 * constructor wires up the day-step and editor buttons, registers the view with MessageCenterUtils
 * and triggers a first refresh. UpdateValues refreshes the date-bound section and Update refreshes
 * the last-three lists: each waits a fixed delay, queries the shared data model in a task
 * continuation, then writes the labels on the main thread.
 */
using System;
using System.Collections.Generic;
using SelviTro;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NGraphics;
using System.Threading.Tasks;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace Miberio
{
    [XamlFilePath("Modules/Glucose/GlucoseSummary.xaml")]
	public partial class GlucoseSummary : StackLayout, IDataSubscriber
	{
		/// <summary>
		/// Data model taken from the current app once in the constructor; both refresh
		/// continuations read from it.
		/// </summary>
		DataModel model_;

		public GlucoseSummary(DateTime? target_date = null)
		{
			Resources = Theme.GetResourceDictionary();
			InitializeComponent();

			model_ = CommonApp.CurrentCommonApp.getDataModel();

			// Placeholders stay visible until the delayed refresh fills the labels; only the
			// glucose value labels get one here.
			_glucose_v.Text = "--";
			_glucose1_v.Text = "--";
			_glucose2_v.Text = "--";
			_glucose3_v.Text = "--";

			_date.Date = target_date ?? DateTime.Today;
			_date.Format = Vernacular.Catalog.GetString("D", null);
			_date.HorizontalAlignment = TextAlignment.Center;
			_date.MaximumDate = DateTime.Today;

			// Changing _date.Date raises DateSelected, so the prev and next buttons refresh the
			// date-bound section through the handler below.
			_prev.OnClickEvent += delegate {
				_date.Date = _date.Date.AddDays(-1);
			};

			_next.OnClickEvent += delegate {
				_date.Date = _date.Date.AddDays(1);
			};

			_glucose.OnClickEvent += delegate {
				// The editor opens for the date currently selected in the picker, not for today.
				View cp = EditorFactory.CreateEditorFor("Blood-Glucose-mmol/L", _date.Date);
				CommonApp.CurrentCommonApp.Push(cp, Direction.RightToLeft);
			};

			_ketone.OnClickEvent += delegate {
				View cp = EditorFactory.CreateEditorFor("Blood-Ketone", _date.Date);
				CommonApp.CurrentCommonApp.Push(cp, Direction.RightToLeft);
			};

			// Only UpdateValues depends on the picked date; the last-three lists always count back
			// from the current time, so they are not refreshed here.
			_date.DateSelected += delegate {
				UpdateValues();
			};


			// Registration comes before the first refresh; RemoveAction undoes it.
			MessageCenterUtils.DataUpdated(this);

			UpdateAll();
		}

		/// <summary>
		/// Only the change set is inspected; sources and the date range are ignored, so any glucose
		/// or ketone change reruns both refreshes whatever dates it covers.
		/// </summary>
		public void DataUpdated(ISet<string> changes, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// A null change set means everything may have changed. Glucose and ketone changes
			// trigger a refresh.
			if (changes == null || changes.Contains("Blood-Glucose-mmol/L") || changes.Contains("Blood-Ketone")) 
			{
				UpdateAll();
			}
		}

		/// <summary>
		/// Returns a delegate the owner can call when discarding this view; it unsubscribes from
		/// MessageCenterUtils.
		/// </summary>
		public Action RemoveAction
		{
			get { return () => { MessageCenterUtils.Unsubscribe(this); }; }
		}

		~GlucoseSummary()
		{
		}

		/// <summary>
		/// The two refreshes schedule independent continuations and write disjoint sets of labels,
		/// so the order in which they finish does not matter.
		/// </summary>
		void UpdateAll()
		{
			UpdateValues();
			Update();
		}

		void UpdateValues()
		{
			// Waits AnimateDelays.TOTALDELAY milliseconds before querying; the model reads then
			// run off the UI thread.
			System.Threading.Tasks.Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith((t) =>
			{
				var target_date = _date.Date.Date; // date only

				DateTime before_target_date;

				// For today the bound is the current time; for a past day it is midnight at the
				// start of the next day, so readings from anywhere in the target day qualify.
				// Example: target 10 March gives a bound of 11 March 00:00.
				if (PrettyDate.IsToday(target_date))
				{
					before_target_date = DateTime.Now; // now
				}
				else
				{
					before_target_date = target_date.AddDays(1);
				}

				NumericItem latest_glucose = model_.GetLatestNumericItemForType("Blood-Glucose-mmol/L", before_target_date);
				// The previous reading is found by querying again with the latest reading's
				// StartDate as the bound; without a latest reading there is nothing to compare
				// against, so it stays null.
				NumericItem latest_glucose_prev = latest_glucose != null ? model_.GetLatestNumericItemForType("Blood-Glucose-mmol/L", latest_glucose.StartDate) : null;
				NumericItem latest_ketone = model_.GetLatestNumericItemForType("Blood-Ketone", before_target_date);
				NumericItem latest_ketone_prev = latest_ketone != null ? model_.GetLatestNumericItemForType("Blood-Ketone", latest_ketone.StartDate) : null;

				// Label updates must happen on the UI thread, so the results are marshalled back
				// there.
				Device.BeginInvokeOnMainThread(() =>
				{
					if (latest_glucose != null)
					{
						_glucose_v.Text = MetaData.BLOOD_GLUCOSE_MMOL.ToHumanString(latest_glucose.Value);
                        _glucose_v.TextColor = MetaData.BLOOD_GLUCOSE_MMOL.ragColor(latest_glucose.Value, Colors.A8_BLUE_N).ToForms();
						// The accessibility label reuses the formatted text, so a screen reader
						// announces the same value that is shown.
						AccessibilityEffect.SetAccessibilityLabel(_glucose, string.Format(Vernacular.Catalog.GetString("Blood glucose {0}", "Accessibility text"), _glucose_v.Text));
						if (latest_glucose_prev != null)
						{
							_glucose_t.Source = Trends.GetTrendArrow(latest_glucose.Value, latest_glucose_prev.Value);
						}
						else
						{
							// Clearing the arrow keeps a trend from a previously shown date from
							// lingering.
							_glucose_t.Source = null;
						}
					}
					else
					{
						// Resetting text, colour, arrow and label means that moving to a date with
						// no reading leaves no stale values.
						_glucose_v.Text = "--";
						_glucose_v.TextColor = Colors.A8_BLUE_X;
						_glucose_t.Source = null;
						AccessibilityEffect.SetAccessibilityLabel(_glucose, Vernacular.Catalog.GetString("Blood glucose not recorded", "Accessibility text"));
					}

					// Ketone handling mirrors the glucose branch above, using the ketone metadata.
					if (latest_ketone != null)
					{
						_ketone_v.Text = MetaData.BLOOD_KETONE_MMOL.ToHumanString(latest_ketone.Value);
                        _ketone_v.TextColor = MetaData.BLOOD_KETONE_MMOL.ragColor(latest_ketone.Value, Colors.A8_BLUE_N).ToForms();
						AccessibilityEffect.SetAccessibilityLabel(_ketone, string.Format(Vernacular.Catalog.GetString("Blood ketone {0}", "Accessibility text"), _ketone_v.Text));
						if (latest_ketone_prev != null)
						{
							_ketone_t.Source = Trends.GetTrendArrow(latest_ketone.Value, latest_ketone_prev.Value);
						}
						else
						{
							_ketone_t.Source = null;
						}
					}
					else
					{
						_ketone_v.Text = "--";
						_ketone_v.TextColor = Colors.A8_BLUE_X;
						_ketone_t.Source = null;
						AccessibilityEffect.SetAccessibilityLabel(_ketone, Vernacular.Catalog.GetString("Blood ketone not recorded", "Accessibility text"));
					}
				});
			});
		}

		void Update()
		{
			System.Threading.Tasks.Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith((t) =>
			{
				DateTime before_date = DateTime.Now;

				// get last three blood glucose values
				NumericItem[] latest_glucose = new NumericItem[3];
				before_date = DateTime.Now;
				// Each found reading's StartDate becomes the bound for the next lookup, so the
				// loop walks backwards in time. Example: readings at 08:00, 12:00 and 18:00 with
				// the time now 20:00 yield 18:00, then 12:00, then 08:00. A null result leaves the
				// bound unchanged.
				for (int i = 0; i < latest_glucose.Length; i++)
				{
					latest_glucose[i] = model_.GetLatestNumericItemForType("Blood-Glucose-mmol/L", before_date);
					if (latest_glucose[i] != null)
					{
						before_date = latest_glucose[i].StartDate;
					}
				}

				// get last three blood ketone values
				NumericItem[] latest_ketone = new NumericItem[3];
				before_date = DateTime.Now;
				for (int i = 0; i < latest_ketone.Length; i++)
				{
					latest_ketone[i] = model_.GetLatestNumericItemForType("Blood-Ketone", before_date);
					if (latest_ketone[i] != null)
					{
						before_date = latest_ketone[i].StartDate;
					}
				}

				Device.BeginInvokeOnMainThread(() =>
				{
					// These strings collect a spoken summary of all three slots, which becomes the
					// section's accessibility label at the end.
					string glucose_description = Vernacular.Catalog.GetString("Your last 3 blood glucose readings: ");
					string ketone_description = Vernacular.Catalog.GetString("Your last 3 blood ketone readings: ");

					if (latest_glucose[0] != null)
					{
						// The date uses a fixed pattern, and the day and month names come from the
						// current culture.
						_glucose1_d.Text = latest_glucose[0].StartDate.ToString("dddd dd MMMM yyyy");
						_glucose1_v.Text = MetaData.BLOOD_GLUCOSE_MMOL.ToHumanString(latest_glucose[0].Value);
                        _glucose1_v.TextColor = MetaData.BLOOD_GLUCOSE_MMOL.ragColor(latest_glucose[0].Value, Colors.A8_BLUE_N).ToForms();
						// Each present slot appends "n: date. value. " to the summary, using the
						// label texts just set.
						glucose_description += string.Format(Vernacular.Catalog.GetString("1: {0}. {1}. "), _glucose1_d.Text, _glucose1_v.Text);

					}
					else
					{
						// A missing slot shows the placeholder value and adds a "Not recorded"
						// entry to the summary.
						_glucose1_v.Text = "--";
						_glucose1_v.TextColor = Colors.A8_BLUE_X;
						glucose_description += Vernacular.Catalog.GetString("1: Not recorded. ");
					}

					if (latest_glucose[1] != null)
					{
						_glucose2_d.Text = latest_glucose[1].StartDate.ToString("dddd dd MMMM yyyy");
						_glucose2_v.Text = MetaData.BLOOD_GLUCOSE_MMOL.ToHumanString(latest_glucose[1].Value);
                        _glucose2_v.TextColor = MetaData.BLOOD_GLUCOSE_MMOL.ragColor(latest_glucose[1].Value, Colors.A8_BLUE_N).ToForms();
						glucose_description += string.Format(Vernacular.Catalog.GetString("2: {0}. {1}. "), _glucose2_d.Text, _glucose2_v.Text);
					}
					else
					{
						_glucose2_v.Text = "--";
						_glucose2_v.TextColor = Colors.A8_BLUE_X;
						glucose_description += Vernacular.Catalog.GetString("2: Not recorded. ");
					}

					if (latest_glucose[2] != null)
					{
						_glucose3_d.Text = latest_glucose[2].StartDate.ToString("dddd dd MMMM yyyy");
						_glucose3_v.Text = MetaData.BLOOD_GLUCOSE_MMOL.ToHumanString(latest_glucose[2].Value);
                        _glucose3_v.TextColor = MetaData.BLOOD_GLUCOSE_MMOL.ragColor(latest_glucose[2].Value, Colors.A8_BLUE_N).ToForms();
						glucose_description += string.Format(Vernacular.Catalog.GetString("3: {0}. {1}. "), _glucose3_d.Text, _glucose3_v.Text);
					}
					else
					{
						_glucose3_v.Text = "--";
						_glucose3_v.TextColor = Colors.A8_BLUE_X;
						glucose_description += Vernacular.Catalog.GetString("3: Not recorded. ");
					}

					// Ketone slots follow the same pattern as the glucose slots, using the ketone
					// metadata.
					if (latest_ketone[0] != null)
					{
						_ketone1_d.Text = latest_ketone[0].StartDate.ToString("dddd dd MMMM yyyy");
						_ketone1_v.Text = MetaData.BLOOD_KETONE_MMOL.ToHumanString(latest_ketone[0].Value);
                        _ketone1_v.TextColor = MetaData.BLOOD_KETONE_MMOL.ragColor(latest_ketone[0].Value, Colors.A8_BLUE_N).ToForms();
						ketone_description += string.Format(Vernacular.Catalog.GetString("1: {0}. {1}. "), _ketone1_d.Text, _ketone1_v.Text);
					}
					else
					{
						_ketone1_v.Text = "--";
						_ketone1_v.TextColor = Colors.A8_BLUE_X;
						ketone_description += Vernacular.Catalog.GetString("1: Not recorded. ");
					}

					if (latest_ketone[1] != null)
					{
						_ketone2_d.Text = latest_ketone[1].StartDate.ToString("dddd dd MMMM yyyy");
						_ketone2_v.Text = MetaData.BLOOD_KETONE_MMOL.ToHumanString(latest_ketone[1].Value);
                        _ketone2_v.TextColor = MetaData.BLOOD_KETONE_MMOL.ragColor(latest_ketone[1].Value, Colors.A8_BLUE_N).ToForms();
						ketone_description += string.Format(Vernacular.Catalog.GetString("2: {0}. {1}. "), _ketone2_d.Text, _ketone2_v.Text);
					}
					else
					{
						_ketone2_v.Text = "--";
                        _ketone2_v.TextColor = Colors.A8_BLUE_X;
						ketone_description += Vernacular.Catalog.GetString("2: Not recorded. ");
					}

					if (latest_ketone[2] != null)
					{
						_ketone3_d.Text = latest_ketone[2].StartDate.ToString("dddd dd MMMM yyyy");
						_ketone3_v.Text = MetaData.BLOOD_KETONE_MMOL.ToHumanString(latest_ketone[2].Value);
                        _ketone3_v.TextColor = MetaData.BLOOD_KETONE_MMOL.ragColor(latest_ketone[2].Value, Colors.A8_BLUE_N).ToForms();
						ketone_description += string.Format(Vernacular.Catalog.GetString("3: {0}. {1}. "), _ketone3_d.Text, _ketone3_v.Text);
					}
					else
					{
						_ketone3_v.Text = "--";
                        _ketone3_v.TextColor = Colors.A8_BLUE_X;
						ketone_description += Vernacular.Catalog.GetString("3: Not recorded. ");
					}

					// Labels are assigned only after all three slots have been appended, so each
					// summary is complete.
					AccessibilityEffect.SetAccessibilityLabel(_last3_glucose, glucose_description);
					AccessibilityEffect.SetAccessibilityLabel(_last3_ketone, ketone_description);
				});
			});
		}
	}
}

/*
 * Shows peak flow and forced exhalation volume readings in two ways. The first is the reading for
 * the date the user picked, with a trend arrow against the reading before it. The second is the
 * three most recent readings of each type, with their dates. The constructor wires up the date
 * picker, the previous/next day buttons and the editor buttons, registers with MessageCenterUtils,
 * then runs UpdateAll. Both update paths wait AnimateDelays.TOTALDELAY, query model_ on a
 * background continuation, and write labels inside Device.BeginInvokeOnMainThread.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using SelviTro;
using NGraphics;
using System.Threading.Tasks;

namespace Miberio
{
	public partial class PeakFlowSummary : StackLayout, IDataSubscriber
	{
		/// <summary>
		/// Data source for both update methods, fetched once from the running CommonApp and read
		/// from background continuations.
		/// </summary>
		private DataModel model_;

		public PeakFlowSummary(DateTime? target_date = null)
		{
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();

			model_ = CommonApp.CurrentCommonApp.getDataModel ();

			// Placeholder text shown until the delayed updates finish; "--" is also the text used
			// whenever a slot has no reading.
			_pef_v.Text = "--";
			_fev_v.Text = "--";
			_pef1_v.Text = "--";
			_pef2_v.Text = "--";
			_pef3_v.Text = "--";
			_fev1_v.Text = "--";
			_fev2_v.Text = "--";
			_fev3_v.Text = "--";


			// A null target_date means today, and MaximumDate keeps the picker from selecting a
			// day after today.
			_date.Date = target_date == null ? DateTime.Today : (DateTime)target_date;
			_date.Format = Vernacular.Catalog.GetString ("D");
			_date.HorizontalAlignment = Xamarin.Forms.TextAlignment.Center;
			_date.MaximumDate = DateTime.Today;
			// The previous and next buttons shift the picked date by one day, and changing
			// _date.Date raises DateSelected, which reloads the picked-day values.
			_prev.OnClickEvent += (sender, e) => {
				_date.Date = _date.Date.AddDays (-1);
			};
			_next.OnClickEvent += (sender, e) => {
				_date.Date = _date.Date.AddDays (1);
			};
			// Each editor button opens an editor for its type key and the currently picked date,
			// pushed with a right-to-left transition.
			_pef.OnClickEvent += (sender, e) => {
				var page = EditorFactory.CreateEditorFor ("Peak-Flow", _date.Date);
				CommonApp.CurrentCommonApp.Push (page, Direction.RightToLeft);
			};
			_fev.OnClickEvent += (sender, e) => {
				var page = EditorFactory.CreateEditorFor ("Forced-Exhalation-Volume", _date.Date);
				CommonApp.CurrentCommonApp.Push (page, Direction.RightToLeft);
			};

			// Only the picked-day section depends on the date, so a date change runs UpdateValues
			// and not the last-three list.
			_date.DateSelected += (object sender, DateChangedEventArgs e) => {
				UpdateValues ();
			};

			MessageCenterUtils.DataUpdated (this);
			UpdateAll ();
		}

		/// <summary>
		/// A null changes set is treated as a change to everything and refreshes both sections.
		/// Otherwise only the two reading type keys and the two target keys trigger a refresh.
		/// </summary>
		public void DataUpdated (ISet<string> changes, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			if (changes == null 
 				|| changes.Contains ("Peak-Flow")
				|| changes.Contains ("Forced-Exhalation-Volume") 
				|| changes.Contains ("Pef-target") 
				|| changes.Contains ("Fev1-target")) {
				UpdateAll ();
			}
		}

		/// <summary>
		/// Each get returns a new delegate that, when invoked, unsubscribes this view through
		/// MessageCenterUtils.
		/// </summary>
		public Action RemoveAction {
			get {
				return () => {
					MessageCenterUtils.Unsubscribe(this);
				};
			}
		}

		~PeakFlowSummary()
		{
		}

		/// <summary>
		/// Starts two independent delayed tasks whose completion order is not fixed. They write to
		/// separate labels, so neither overwrites the other.
		/// </summary>
		void UpdateAll ()
		{
			UpdateValues ();
			Update ();
		}

		void UpdateValues()
		{
			// Bump off into a background task
			Task.Delay ((int)AnimateDelays.TOTALDELAY).ContinueWith
				(t => {
					DateTime now = DateTime.Now;
					DateTime select_date = _date.Date.Date;
					// Upper bound for the lookup is now when the picked day is today, otherwise
					// midnight at the start of the following day. For example, picking 10 March
					// gives 11 March 00:00, so the newest reading up to that point is fetched.
					DateTime end_date = PrettyDate.IsToday(select_date) ? now : select_date.AddDays(1) ;
					NumericItem pef_item, fev_item;
					NumericItem pef_prev_item, fev_prev_item;
					pef_item = model_.GetLatestNumericItemForType ("Peak-Flow", end_date);
					fev_item = model_.GetLatestNumericItemForType ("Forced-Exhalation-Volume", end_date);
					// Drops a reading that started before the picked day, compared in UTC against
					// StartDate, so only that day's readings show. For 10 March, a newest reading
					// from 9 March becomes null and the label shows "--".
					if (pef_item != null && pef_item.StartDate < select_date.ToUniversalTime())
						pef_item = null;
					if (fev_item != null && fev_item.StartDate < select_date.ToUniversalTime())
						fev_item = null;
					// The previous reading is the newest one up to the shown reading's start; it
					// is used only to choose the trend arrow.
					pef_prev_item = pef_item == null ? null : model_.GetLatestNumericItemForType ("Peak-Flow", pef_item.StartDate);
					fev_prev_item = fev_item == null ? null : model_.GetLatestNumericItemForType ("Forced-Exhalation-Volume", fev_item.StartDate);
			// Label and image properties are set on the UI thread using the items captured by the
			// background continuation above.
			Device.BeginInvokeOnMainThread (() => {

				if (pef_item != null) {
					_pef_v.Text = MetaData.PEF.ToHumanString(pef_item.Value);
					_pef_v.TextColor = MetaData.PEF.ragColor(pef_item.Value,Colors.ASTHMA_BLACK_N,double.NaN).ToForms();
					// The accessibility label reuses the formatted value text, so screen readers
					// hear the same value that is displayed.
					AccessibilityEffect.SetAccessibilityLabel (_pef, string.Format (Vernacular.Catalog.GetString ("Peak flow {0}", "Accessibility text"), _pef_v.Text));
					if (pef_prev_item != null) {
						_pef_t.Source = Trends.GetTrendArrow (pef_item.Value, pef_prev_item.Value);
					} else {
						_pef_t.Source = null;
					}
				} else {
					// No reading on the picked day gives placeholder text, the theme's no-value
					// colour, no arrow and a "not recorded" accessibility label.
					_pef_v.Text = "--";
					_pef_v.TextColor = Theme.GetTheme ().NoValueTextColor.ToForms ();
					_pef_t.Source = null;
					AccessibilityEffect.SetAccessibilityLabel (_pef, Vernacular.Catalog.GetString ("Peak flow not recorded", "Accessibility text"));
				}
				if (fev_item != null) {
					_fev_v.Text = MetaData.FEV.ToHumanString(fev_item.Value);
					_fev_v.TextColor = MetaData.FEV.ragColor(fev_item.Value,Colors.ASTHMA_BLACK_N,double.NaN).ToForms();
					AccessibilityEffect.SetAccessibilityLabel (_fev, string.Format (Vernacular.Catalog.GetString ("Forced exhalation volume {0}", "Accessibility text"), _fev_v.Text));
					if (fev_prev_item != null) {
						_fev_t.Source = Trends.GetTrendArrow (fev_item.Value, fev_prev_item.Value);
					} else {
						_fev_t.Source = null;
					}
				} else {
					_fev_v.Text = "--";
					_fev_v.TextColor = Theme.GetTheme ().NoValueTextColor.ToForms ();
					_fev_t.Source = null;
					AccessibilityEffect.SetAccessibilityLabel (_fev, Vernacular.Catalog.GetString ("Forced exhalation volume not recorded", "Accessibility text"));
				}


			}); 
				});
		}

		void Update()
		{
			// Bump off into a background task
			Task.Delay ((int)AnimateDelays.TOTALDELAY).ContinueWith
			(t => {

				DateTime now = DateTime.Now;
				DateTime select_date = _date.Date.Date;
				// Slot 0 holds the newest reading and slots 1 and 2 the earlier ones; any slot may
				// be null.
				NumericItem[] latest_pef = new NumericItem[3];
				NumericItem[] latest_fev = new NumericItem[3];

				// Walks back three steps from now. Each type keeps its own cursor, which moves to
				// that type's reading start if there is one. If none exists, that cursor stays
				// put and the remaining slots repeat the same nulls.
				DateTime pef_now = now;
				DateTime fev_now = now;
				for (int i = 0; i < 3; i++)
				{
					NumericItem pef_item = model_.GetLatestNumericItemForType("Peak-Flow", pef_now);
					NumericItem fev_item = model_.GetLatestNumericItemForType("Forced-Exhalation-Volume", fev_now);
					latest_pef[i] = pef_item;
					latest_fev[i] = fev_item;
					if (pef_item != null)
					{
						pef_now = pef_item.StartDate;
					}
					if (fev_item != null)
					{
						fev_now = fev_item.StartDate;
					}
				}

				Device.BeginInvokeOnMainThread (() => {


				// Each accessibility string starts with a heading and gets one sentence per slot
				// appended in slot order 1 to 3, so the spoken order matches the rows.
				string acc_pef = Vernacular.Catalog.GetString("Your last 3 peak flow readings: ");
				string acc_fev = Vernacular.Catalog.GetString("Your last 3 forced exhalation volume readings: ");

					if (latest_pef[0] != null)
					{
						// The date label is set only for a present reading. In the null branch
						// only the value label is reset, so the date label keeps its previous
						// text.
						_pef1_d.Text = latest_pef[0].StartDate.ToString("dddd dd MMMM yyyy");
						_pef1_v.Text = MetaData.PEF.ToHumanString(latest_pef[0].Value);
						_pef1_v.TextColor = MetaData.PEF.ragColor(latest_pef[0].Value,Colors.ASTHMA_BLACK_N,double.NaN).ToForms();
						acc_pef += string.Format(Vernacular.Catalog.GetString("1: {0} {1:F0}. "), _pef1_d.Text, _pef1_v.Text);
					}
					else
					{
						_pef1_v.Text = "--";
						_pef1_v.TextColor = Theme.GetTheme().NoValueTextColor.ToForms();
						acc_pef += Vernacular.Catalog.GetString("1: Not recorded. ");
					}
					if (latest_pef[1] != null)
					{
						_pef2_d.Text = latest_pef[1].StartDate.ToString("dddd dd MMMM yyyy");
						_pef2_v.Text = MetaData.PEF.ToHumanString(latest_pef[1].Value);
						_pef2_v.TextColor = MetaData.PEF.ragColor(latest_pef[1].Value,Colors.ASTHMA_BLACK_N,double.NaN).ToForms();
						acc_pef += string.Format(Vernacular.Catalog.GetString("2: {0} {1:F0}. "), _pef2_d.Text, _pef2_v.Text);
					}
					else
					{
						_pef2_v.Text = "--";
						_pef2_v.TextColor = Theme.GetTheme().NoValueTextColor.ToForms();
						acc_pef += Vernacular.Catalog.GetString("2: Not recorded. ");
					}
					if (latest_pef[2] != null)
					{
						_pef3_d.Text = latest_pef[2].StartDate.ToString("dddd dd MMMM yyyy");
						_pef3_v.Text = MetaData.PEF.ToHumanString(latest_pef[2].Value);
						_pef3_v.TextColor = MetaData.PEF.ragColor(latest_pef[2].Value,Colors.ASTHMA_BLACK_N,double.NaN).ToForms();
						acc_pef += string.Format(Vernacular.Catalog.GetString("3: {0} {1:F0}. "), _pef3_d.Text, _pef3_v.Text);
					}
					else
					{
						_pef3_v.Text = "--";
						_pef3_v.TextColor = Theme.GetTheme().NoValueTextColor.ToForms();
						acc_pef += Vernacular.Catalog.GetString("3: Not recorded. ");
					}

					// Same per-slot handling as the peak flow rows, using the FEV metadata for
					// formatting and colour.
					if (latest_fev[0] != null)
					{
						_fev1_d.Text = latest_fev[0].StartDate.ToString("dddd dd MMMM yyyy");
						_fev1_v.Text = MetaData.FEV.ToHumanString(latest_fev[0].Value);
						_fev1_v.TextColor = MetaData.FEV.ragColor(latest_fev[0].Value,Colors.ASTHMA_BLACK_N,double.NaN).ToForms();
						acc_fev += string.Format(Vernacular.Catalog.GetString("1: {0} {1:F0}. "), _fev1_d.Text, _fev1_v.Text);
					}
					else
					{
						_fev1_v.Text = "--";
						_fev1_v.TextColor = Theme.GetTheme().NoValueTextColor.ToForms();
						acc_fev += Vernacular.Catalog.GetString("1: Not recorded. ");
					}
					if (latest_fev[1] != null)
					{
						_fev2_d.Text = latest_fev[1].StartDate.ToString("dddd dd MMMM yyyy");
						_fev2_v.Text = MetaData.FEV.ToHumanString(latest_fev[1].Value);
						_fev2_v.TextColor = MetaData.FEV.ragColor(latest_fev[1].Value,Colors.ASTHMA_BLACK_N,double.NaN).ToForms();
						acc_fev += string.Format(Vernacular.Catalog.GetString("2: {0} {1:F0}. "), _fev2_d.Text, _fev2_v.Text);
					}
					else
					{
						_fev2_v.Text = "--";
						_fev2_v.TextColor = Theme.GetTheme().NoValueTextColor.ToForms();
						acc_fev += Vernacular.Catalog.GetString("2: Not recorded. ");
					}
					if (latest_fev[2] != null)
					{
						_fev3_d.Text = latest_fev[2].StartDate.ToString("dddd dd MMMM yyyy");
						_fev3_v.Text = MetaData.FEV.ToHumanString(latest_fev[2].Value);
						_fev3_v.TextColor = MetaData.FEV.ragColor(latest_fev[2].Value,Colors.ASTHMA_BLACK_N,double.NaN).ToForms();
						acc_fev += string.Format(Vernacular.Catalog.GetString("3: {0} {1:F0}. "), _fev3_d.Text, _fev3_v.Text);
					}
					else
					{
						_fev3_v.Text = "--";
						_fev3_v.TextColor = Theme.GetTheme().NoValueTextColor.ToForms();
						acc_fev += Vernacular.Catalog.GetString("3: Not recorded. ");
					}

					// Each three-row summary gets one combined accessibility label holding all
					// three slots instead of a label per field.
					AccessibilityEffect.SetAccessibilityLabel(_last3_pef, acc_pef);
					AccessibilityEffect.SetAccessibilityLabel(_last3_fev, acc_fev);

				}); 
			});
		}

	}
}

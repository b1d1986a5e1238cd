/*
 * A summary panel for under-12 asthma surveys, showing the score of the latest survey on or before
 * a chosen date, a trend arrow against the survey before it, and the dates and scores of up to
 * three earlier surveys. The constructor wires the date picker, the previous/next buttons and the
 * help toggle, and hands UpdateValues to an Updater that runs it once after a delay and again on
 * each date selection. UpdateValues reads the surveys first, then sets the labels on the main
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Forms;
using Miberio;
using SelviTro;
using NGraphics;
using TextAlignment = Xamarin.Forms.TextAlignment;
using Colors = Miberio.Colors;

namespace Asthma
{
	public partial class U12SurveySummary : StackLayout
	{
		/// <summary>
		/// Data source for survey lookups, taken once from the current app at construction.
		/// </summary>
		private DataModel model_;
		/// <summary>
		/// Runs UpdateValues; the date handler reads it only when fired, after the constructor has
		/// assigned it.
		/// </summary>
		private Updater updater_;

		public U12SurveySummary( DateTime? target_date = null)
		{			
			model_ = CommonApp.CurrentCommonApp.getDataModel();

			Resources = Theme.GetResourceDictionary();
			InitializeComponent();

			// A null target date falls back to today; MaximumDate keeps the picker from going past
			// today.
			_date.Date = target_date != null ? target_date.GetValueOrDefault() : DateTime.Today;
			_date.Format = Vernacular.Catalog.GetString( "D", context: null);
			_date.HorizontalAlignment = TextAlignment.Center;
			_date.MaximumDate = DateTime.Today;

			// Help messages
			_scores_help.OnClickEvent += (object sender, EventArgs e) => 
			{
				// Clicking either the help button or the message itself flips the message's
				// visibility.
				_scores_help_msg.IsVisible = ! _scores_help_msg.IsVisible;
			};
			_scores_help_msg.OnClickEvent += (object sender, EventArgs e) => 
			{
				_scores_help_msg.IsVisible = ! _scores_help_msg.IsVisible;
			};

			// Can increment or decrement date
			_prev.OnClickEvent += (object sender, EventArgs e) => _date.Date = _date.Date.AddDays( -1);
			// These change _date.Date, which raises DateSelected and so refreshes the summary.
			_next.OnClickEvent += (object sender, EventArgs e) => _date.Date = _date.Date.AddDays( 1);

			// Be updated when a new date is selected
			_date.DateSelected += (object sender, DateChangedEventArgs e) => 
			{
				updater_.Run( 0);
			};

			// UpdateValues is wrapped here and triggered through Run(0).
			updater_ = new Updater( "Under12 Survey Summary", 20, () => UpdateValues());
			// The first refresh waits AnimateDelays.TOTALDELAY milliseconds.
			Task.Delay( (int) AnimateDelays.TOTALDELAY).ContinueWith( ( Task t) => updater_.Run( 0));
		}

		/// <summary>
		/// Returns a no-op action; its work is the lookup and the queued UI update.
		/// </summary>
		private Action UpdateValues()
		{
			// The latest survey plus the 3 before it, each found before the previous one's start
			DateTime period_to = _date.Date.AddDays( 1);
			JsonItem[] latest_surveys = new JsonItem[ 4];
			for( int i = 0; i < 4; i++)
			{
				latest_surveys[ i] = model_.GetLatestJsonItemForType( "Asthma-Under12-Survey", period_to, -1);
				// Stopping at the first missing survey leaves the later slots null, which the UI
				// code treats as not recorded.
				if( latest_surveys[ i] == null)
					break;
				period_to = latest_surveys[ i].StartDate;
			}
			// Label changes are queued onto the main thread.
			Device.BeginInvokeOnMainThread( () =>
			{
				// Defaults
				_latest_score.Text = "--";
				_latest_score.TextColor = Theme.GetTheme().NoValueTextColor.ToForms();
				_latest_trend.Source = null;
				_score1_d.Text = "Not recorded";
				_score1_v.Text = "--";
				_score1_v.TextColor = Colors.A8_BLUE_N.ToForms();
				_score2_d.Text = "Not recorded";
				_score2_v.Text = "--";
				_score2_v.TextColor = Colors.A8_BLUE_N.ToForms();
				_score3_d.Text = "Not recorded";
				_score3_v.Text = "--";
				_score3_v.TextColor = Colors.A8_BLUE_N.ToForms();

				AsthmaUnder12SurveyObject[] u12_obj = new AsthmaUnder12SurveyObject[ 4];
				int i;
				for( i = 0; i < latest_surveys.Length; i++)
				{
					if( latest_surveys[ i] != null)
						u12_obj[ i] = Newtonsoft.Json.JsonConvert.DeserializeObject<AsthmaUnder12SurveyObject>( latest_surveys[ i].Value);
				}
				// Display the latest
				if( latest_surveys[ 0] != null && u12_obj[ 0] != null)
				{
					// Scores
					_latest_score.Text = MetaData.ASTHMA_UNDER12_SURVEY.ToHumanString( u12_obj[ 0].score);
					_latest_score.TextColor = MetaData.ASTHMA_UNDER12_SURVEY.ragColor(u12_obj[ 0].score, Theme.GetTheme().PageHeaderTextColor.ToNGraphics()).ToForms();
				}
				if( latest_surveys[ 1] != null && u12_obj[ 1] != null)
				{
					// History
					_score1_d.Text = latest_surveys[ 1].StartDate.ToLocalTime().ToString( "dddd dd MMMM yyyy HH:mm");
					_score1_v.Text = MetaData.ASTHMA_UNDER12_SURVEY.ToHumanString( u12_obj[ 1].score);
					_score1_v.TextColor = MetaData.ASTHMA_UNDER12_SURVEY.ragColor(u12_obj[ 1].score, Theme.GetTheme().PageHeaderTextColor.ToNGraphics()).ToForms();
				}
				// The arrow needs both the latest and the previous scores.
				if( u12_obj[ 0] != null && u12_obj[ 1] != null)
				{
					// Trend arrow
					_latest_trend.Source = Trends.GetTrendArrow( u12_obj[ 0].score, u12_obj[ 1].score);
				}
				// And the other 2 stats if available
				if( latest_surveys[ 2] != null && u12_obj[ 2] != null)
				{
					_score2_d.Text = latest_surveys[ 2].StartDate.ToLocalTime().ToString( "dddd dd MMMM yyyy HH:mm");
					_score2_v.Text = MetaData.ASTHMA_UNDER12_SURVEY.ToHumanString( u12_obj[ 2].score);
					_score2_v.TextColor = MetaData.ASTHMA_UNDER12_SURVEY.ragColor(u12_obj[ 2].score, Theme.GetTheme().PageHeaderTextColor.ToNGraphics()).ToForms();
				}
				if( latest_surveys[ 3] != null && u12_obj[ 3] != null)
				{
					_score3_d.Text = latest_surveys[ 3].StartDate.ToLocalTime().ToString( "dddd dd MMMM yyyy HH:mm");
					_score3_v.Text = MetaData.ASTHMA_UNDER12_SURVEY.ToHumanString( u12_obj[ 3].score);
					_score3_v.TextColor = MetaData.ASTHMA_UNDER12_SURVEY.ragColor(u12_obj[ 3].score, Theme.GetTheme().PageHeaderTextColor.ToNGraphics()).ToForms();
				}
			});
			return () => {};
		}

		public string Title { get { return Vernacular.Catalog.GetString( "Weekly Survey Results", context: null); } }
	}
}

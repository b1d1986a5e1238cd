/*
 * Shows the newest over-12 asthma survey score on or before a chosen date, plus up to three
 * earlier scores and a trend arrow. The constructor wires the date picker and the previous/next
 * buttons so that every date change reruns the updater, and it schedules a first run after a fixed
 * delay. UpdateValues reads up to four survey items from the data model, newest first, and then
 * posts all label changes to the main thread.
 */
using System;

using NGraphics;

using Miberio;
using SelviTro;
using Vernacular;
using Newtonsoft.Json;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using TextAlignment = Xamarin.Forms.TextAlignment;
using Colors = Miberio.Colors;

namespace Asthma
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Plus12SurveySummary : StackLayout
    {
        DataModel model_;
        /// <summary>
        /// The DateSelected handler reads this field when it fires. The initial date is set before
        /// that handler is attached, so no change can fire while the field is still unassigned.
        /// </summary>
        Updater updater_;

        /// <summary>
        /// A null target_date falls back to today.
        /// </summary>
        public Plus12SurveySummary(DateTime? target_date = null)
        {
            model_ = CommonApp.CurrentCommonApp.getDataModel();

            // Resources are assigned before InitializeComponent so the XAML can resolve theme
            // resources while it loads.
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();

            _date.Date = target_date != null ? (DateTime)target_date : DateTime.Today;
            _date.Format = Catalog.GetString("D");
            _date.HorizontalAlignment = TextAlignment.Center;
            _date.MaximumDate = DateTime.Today;

            _scores_help.OnClickEvent += (object sender, EventArgs e) =>
            {
                _scores_help_msg.IsVisible = !_scores_help_msg.IsVisible;
            };

            _scores_help_msg.OnClickEvent += (object sender, EventArgs e) =>
            {
                _scores_help_msg.IsVisible = !_scores_help_msg.IsVisible;
            };

            // The previous/next buttons only change Date. The refresh comes from the DateSelected
            // handler, which fires when Date changes.
            _prev.OnClickEvent += (object sender, EventArgs e) =>
            {
                _date.Date = _date.Date.AddDays(-1);
            };

            _next.OnClickEvent += (object sender, EventArgs e) =>
            {
                _date.Date = _date.Date.AddDays(1);
            };

            _date.DateSelected += (object sender, DateChangedEventArgs e) =>
            {
                updater_.Run(0);
            };

            updater_ = new Updater("Plus12 Survey Summary", 20, UpdateValues);
            // Runs the first load after the animation delay, the same way a date change does.
            Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith((t) => { updater_.Run(0); });
        }

        Action UpdateValues()
        {

            // The cut-off is moved to midnight after the selected day so that surveys taken during
            // that day still count. For example, picking 10 March searches before 11 March 00:00,
            // which includes a survey taken on 10 March at 18:00.
            var d = _date.Date.AddDays(1);

            JsonItem[] latest_surveys = new JsonItem[4];

            // Each item found gives its start date as the cut-off for the next search, so slots 0
            // to 3 run from newest to oldest. The loop stops at the first miss, which leaves every
            // later slot null.
            for (int c = 0; c < 4; c++)
            {
                latest_surveys[c] = model_.GetLatestJsonItemForType("Asthma-Over12-Survey", d);
                if (latest_surveys[c] == null) break;
                d = latest_surveys[c].StartDate;
            }

            // Every label is reset to its placeholder first, so values shown for a previously
            // picked date do not carry over when fewer surveys exist.
            Device.BeginInvokeOnMainThread(() =>
            {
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

                AsthmaOver12SurveyObject[] surveys = new AsthmaOver12SurveyObject[4];
                for (int i = 0; i < latest_surveys.Length; i++)
                {
                    // Only items that were found are deserialized; the other slots stay null and
                    // are skipped below.
                    if (latest_surveys[i] != null)
                    {
                        surveys[i] = JsonConvert.DeserializeObject<AsthmaOver12SurveyObject>(latest_surveys[i].Value);
                    }
                }

                // latest score & scores...

                if (latest_surveys[0] != null && surveys[0] != null)
                {
                    // Slot 0 is the latest survey and goes in the header. Its colour comes from
                    // ragColor, with the page header colour passed as the fallback.
                    _latest_score.Text = MetaData.ASTHMA_OVER12_SURVEY.ToHumanString(surveys[0].score);
                    _latest_score.TextColor = MetaData.ASTHMA_OVER12_SURVEY.ragColor(surveys[0].score, Theme.GetTheme().PageHeaderTextColor.ToNGraphics()).ToForms();
                }

                if (latest_surveys[1] != null && surveys[1] != null)
                {
                    // Start dates are converted to local time before they are shown.
                    _score1_d.Text = latest_surveys[1].StartDate.ToLocalTime().ToString("dddd dd MMMM yyyy HH:mm");
                    _score1_v.Text = MetaData.ASTHMA_OVER12_SURVEY.ToHumanString(surveys[1].score);
                    _score1_v.TextColor = MetaData.ASTHMA_OVER12_SURVEY.ragColor(surveys[1].score, Theme.GetTheme().PageHeaderTextColor.ToNGraphics()).ToForms();
                }

                if (surveys[0] != null && surveys[1] != null)
                {
                    // The trend arrow needs both the latest score and the one before it, and
                    // compares them in that order.
                    _latest_trend.Source = Trends.GetTrendArrow(surveys[0].score, surveys[1].score);
                }

                if (latest_surveys[2] != null && surveys[2] != null)
                {
                    _score2_d.Text = latest_surveys[2].StartDate.ToLocalTime().ToString("dddd dd MMMM yyyy HH:mm");
                    _score2_v.Text = MetaData.ASTHMA_OVER12_SURVEY.ToHumanString(surveys[2].score);
                    _score2_v.TextColor = MetaData.ASTHMA_OVER12_SURVEY.ragColor(surveys[2].score, Theme.GetTheme().PageHeaderTextColor.ToNGraphics()).ToForms();
                }

                if (latest_surveys[3] != null && surveys[3] != null)
                {
                    _score3_d.Text = latest_surveys[3].StartDate.ToLocalTime().ToString("dddd dd MMMM yyyy HH:mm");
                    _score3_v.Text = MetaData.ASTHMA_OVER12_SURVEY.ToHumanString(surveys[3].score);
                    _score3_v.TextColor = MetaData.ASTHMA_OVER12_SURVEY.ragColor(surveys[3].score, Theme.GetTheme().PageHeaderTextColor.ToNGraphics()).ToForms();
                }

            });

            // Returns a no-op action, because the UI work is already queued on the main thread
            // above.
            return () => { };
        }

        public string Title
        {
            get { return Catalog.GetString("Weekly Survey Results"); }
        }
    }
}

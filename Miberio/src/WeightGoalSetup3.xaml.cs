/*
 * Lets the user choose a goal length, keeping a 1–52 week picker and an end-date picker in sync,
 * and shows the resulting weekly weight-change rate. The constructor derives a default length from
 * the parent page's starting and ending weights at 0.5 per week, then wires both pickers to
 * handlers that recompute weeks, end date and rate. A shared refreshing_ flag stops each handler's
 * writes to the other picker from recomputing again. Next hands the chosen end date to the parent,
 * and MenuAction steps back.
 */
using System;
using System.Linq;
using System.Text;

using Xamarin.Forms;

using Vernacular;

namespace Miberio
{
    public partial class WeightGoalSetup3 : ScrollView
    {
        public Action MenuAction { get; private set; }
        DateTime end_date_;
        /// <summary>
        /// True while a handler writes to the pickers, so the change events those writes raise
        /// return early.
        /// </summary>
        bool refreshing_;

        /// <summary>
        /// Absolute difference, so a goal to gain weight also gives a positive rate.
        /// </summary>
        double weight_to_lose_;

        WeightGoalSetup main_page_;

        public WeightGoalSetup3(WeightGoalSetup main_page)
        {
            main_page_ = main_page;

            this.Resources = Theme.GetResourceDictionary();

            InitializeComponent();

            for (int i = 1; i <= 52; i++)
            {
                _duration_weeks.Items.Add(i.ToString());
            }

            weight_to_lose_ = Math.Abs(main_page.StartingWeight - main_page.EndingWeight);
            // Example: 6.2 to change gives 12.4, which rounds to 12 weeks, an end date 84 days
            // after the start and a rate of about 0.52. Clamping keeps the picker index within
            // 0–51, and equal weights give 1 week, not a division by zero.
            double duration_weeks = weight_to_lose_ / 0.5;
            duration_weeks = Math.Round(duration_weeks);
            duration_weeks = Math.Max(duration_weeks, 1);
            duration_weeks = Math.Min(duration_weeks, 52);
            end_date_ = main_page_.StartingDate.AddDays(duration_weeks * 7);
            double loss_rate = weight_to_lose_ / duration_weeks;
            _loss_rate.Text = string.Format(Catalog.GetString("This is a rate of {0} per week"), MetaData.WEIGHT.ToHumanString(loss_rate));

            _end_date.Format = Catalog.GetString("D", "Date format for date entry");
            _end_date.MinimumDate = main_page_.StartingDate.AddDays(7);
            end_date_ = main_page_.StartingDate.AddDays(duration_weeks * 7);
            // Picker items are "1" to "52", so the index is weeks minus one.
            _duration_weeks.SelectedIndex = (int)duration_weeks - 1;
            _end_date.Date = end_date_;

            // Handlers are attached only after the initial values are set, so those assignments
            // don't run them.
            _end_date.DateSelected += _end_Date_DateSelected;

            _duration_weeks.SelectedIndexChanged += _duration_Weeks_SelectedIndexChanged;

            _next.Clicked += (object sender, EventArgs e) =>
            {
                main_page.Page3Finished(end_date_);
            };

            MenuAction = () =>
            {
                main_page.Page3Back();
            };

            _weight_change_date_help.OnClickEvent += (object sender, EventArgs e) =>
            {
                _weight_change_help_msg.IsVisible = !_weight_change_help_msg.IsVisible;
            };

            _weight_change_help_msg.OnClickEvent += (object sender, EventArgs e) =>
            {
                _weight_change_help_msg.IsVisible = !_weight_change_help_msg.IsVisible;
            };
        }

        void _end_Date_DateSelected(object sender, DateChangedEventArgs e)
        {
            if (refreshing_)
            {
                return;
            }

            refreshing_ = true;
            try
            {
                // Snaps any picked date to whole weeks: 10 days gives 1.43, which rounds to 1
                // week, and the picker is then reset to start plus 7 days.
                double duration_weeks = (_end_date.Date - main_page_.StartingDate).TotalDays / 7.0;
                duration_weeks = Math.Round(duration_weeks);
                duration_weeks = Math.Max(duration_weeks, 1);
                duration_weeks = Math.Min(duration_weeks, 52);
                end_date_ = main_page_.StartingDate.AddDays(duration_weeks * 7);
                double loss_rate = weight_to_lose_ / duration_weeks;
                _loss_rate.Text = string.Format(Catalog.GetString("This is a rate of {0} per week"), MetaData.WEIGHT.ToHumanString(loss_rate));
                _duration_weeks.SelectedIndex = (int)duration_weeks - 1;
                _end_date.Date = end_date_;
            }
            finally
            {
                refreshing_ = false;
            }
        }

        void _duration_Weeks_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (refreshing_)
            {
                return;
            }

            refreshing_ = true;
            try
            {
                // With no selection, SelectedIndex is -1, which gives 0 here, and the clamp below
                // raises it to 1 week.
                double duration_weeks = _duration_weeks.SelectedIndex + 1;
                duration_weeks = Math.Round(duration_weeks);
                duration_weeks = Math.Max(duration_weeks, 1);
                duration_weeks = Math.Min(duration_weeks, 52);
                end_date_ = main_page_.StartingDate.AddDays(duration_weeks * 7);
                double loss_rate = weight_to_lose_ / duration_weeks;
                _loss_rate.Text = string.Format(Catalog.GetString("This is a rate of {0} per week"), MetaData.WEIGHT.ToHumanString(loss_rate));
                _duration_weeks.SelectedIndex = (int)duration_weeks - 1;
                _end_date.Date = end_date_;
            }
            finally
            {
                refreshing_ = false;
            }
        }
    }
}

/*
 * Runs a spirometer session screen. It holds a grouped results pane and a readings chart, passes
 * readings and waveforms to the pane, and turns the pane's combined grade into guidance text and
 * chart data. The fetch, can't-blow and done buttons all call the one on_fetch delegate given by
 * the owner. The owner moves the screen between states by calling ShowFetchPopup, ShowFetching,
 * ShowBlow and ShowStop, and calls ReInitialise to start a session. Dismissing the scroll hint is
 * saved as a local boolean parameter, so later instances keep it hidden.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeakFlow2Blow : Grid
    {
        /// <summary>
        /// Readings chart shown inside _results. Its HeightRequest is 100 while blowing or when
        /// prior sessions exist, and -1 otherwise so layout sizes it.
        /// </summary>
        SpirometerReadingsChartView srcv_ = new SpirometerReadingsChartView();
        /// <summary>
        /// Called by all three action buttons, so the owner decides what a fetch, done or
        /// can't-blow press does.
        /// </summary>
        private Action on_fetch_;

        private SpiroGroupedResultPane group_results_;
        /// <summary>
        /// Starts from the saved parameter and is checked by SetResultsChart before it shows the
        /// scroll hint.
        /// </summary>
        private bool seen_scroll_notice_;
        /// <summary>
        /// Nearest ScrollView ancestor, found lazily by ShowFetchPopup and cached after the first
        /// successful search.
        /// </summary>
        private ScrollView parent_scroll;

        public PeakFlow2Blow(Func<string> get_device_id, bool sorted, Action on_fetch)
        {
            on_fetch_ = on_fetch;

            // Hidden until ReInitialise finds prior sessions or addResult receives a reading.
            group_results_ = new SpiroGroupedResultPane(DateTime.Now, get_device_id, sorted) { IsVisible = false };

            // Set before InitializeComponent so the theme's resources are in place when the XAML
            // is built.
            Resources = Theme.GetResourceDictionary();
            seen_scroll_notice_ = CommonApp.CurrentCommonApp.getDataModel().GetBoolLocalParameter(
                "spirometer-scroll-skip-check", false);

            InitializeComponent();

            // Handlers are attached after InitializeComponent, because the named XAML elements
            // exist only from that point.
            _fetch.Clicked += _fetch_Clicked;
            _cant_blow.Clicked += _cant_blow_Clicked;
            _done.Clicked += _done_Clicked;
            // The help icon toggles the help panel, while tapping the panel, its close button or
            // its dismiss button only hides it.
            _results_help.OnClickEvent += _results_help_OnClickEvent;
            _results_help_container.OnClickEvent += _results_help_container_OnClickEvent;
            _results_help_close.Clicked += _results_help_container_OnClickEvent;
            _results_help_dismiss.Clicked += _results_help_container_OnClickEvent;
            _scroll_help_dismiss.Clicked += _scroll_help_dismiss_Clicked;

            _red_box.Color = Colors.A8_CAREPLANRED_X;
            _amber_box.Color = Colors.A8_CAREPLANYELLOW_X;
            _green_box.Color = Colors.A8_CAREPLANGREEN_X;

            srcv_ = new SpirometerReadingsChartView();
            _results.Children.Add(srcv_);

            _results_container.Children.Add(group_results_);
        }

        /// <summary>
        /// Saves the flag as well as setting the field, so new instances of this view also skip the
        /// hint.
        /// </summary>
        private void _scroll_help_dismiss_Clicked(object sender, EventArgs e)
        {
            seen_scroll_notice_ = true;
            CommonApp.CurrentCommonApp.getDataModel().SetBoolLocalParameter(
                "spirometer-scroll-skip-check", true);
            _scroll_help.IsVisible = false;
        }

        private void _results_help_container_OnClickEvent(object sender, EventArgs e)
        {
            _results_help_container.IsVisible = false;
        }

        private void _results_help_OnClickEvent(object sender, EventArgs e)
        {
            _results_help_container.IsVisible = !_results_help_container.IsVisible;
        }

        /// <summary>
        /// Read-through values taken from the grouped results pane.
        /// </summary>
        public string improvement { get { return group_results_.improvement; } }
        public char combined_grade { get { return group_results_.combined_grade; } }
        public int total_blows { get { return group_results_.total_blows; } }

        /// <summary>
        /// Resets the pane for a new session and returns its count of prior sessions. For example,
        /// a return of 2 shows the pane and fixes the chart at 100 high. A return of 0 hides the
        /// pane and sets the chart height to -1.
        /// </summary>
        public int ReInitialise(int max_session_gap, DataModel model = null, char min_grade = 'F')
        {
            int num_prior_sessions = group_results_.ReInitialise(DateTime.Now, max_session_gap, model, min_grade);
            SetResultsChart();

            if (num_prior_sessions > 0)
            {
                group_results_.IsVisible = true;

                // to make the final chart display more sensibly
                srcv_.HeightRequest = 100;
            }
            else
            {
                srcv_.HeightRequest = -1;
                group_results_.IsVisible = false;
            }

            return num_prior_sessions;
        }

        public void addResult(int index_on_device, SpiroResult result, string baduserwarning)
        {
            group_results_.addResult(index_on_device, result, baduserwarning);
            // Showing the pane here overrides a hide done by ReInitialise or savePane once a
            // reading arrives.
            group_results_.IsVisible = true;
        }

        public void addWaveform(int index_on_device, List<double[]> waveform)
        {
            group_results_.addWaveform(index_on_device, waveform);
            // Redraws the chart and guidance text after the pane has the new waveform.
            SetResultsChart();
        }

        /// <summary>
        /// Hides the pane only when the pane reports a successful save, and returns that result to
        /// the caller.
        /// </summary>
        public bool savePane(DataModel model, char min_grade)
        {
            if (group_results_.savePane(model, min_grade))
            {
                group_results_.IsVisible = false;
                return true;
            }
            return false;
        }

        private void _done_Clicked(object sender, EventArgs e)
        {
            on_fetch_();
        }

        private void _cant_blow_Clicked(object sender, EventArgs e)
        {
            on_fetch_();
        }

        private void _fetch_Clicked(object sender, EventArgs e)
        {
            // Hides the "found" popup before handing control back to the owner.
            _found.IsVisible = false;
            on_fetch_();
        }

        public void ShowFetchPopup()
        {
            _found.IsVisible = true;
            // The parent chain is walked only while no ScrollView is cached. If none is found, the
            // walk runs again on the next call.
            if (parent_scroll == null)
            {
                Element parent_walk;
                for (parent_walk = Parent; parent_walk != null; parent_walk = parent_walk.Parent)
                {
                    if (parent_walk is ScrollView)
                    {
                        parent_scroll = (ScrollView)parent_walk;
                        break;
                    }
                }
            }
            if (parent_scroll != null)
            {
                // slight delay, seems to ensure the "found" thing always displays
                Task.Delay(100).ContinueWith(t => Device.BeginInvokeOnMainThread(async () =>
                {
                    // Runs on the main thread because the delay continuation may run on a worker
                    // thread.
                    await parent_scroll.ScrollToAsync(0, 0, true);
                }));
            }
        }

        /// <summary>
        /// Hides both activity areas so that only the fetching indicator shows.
        /// </summary>
        public void ShowFetching()
        {
            _activity_container.IsVisible = false;
            _activity_container2.IsVisible = false;
            _fetching_container.IsVisible = true;
        }


        public void ShowBlow()
        {
            _activity_container2.IsVisible = true;
            _fetching_container.IsVisible = false;
            srcv_.HeightRequest = 100;
        }

        /// <summary>
        /// Grade 'A' gets the "Excellent!" message, and every other grade gets "Well done."
        /// </summary>
        public void ShowStop()
        {
            _activity_container2.IsVisible = false;
            _fetching_container.IsVisible = false;

            _complete_container.IsVisible = true;

            if (group_results_.GetCombinedGrade() == 'A')
            {
                _complete_blow_text.Text = "Excellent! You have captured enough data and completed your reading.";
            }
            else
            {
                _complete_blow_text.Text = "Well done. You have captured enough data and completed your reading.";
            }
        }

        public void SetResultsChart()
        {
            // All UI updates are queued to the main thread, so this method can be called from any
            // thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                char grade = group_results_.GetCombinedGrade();

                switch (grade)
                {
                    case 'A':
                        SetBlowText("Excellent! You have captured enough data and completed your reading.");
                        break;

                    case 'B':
                        SetBlowText(
                            "Well done. You have provided good quality data. Do you want to try and improve it?");
                        break;

                    case 'C':
                        SetBlowText("Well done. You have provided adequate quality data. Do you want to try and improve it?");
                        break;

                    // Grades D, E, F and U share one message. Any other character leaves the
                    // previous text in place.
                    case 'D':
                        SetBlowText("Not enough blows yet. Blow again into your Spirometer @Home.");
                        break;

                    case 'E':
                        SetBlowText("Not enough blows yet. Blow again into your Spirometer @Home.");
                        break;

                    case 'F':
                        SetBlowText("Not enough blows yet. Blow again into your Spirometer @Home.");
                        break;

                    case 'U':
                        SetBlowText("Not enough blows yet. Blow again into your Spirometer @Home.");
                        break;
                }

                List<KeyValuePair<double, bool>> results = group_results_.GetFVCResults();

                // The results panel and scroll hint appear only once there is at least one FVC
                // result. Nothing here hides them again.
                if (results.Count > 0)
                {
                    _results_outer.IsVisible = true;

                    if (!seen_scroll_notice_)
                    {
                        _scroll_help.IsVisible = true;
                    }
                }
                
                // Reverses the list in place before it is given to the chart along with the grade.
                results.Reverse();

                srcv_.Grade = grade;
                srcv_.Results = results;
            });
        }

        public void SetBlowText(string text)
        {
            _blow_text.Text = text;
        }

        public void SetTimerText(int time)
        {
            // The argument counts two-second units. For example, time 45 gives 90 seconds and
            // shows "01:30".
            TimeSpan ts = new TimeSpan(0, 0, time * 2);
            _timer.Text = "Time remaining to take your next reading: " + ts.ToString(@"mm\:ss");
        }
    }
}

/*
 * Shows one night of sleep at a time from a list of sleep spans, with a colour-coded column chart
 * and hour and minute totals. The constructor draws the span at index zero. The back and forward
 * date buttons move a shared index up or down by one and redraw. Each redraw discards the previous
 * chart, builds a fresh one through NewChart, fills the labels from the chosen span and adds the
 * new chart to the layout.
 */
using Miberio.Controls;
using Miberio.Helpers;
using Miberio.Interfaces;
using Syncfusion.SfChart.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class Buddy2SleepDetailPage : Activ8ContentPage
    {
        /// <summary>
        /// Rebuilt on every redraw; the old instance is removed from the layout before a new one
        /// replaces it.
        /// </summary>
        private SfChart _chart;
        private IHealthDataService _hds;
        /// <summary>
        /// Index into _spans of the span on screen; it starts at zero and is kept within 0 to
        /// Count-1 by the bound checks in ReduceDay and IncreaseDay.
        /// </summary>
        private int currentSpan;
        List<DiscreetSleepSpan> _spans;
        public Buddy2SleepDetailPage(IHealthDataService hds, List<DiscreetSleepSpan> spans)
        {
            // Must run before the named labels and buttons are touched, since ProcessSleepData and
            // the click wiring both use them.
            InitializeComponent();
            _hds = hds;
            _spans = spans;
            ProcessSleepData();
            _dateBack.ClickAction = ReduceDay;
            _dateForward.ClickAction = IncreaseDay;
        }



        
        /// <summary>
        /// Both axes are hidden. The category axis steps by one so each sleep record takes its own
        /// slot, and the value axis has no range padding so columns start at its edge.
        /// </summary>
        void NewChart()
        {
            _chart = new SfChart();
            _chart.PrimaryAxis = new CategoryAxis()
                {
                    ShowMajorGridLines = false,
                    IsVisible = false,
                    Interval = 1d,
                };
            _chart.SecondaryAxis = new NumericalAxis()
                {
                    ShowMajorGridLines = false,
                    IsVisible = false,
                    Interval = 0d,
                    RangePadding = NumericalPadding.None
                };
        }

        /// <summary>
        /// Moves to the next higher index; at the last span it shows an alert and leaves the page
        /// unchanged.
        /// </summary>
        private void ReduceDay(string action, string[] args)
        {
            if (currentSpan == _spans.Count - 1) {
                DisplayAlert("No sleep data available", "No data is available for the date requested", "OK");
                return;
            }
            currentSpan++;
            ProcessSleepData();
        }
        /// <summary>
        /// Moves to the next lower index, stopping with an alert at index zero.
        /// </summary>
        private void IncreaseDay(string action, string[] args)
        {
            if (currentSpan == 0) {
                DisplayAlert("No sleep data available", "No data is available for the date requested", "OK");
                return;
            }
            currentSpan--;
            ProcessSleepData();
        }

        async void ProcessSleepData()
        {
            try
            {
                // Without removing the old chart, each redraw would stack another chart in the
                // layout.
                if (_chart != null) {
                    _chartLayout.Children.Remove(_chart);
                }
                NewChart();
                if (_spans.Count < 1)
                {
                        await DisplayAlert("No sleep data available", "No data is available for the date requested", "OK");
                    
                    return;
                }
                var discreetSpan = _spans[currentSpan];

                _dateLabel.Text = discreetSpan.date.ToString("dd" + @"\ MMM");
                _startLabel.Text = discreetSpan.startTime.ToString(@"hh\:mm");
                _endLabel.Text = discreetSpan.endTime.ToString(@"hh\:mm");

                var series = new ColumnSeries();
                series.Spacing = 0;

                List<ChartDataPoint> dataPoints = new List<ChartDataPoint>();
                List<Color> seriesColours = new List<Color>();

                var i = 0;
                int goodSleep = 0;
                int disturbedSleep = 0;
                int awake = 0;

                // Each record becomes one column. Values up to 1 are good sleep (green, height 2),
                // values up to 7 are disturbed (orange, height 3) and anything above is awake
                // (dark red, height 4). The colour list grows in step with the point list, so
                // brush n paints column n.
                foreach (var item in discreetSpan.sleepRecords)
                {
                    Color col = UI.ColorSCDarkRed;
                    int value = 4;
                    if (item.Value <= 1)
                    {
                        col = UI.ColorSCMidGreen;
                        goodSleep++;
                        value = 2;
                    }
                    else if (item.Value <= 7)
                    {
                        col = UI.ColorSCDarkOrange;
                        value = 3;
                        disturbedSleep++;
                    }
                    else
                    {
                        awake++;
                    }

                    var dataPoint = new ChartDataPoint(i, value);
                    seriesColours.Add(col);
                    dataPoints.Add(dataPoint);
                    ++i;
                }
                var totalSleepMinutes = (double)i; //each entry is in minutes
                // For 90 records this shows 01 and 30. The hh format gives the hours component
                // only, so whole days are dropped from totals of 24 hours or more.
                _totalSleepHrLabel.Text = TimeSpan.FromMinutes(totalSleepMinutes).ToString(@"hh");
                _totalSleepMinLabel.Text = TimeSpan.FromMinutes(totalSleepMinutes).ToString(@"mm");

                _goodSleepHrLabel.Text = TimeSpan.FromMinutes(goodSleep).ToString(@"hh");
                _goodSleepMinLabel.Text = TimeSpan.FromMinutes(goodSleep).ToString(@"mm");

                _disturbedSleepHrLabel.Text = TimeSpan.FromMinutes(disturbedSleep).ToString(@"hh");
                _disturbedSleepMinLabel.Text = TimeSpan.FromMinutes(disturbedSleep).ToString(@"mm");

                _awakeHrLabel.Text = TimeSpan.FromMinutes(awake).ToString(@"hh");
                _awakeMinLabel.Text = TimeSpan.FromMinutes(awake).ToString(@"mm");

                _sleepScoreLabel.Text = discreetSpan.spanQuality.ToString("0");

                // The custom palette applies the per-record colours collected above instead of a
                // single series colour.
                series.ColorModel.Palette = ChartColorPalette.Custom;
                series.ColorModel.CustomBrushes = seriesColours;
                series.ItemsSource = dataPoints;

                series.DataMarkerPosition = DataMarkerPosition.Auto;
                series.DataMarker = new ChartDataMarker();
                series.DataMarker.ShowLabel = false;
                series.Label = String.Empty;

                _chart.Series.Add(series);
                _chart.HeightRequest = 150;

                _chartLayout.Children.Add(_chart);
            }
            catch (Exception)
            {
            }
        }

        


        /// <summary>
        /// Closes the page by popping the modal stack, so the page is expected to be shown modally.
        /// </summary>
        async void SleepDetailDoneClicked(object sender, EventArgs args)
        {
            await Navigation.PopModalAsync();
        }
    }
}

/*
 * Shows a week of food diary data as a stacked bar chart of good and bad values per category, and
 * lists the meals of a tapped day. The back and forward tiles run the view model's previous-week
 * and next-week commands. A week-changed message from FoodDiaryViewModel clears the meal list and
 * rebuilds the chart. Tapping a bar runs the day-selected command, and a day-changed message then
 * fills the list with one MealChoiceView per meal. Both message handlers are subscribed in
 * OnAppearing and removed in OnDisappearing, so they act only while the page is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Miberio.Controls;
using Miberio.Helpers;
using Miberio.Model.Entities;
using Miberio.ViewModels;
using Newtonsoft.Json;
using Telerik.XamarinForms.Chart;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Miberio
{
    public partial class FoodDiaryView
    {
        /// <summary>
        /// Cached lazily in DrawGraph, not on binding-context change; the day-changed handler and
        /// the chart selection handler read it, which holds because a bar can only be tapped after
        /// DrawGraph has run.
        /// </summary>
        FoodDiaryViewModel _vm;
        /// <summary>
        /// Recreated with each new chart in DrawGraph.
        /// </summary>
        ChartSelectionBehavior _chartSelectionBehaviour;
        /// <summary>
        /// Holds only the chart; DrawGraph treats a single child as the previous chart and removes
        /// it before adding a new one.
        /// </summary>
        StackLayout _layout;

        public FoodDiaryView()
        {
            InitializeComponent();

            _layout = this.FindByName<StackLayout>("_chartLayout");

            var backdate = this.FindByName<Controls.Activ8ClickableStackLayout>("_backDate");
            backdate.ClickAction = OnBackDateAction;

            var forwarddate = this.FindByName<Controls.Activ8ClickableStackLayout>("_forwardDate");
            forwarddate.ClickAction = OnForwardDateAction;
        }

        protected override void OnAppearing()
        {
            // Subscribing with this page as subscriber lets OnDisappearing remove exactly these
            // two handlers by the same sender type and message.
            MessagingCenter.Subscribe<FoodDiaryViewModel>(
                this,
                Messages.WeekSelectionChangedMessage,
                (sender) => 
                { 
                    // The listed meals belong to the previously selected day, so they are cleared
                    // before the new week is drawn.
                    var cl = this.FindByName<StackLayout>("_choiceLayout");
                    cl.Children.Clear();

                    DrawGraph(); 
                }
            );

            MessagingCenter.Subscribe<FoodDiaryViewModel>(
                this,
                Messages.DaySelectionChangedMessage,
                (sender) => 
                { 
                    // The selected day is read when the message arrives, so the view model must
                    // update SelectedDayEntry before sending it.
                    var d = _vm.SelectedDayEntry;

                    var choice_layout = this.FindByName<StackLayout>("_choiceLayout");
                    choice_layout.Children.Clear();

                    foreach (var mde in d.Meals)
                    {
                        var mv = new MealChoiceView(mde);
                        choice_layout.Children.Add(mv);
                    }

                    // Hidden once a day is chosen; either week-navigation action shows the hint
                    // again.
                    _touchBarHint.IsVisible = false;

                }
            );

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<FoodDiaryViewModel>(
                this,
                Messages.WeekSelectionChangedMessage
            );
            MessagingCenter.Unsubscribe<FoodDiaryViewModel>(
                this,
                Messages.DaySelectionChangedMessage
            );

            base.OnDisappearing();
        }


        public void OnForwardDateAction(string action, string[] args)
        {
            var vm = this.BindingContext as FoodDiaryViewModel;
            vm.NextWeekCommand.Execute(null);
            _touchBarHint.IsVisible = true;
        }

        public void OnBackDateAction(string action, string[] args)
        {
            var vm = this.BindingContext as FoodDiaryViewModel;
            vm.PreviousWeekCommand.Execute(null);
            _touchBarHint.IsVisible = true;
        }

        async private void SelectedPossibleValuesChanged(object sender, EventArgs e)
        {
            // Single data-point selection allows at most one selected point; when the selection is
            // cleared, FirstOrDefault yields null and no command runs.
            DataPoint point = (sender as ChartSelectionBehavior).SelectedPoints.FirstOrDefault();
            if (point != null)
            {
                // DataItem is the entry object from the tapped series' ItemsSource, handed to the
                // view model as CategoricalData.
                CategoricalData data = point.DataItem as CategoricalData;
                _vm.DaySelectedCommand.Execute(data);
            }
        }

        /// <summary>
        /// Entry order follows the order the series are added in DrawGraph: green for the good
        /// series first, dark red for the bad series second.
        /// </summary>
        ChartPalette GetPalette()
        {
            ChartPalette palette = new ChartPalette();
            Color c0 = UI.ColorSCMidGreen;
            Color c1 = UI.ColorSCDarkRed;
            palette.Entries.Add(new PaletteEntry() { FillColor = c0, StrokeColor = c0 });
            palette.Entries.Add(new PaletteEntry() { FillColor = c1, StrokeColor = c1 });
            return palette;
        }

        /// <summary>
        /// Same fills as GetPalette with a black outline, so a selected bar keeps its colour but
        /// stands out.
        /// </summary>
        ChartPalette GetSelectedPalette()
        {
            ChartPalette palette = new ChartPalette();
            Color c0 = UI.ColorSCMidGreen;
            Color c1 = UI.ColorSCDarkRed;
            palette.Entries.Add(new PaletteEntry() { FillColor = c0, StrokeColor = Color.Black });
            palette.Entries.Add(new PaletteEntry() { FillColor = c1, StrokeColor = Color.Black });
            return palette;
        }

        async void DrawGraph()
        {
            if (_vm == null)
            {
                _vm = this.BindingContext as FoodDiaryViewModel;
            }

            // Without this removal a second chart would be appended beside the old one on every
            // week change.
            if (_layout.Children.Count == 1)
            {
                var chart = _layout.Children[0] as RadCartesianChart;
                _layout.Children.Remove(chart);
                chart = null;
            }
            
            CartesianChartGrid grid = new CartesianChartGrid();
            Telerik.XamarinForms.Chart.GridLineVisibility gridlines = grid.MajorLinesVisibility = GridLineVisibility.Y;
            NumericalAxis vertical = new NumericalAxis();

            // Same dash pattern on every platform: 4 units drawn, 2 units gap.
            grid.MajorYLineDashArray = Device.OnPlatform(
                iOS: new double[] { 4,2},
                WinPhone: new double[] { 4,2 },
                Android: new double[] { 4,2}
            );
            
            grid.StripLinesVisibility = GridLineVisibility.Y;
            grid.YStripeColor = Color.Transparent;
            // Eight hex digits are read as ARGB, so alpha 1F (31 of 255, about 12%) gives faint
            // grey on alternate stripes, with transparent stripes between them.
            grid.YStripeAlternativeColor = Color.FromHex("1FA9A9A9");
            grid.MajorLineColor = Color.FromHex("D3D3D3");
            grid.MajorLineThickness = Device.OnPlatform(
                iOS: 0.5,
                WinPhone: 2,
                Android: 2
            );

            // One tick per whole unit on the value axis.
            vertical.MajorStep = 1d;

            BackgroundColor = Device.OnPlatform(Color.White, Color.White, Color.Transparent);
            RadCartesianChart chr;
            RadCartesianChart chart1 = chr = new RadCartesianChart
            {
                VerticalAxis = vertical,
                HorizontalAxis = new CategoricalAxis
                {
                    LabelFitMode = AxisLabelFitMode.Rotate,
                    PlotMode =  AxisPlotMode.BetweenTicks
                },
                Grid = grid,
                HeightRequest = 300,
            };

            // Both series share StackGroupKey 1 with Stack mode, so a category's good and bad
            // values form one bar; good 3 and bad 2 give a bar reaching 5.
            BarSeries _goodBarSeries = new BarSeries()
            {
                StackGroupKey = 1,
                CombineMode = ChartSeriesCombineMode.Stack,
                ItemsSource = _vm.GetGoodDataEntries,
                ValueBinding = new PropertyNameDataPointBinding() { PropertyName = "Value" },
                CategoryBinding = new PropertyNameDataPointBinding() { PropertyName = "Category" },
                AllowSelect = true
            };

            BarSeries _badBarSeries = new BarSeries()
            {
                StackGroupKey = 1,
                CombineMode = ChartSeriesCombineMode.Stack,
                ItemsSource = _vm.GetBadDataEntries,
                ValueBinding = new PropertyNameDataPointBinding() { PropertyName = "Value" },
                CategoryBinding = new PropertyNameDataPointBinding() { PropertyName = "Category" },
                AllowSelect = true
            };

            chart1.Palette = GetPalette();
            chart1.SelectionPalette = GetSelectedPalette();

            _chartSelectionBehaviour = new ChartSelectionBehavior()
            {
                DataPointSelectionMode = ChartSelectionMode.Single,
                SeriesSelectionMode = ChartSelectionMode.None,
            };
            _chartSelectionBehaviour.SelectionChanged += SelectedPossibleValuesChanged;

            // Both entry lists need at least one item, as Max throws on an empty sequence.
            var max = Math.Max(
                _vm.GetGoodDataEntries.Max(p => p.Value),
                _vm.GetBadDataEntries.Max(p => p.Value)
            );

            // If every value is 0 the max is 0, so no chart is added and the no-data image is
            // shown instead.
            if (max > 0)
            {
                _noDataImageControl.IsVisible = false;

                chart1.Series.Add(_goodBarSeries);
                chart1.Series.Add(_badBarSeries);

                chart1.Behaviors.Add(_chartSelectionBehaviour);

                _layout.Children.Add(chart1);
            }
            else 
            { 
                _noDataImageControl.IsVisible = true;
                // With no bars to tap, the tap hint is hidden as well.
                _touchBarHint.IsVisible = false;
            }
        }
    }
}

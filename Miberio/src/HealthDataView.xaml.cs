/*
 * Plots the health tracker series selected in a HealthDataViewModel on a Syncfusion chart, with
 * toggle buttons, a zoom switch, and disclosure panels for the timeline, food and drink, and
 * health trackers. A selection-changed message or a property change leads to DrawGraph. DrawGraph
 * rebuilds the chart from scratch: it picks zones and graph type, works out date and value
 * extents, sets zoom and Y range, fits zones, then renders a line, bar or sleep chart. The fields
 * _chartMinX, _chartTotalDays, _zoomLastOffset, _zoomOriginalFactor and _selectedPeriod are shared
 * state that link chart scroll offsets (fractions 0..1 of the plotted days) to timeline dates. The
 * extents must be computed before any offset, zoom or visibility step, because those steps read
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

using Miberio.Core;
using Miberio.Controls;
using Miberio.Model.Entities;
using Miberio.Model.Enums;
using Miberio.Helpers;

using Syncfusion.SfChart.XForms;
using Miberio.ViewModels;
using Miberio.Interfaces;
using Miberio.Core.Interfaces;

namespace Miberio
{
    public partial class HealthDataView : Activ8ContentPage
    {
        #region CLASS PROPERTIES

        /// <summary>
        /// The bound view model. CleanUp clears it, and UpdateGraph and PrepareZonesAndTargets read
        /// it again from BindingContext when it is null.
        /// </summary>
        HealthDataViewModel _vm;
        /// <summary>
        /// Host layout for the chart. Every redraw removes the old chart from its children and adds
        /// a new one.
        /// </summary>
        RelativeLayout _layout;
        /// <summary>
        /// ConfigureChart replaces this on every DrawGraph, so series, axes, strip lines and
        /// behaviours attached to it last only until the next redraw.
        /// </summary>
        SfChart _chart;
        Image _noDataImage;

        /// <summary>
        /// Found by x:Name, so these refer to the same controls as the named fields _stepsButton,
        /// _weightButton and _bmiButton that OnClickAction toggles.
        /// </summary>
        Activ8ToggleButton _myResetButton = null;
        Activ8ToggleButton _myStepsButton = null;
        Activ8ToggleButton _myWeightButton = null;
        Activ8ToggleButton _myBmiButton = null;

        /// <summary>
        /// DrawGraph does not read the zoom switch directly. OnClickAction enables it for Graph
        /// view and disables, unticks and dims its container for ByDay view.
        /// </summary>
        Switch _zoomSwitch;
        StackLayout _zoomSwitchContainer;

        /// <summary>
        /// The timeline and food-and-drink panels are filled in the constructor. The health
        /// trackers panel is filled only once the view model's HealthTrackers is non-null.
        /// </summary>
        DisclosureView _myTimelineViewContainer;
        DisclosureView _myFoodAndDrinkViewContainer;
        DisclosureView _myHealthTrackersViewContainer;

        HealthDataTimelineView _myTimelineView;
        HealthDataFoodAndDrinkView _myFoodAndDrinkView;
        HealthDataTrackersView _myHealthTrackersView;

        /// <summary>
        /// Recomputed on each redraw. UpdateGraph picks Bar for ByDay and Line otherwise,
        /// PrepareZonesAndTargets may override that, and DrawGraph uses the result to choose the
        /// render method.
        /// </summary>
        GraphType _preferredGraphType = GraphType.Line;
        /// <summary>
        /// Drives point bucketing, the zoom factor, the default visible day count and the X axis
        /// title. Updated by period buttons and by double taps.
        /// </summary>
        HealthTimePeriod _selectedPeriod = HealthTimePeriod.Week;

        /// <summary>
        /// The ZoomFactor that the last DrawGraph applied. ChartZoomChanged measures pinch gestures
        /// against it, and GetVisibleDateRange treats it as the fraction of all chart days that are
        /// visible.
        /// </summary>
        double _zoomOriginalFactor = 1.0;
        /// <summary>
        /// Otherwise this holds a fraction of _chartTotalDays counted from _chartMinX. Scrolling
        /// and OnDateSelected write it, and DrawGraph reapplies it as ZoomPosition.
        /// </summary>
        double _zoomLastOffset = Double.NaN; // NaN indicates current date.

        /// <summary>
        /// Set when a selection or period changes while ScaleZoom is on. The next DrawGraph then
        /// recomputes each series' visible range after its points are prepared, and clears the
        /// flag.
        /// </summary>
        bool _recomputeVisibilityOnRedraw;

        /// <summary>
        /// Extents written by PreparePlotPointsAndGetChartConstraints and reset to sentinels by
        /// ResetChartConstraints. A _chartTotalDays of zero or less means no usable range, and the
        /// date and offset conversions then fall back to today or to offset 1.
        /// </summary>
        double _chartMinY;
        double _chartMaxY;
        DateTime _chartMinX;
        DateTime _chartMaxX;
        double _chartTotalDays;

        /// <summary>
        /// Labels beside the zoom switch. Their binding context is this page so they can read
        /// ScaleZoomOnColor and ScaleZoomOffColor.
        /// </summary>
        Label _zoomOn;
        Label _zoomOff;

        /// <summary>
        /// Obtained from DependencyService. DrawGraph uses it to log each stage of a redraw.
        /// </summary>
        ILogger _logger;

        #endregion

        #region CONSTRUCTION AND DESTRUCTION
        /// <summary>
        /// Looks up the named elements, wires every toggle button to OnClickAction and fills two of
        /// the disclosure panels. InitializeComponent has to run first, because FindByName can only
        /// find elements once the markup is loaded.
        /// </summary>
        public HealthDataView()
        {
            InitializeComponent();

            _logger = DependencyService.Get<ILogger>();

            // Stays true until the first DrawGraph finishes. The activity indicator is bound to
            // this page so it can follow IsBusy.
            IsBusy = true;

            _layout = this.FindByName<RelativeLayout>("_chartLayout");
            _noDataImage = this.FindByName<Image>("_noDataImageControl");

            _zoomSwitch = this.FindByName<Switch>("zoomSwitch");
            _zoomSwitchContainer = this.FindByName<StackLayout>("zoomSwitchContainer");
            // Binding these controls to the page itself lets their bindings reach ScaleZoom and
            // the colour properties rather than the view model.
            _zoomSwitch.BindingContext = this;

            _zoomOn = this.FindByName<Label>("scaleOnLabel");
            _zoomOn.BindingContext = this;

            _zoomOff = this.FindByName<Label>("scaleOffLabel");
            _zoomOff.BindingContext = this;

            _myResetButton = this.Content.FindByName<Activ8ToggleButton>("_resetButton");
            _myResetButton.ClickAction = OnClickAction;
            // Starting state: reset and steps on, weight and BMI off. Reset() returns the buttons
            // to this state, with steps on.
            _myResetButton.State = true;
            _myStepsButton = this.Content.FindByName<Activ8ToggleButton>("_stepsButton");
            _myStepsButton.ClickAction = OnClickAction;
            _myStepsButton.State = true;
            _myWeightButton = this.Content.FindByName<Activ8ToggleButton>("_weightButton");
            _myWeightButton.ClickAction = OnClickAction;
            _myWeightButton.State = false;
            _myBmiButton = this.Content.FindByName<Activ8ToggleButton>("_bmiButton");
            _myBmiButton.ClickAction = OnClickAction;
            _myBmiButton.State = false;

            _myTimelineViewContainer = this.Content.FindByName<DisclosureView>("_timeline");
            // Each child view is built with a reference to this page. The health trackers view is
            // not built here because its data comes later from the view model.
            _myTimelineView = new HealthDataTimelineView(this);
            _myTimelineViewContainer.AddContent(_myTimelineView);

            _myFoodAndDrinkViewContainer = this.Content.FindByName<DisclosureView>("_foodAndDrink");
            _myFoodAndDrinkView = new HealthDataFoodAndDrinkView(this);
            _myFoodAndDrinkViewContainer.AddContent(_myFoodAndDrinkView);

            // Initialize remaining
            _zoomLastOffset = double.NaN;
            // Starting with no pending visibility recompute means the first draw uses the series'
            // own Y ranges.
            _recomputeVisibilityOnRedraw = false;

            _activityIndicator.BindingContext = this;

            // This one handler also receives the view model's events, hooked up in
            // OnBindingContextChanged. For the page it reacts only to "ScaleZoom", which triggers
            // a full redraw.
            PropertyChanged += HandlePropertyChanged;
        }

        #endregion
        #region PROPERTIES

        bool _scaleZoom = false;
        /// <summary>
        /// Toggling recomputes each series' visible Y limits before raising the change. The redraw
        /// that follows in HandlePropertyChanged therefore sees the new limits when
        /// ConfigureNumericAxis reads VisibleMin and VisibleMax.
        /// </summary>
        public bool ScaleZoom
        {
            get
            {
                return _scaleZoom;
            }
            set
            {
                // The equality guard stops a binding that writes back the same value from causing
                // another full redraw.
                if (_scaleZoom != value)
                {
                    _scaleZoom = value;

                    ComputeVisibleDataLimits();

                    // The two colour properties depend on ScaleZoom, so they are raised as well to
                    // make the on/off labels refresh.
                    OnPropertyChanged("ScaleZoom");
                    OnPropertyChanged("ScaleZoomOnColor");
                    OnPropertyChanged("ScaleZoomOffColor");
                }
            }
        }

        /// <summary>
        /// Fixed by platform: false on Android and true everywhere else. It does not depend on
        /// ScaleZoom.
        /// </summary>
        public bool ScaleZoomOnOffVisible
        {
            get
            {
                if (Device.OS == TargetPlatform.Android)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// The label for the active state is dark grey and the inactive one is mid grey.
        /// ScaleZoomOffColor is the mirror image.
        /// </summary>
        public Color ScaleZoomOnColor
        {
            get
            {
                return (ScaleZoom) ? UI.ColorDarkGrey : UI.ColorMidGrey;
            }
        }

        public Color ScaleZoomOffColor
        {
            get
            {
                return (ScaleZoom) ? UI.ColorMidGrey : UI.ColorDarkGrey;
            }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Runs when the view model announces a selection change. It picks Bar for ByDay and Line
        /// otherwise, gives the period a default, moves the timeline to today and redraws.
        /// DrawGraph may then move the timeline again from a stored scroll offset.
        /// </summary>
        void UpdateGraph()
        {
            // After CleanUp the view model reference is gone, so it is fetched again from
            // BindingContext.
            if (_vm == null)
            {
                _vm = (BindingContext as HealthDataViewModel);
            }

            if (_vm.SelectedDataType == HealthDataType.ByDay)
            {
                _preferredGraphType = GraphType.Bar;
            }
            else
            {
                _preferredGraphType = GraphType.Line;
            }

            // NotSelected falls back to Week so that the zoom factor, the day count and the axis
            // title all have a period to work from.
            if (_selectedPeriod == HealthTimePeriod.NotSelected)
            {
                _selectedPeriod = HealthTimePeriod.Week;
            }

            // Resets the timeline to today before drawing. When _zoomLastOffset holds a value,
            // DrawGraph moves the timeline to that offset's date instead.
            _myTimelineView.UpdateDate(DateTime.Now.Date, _selectedPeriod);

            DrawGraph();

            // DrawGraph already hides the loading image at its end, so this second call only
            // repeats that.
            ShowGraphLoadingImage(false);
        }

        #region PAGE EVENTS

        /// <summary>
        /// Subscribes each time the page appears, paired with the unsubscribe in OnDisappearing, so
        /// a hidden page gets no selection messages. The loading image stays visible until a redraw
        /// finishes.
        /// </summary>
        protected override void OnAppearing()
        {
            MessagingCenter.Subscribe<HealthDataViewModel>(this, Messages.HealthDataSelectionChangedMessage, (HealthDataViewModel sender) =>
                {
                    UpdateGraph();
                });

            ShowGraphLoadingImage(true);

            base.OnAppearing();

            // RootView's menu gesture is turned off while this page is shown. OnDisappearing turns
            // it back on.
            RootView r = Application.Current.MainPage as RootView;
            r.EnableMenuGesture(false);
        }

        /// <summary>
        /// Unsubscribes before CleanUp so that no message can reach UpdateGraph after the view
        /// model and panels are released.
        /// </summary>
        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<HealthDataViewModel>(this, Messages.HealthDataSelectionChangedMessage);

            CleanUp();

            RootView r = Application.Current.MainPage as RootView;
            r.EnableMenuGesture(true);

            base.OnDisappearing();
        }

        /// <summary>
        /// Drops the view model and panel references, detaches the chart from its layout and forces
        /// a garbage collection. _chart itself is left set, so a later ConfigureChart would try to
        /// remove it again.
        /// </summary>
        void CleanUp()
        {
            _vm = null;

            if (_chart != null)
            {
                _layout.Children.Remove(_chart);
            }

            _myTimelineViewContainer = null;
            _myFoodAndDrinkViewContainer = null;
            _myHealthTrackersViewContainer = null;

            _myTimelineView = null;
            _myFoodAndDrinkView = null;
            _myHealthTrackersView = null;

            GC.Collect();
        }

        /// <summary>
        /// Each time a HealthDataViewModel becomes the binding context, the page listens to its
        /// property changes. It then tries to build the trackers panel at once, in case
        /// HealthTrackers is already set.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is HealthDataViewModel)
            {
                _vm = BindingContext as HealthDataViewModel;
                _vm.PropertyChanged += HandlePropertyChanged;
                UpdateHealthTrackers();
            }
        }

        /// <summary>
        /// Builds the trackers panel from the view model's HealthTrackers. It is called at binding
        /// time and again on every "HealthTrackers" change. Each call that passes the null check
        /// adds a new HealthDataTrackersView to the container.
        /// </summary>
        void UpdateHealthTrackers()
        {
        	try
            {
                if (_vm.HealthTrackers == null)
                {
                    // wait for notification that healthtrackers has been set
                    return;
                }

                _myHealthTrackersViewContainer = this.Content.FindByName<DisclosureView>("_healthTrackers");
                _myHealthTrackersView = new HealthDataTrackersView(this, _vm.HealthTrackers);
                _myHealthTrackersViewContainer.AddContent(_myHealthTrackersView);
            }
            catch (Exception)
            {
                // ignored as most likely we're deleting the page.
            }
        }

        /// <summary>
        /// The sender is not checked. A "HealthTrackers" or "ScaleZoom" change from either the page
        /// or the view model takes the same branch.
        /// </summary>
        void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "HealthTrackers":
                    UpdateHealthTrackers();
                    break;
                case "ScaleZoom":
                    DrawGraph();
                    break;
            }
        }

        /// <summary>
        /// Handles every action token from the toggle buttons. It sets the busy state and shows the
        /// loading image first. Then it flips local button state or stores the period, and passes
        /// the change to the view model through TrackerSelected or a command.
        /// </summary>
        public async void OnClickAction(string action, string[] args)
        {
            IsBusy = true;

            ShowGraphLoadingImage(true);

            // With scale zoom on, any change except a reset alters the visible data. The flag
            // makes the next DrawGraph recompute the visible Y limits after the new points are
            // prepared.
            if (ScaleZoom && action.CompareTo("SelectReset") != 0)
            {
                _recomputeVisibilityOnRedraw = true;
            }

            switch (action)
            {
                case "SelectReset":
                    // Awaits the user's answer, so this async void method returns to the caller
                    // before the reset runs. Only "Yes" goes on to Reset().
                    var confirm = await DisplayAlert("Alert", "Are you sure you want to reset the graph?", "Yes", "No");
                    if (confirm == true)
                    {
                        Reset();
                    }
                    break;
                case "SelectSteps":
                    // The button state is flipped here and the new state is what the view model
                    // receives. The control is the same one held in _myStepsButton.
                    _stepsButton.State = !_stepsButton.State;
                    _vm.TrackerSelected("steps", _stepsButton.State);
                    break;
                case "SelectWeight":
                    _weightButton.State = !_weightButton.State;
                    _vm.TrackerSelected("weight", _weightButton.State);
                    break;
                case "SelectBMI":
                    _bmiButton.State = !_bmiButton.State;
                    _vm.TrackerSelected("bmi", _bmiButton.State);
                    break;
                case "SelectWeek":
                    // The period is stored before the command runs. Any redraw the command
                    // triggers then uses the new period for bucketing and zoom.
                    _selectedPeriod = HealthTimePeriod.Week;
                    _vm.PeriodChangedCommand.Execute(_selectedPeriod);
                    break;
                case "SelectMonth":
                    _selectedPeriod = HealthTimePeriod.Month;
                    _vm.PeriodChangedCommand.Execute(_selectedPeriod);
                    break;
                case "SelectYear":
                    _selectedPeriod = HealthTimePeriod.Year;
                    _vm.PeriodChangedCommand.Execute(_selectedPeriod);
                    break;
                case "SelectQtr":
                    _selectedPeriod = HealthTimePeriod.Qtr;
                    _vm.PeriodChangedCommand.Execute(_selectedPeriod);
                    break;
                case "SelectGraph":
                    // In Graph view the zoom switch is enabled again and its container returns to
                    // full opacity.
                    _zoomSwitch.IsEnabled = true;
                    _zoomSwitchContainer.Opacity = 1.0;
                    _vm.TypeChangedCommand.Execute(HealthDataType.Graph);
                    break;

                case "SelectByDay":
                    // ByDay view forces the switch off and dims its container to 0.2 opacity.
                    // DrawGraph also pins the ByDay zoom factor to 1.
                    _zoomSwitch.IsEnabled = false;
                    _zoomSwitch.IsToggled = false;
                    _zoomSwitchContainer.Opacity = 0.2;
                    _vm.TypeChangedCommand.Execute(HealthDataType.ByDay);
                    break;
            }
        }

        /// <summary>
        /// Maps a food key ending in "0" to its plural aggregate key, for example "meal0" becomes
        /// "meals" and "goodmeal0" becomes "goodmeals". These match the keys that GetSeriesLabel
        /// knows. An empty key makes Substring throw, and a null key throws as well.
        /// </summary>
        public void OnFoodButtonClicked(string key, bool state)
        {
            string lastChar = key.Substring(key.Length-1);
            if (lastChar.Equals("0"))
            {
                key = key.Substring(0, key.Length - 1) + "s";
            }

            _vm.TrackerSelected(key, state);
        }

        public void OnTrackerButtonClicked(string key, bool state)
        {
            // Same rule as in OnClickAction: a tracker change under scale zoom asks the next
            // redraw to recompute the visible limits.
            if (ScaleZoom)
            {
                _recomputeVisibilityOnRedraw = true;
            }

            _vm.TrackerSelected(key, state);
        }

        /// <summary>
        /// DateTime.MinValue counts as "no date". The date is turned into an offset using the
        /// current extents, then PeriodChangedCommand runs with null to reload. Example: with
        /// _chartMinX on day 0 and _chartTotalDays 100, a date 50 days later gives offset 0.5.
        /// </summary>
        public void OnDateSelected(DateTime d)
        {
            if (d != DateTime.MinValue && _vm != null)
            {
                _zoomLastOffset = ZoomOffsetForDate(d);
                _vm.PeriodChangedCommand.Execute(null);
            }
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Turns off every tracker selection, restores steps as the only selected button, then asks
        /// the view model to reset.
        /// </summary>
        void Reset()
        {
            AllButtonsOff();
            _stepsButton.State = true;

            _vm.ResetCommand.Execute(null);
        }

        /// <summary>
        /// The food and drink panel and the trackers panel are also reset through IActiv8Control.
        /// The trackers panel has to have been built first, otherwise the cast yields null and the
        /// Reset call throws.
        /// </summary>
        void AllButtonsOff()
        {
            _myStepsButton.State = false;
            _myWeightButton.State = false;
            _myBmiButton.State = false;
            _myStepsButton.State = false;

            IActiv8Control foodAndDrink = _myFoodAndDrinkView as IActiv8Control;
            foodAndDrink.Reset();

            IActiv8Control healthTrackers = _myHealthTrackersView as IActiv8Control;
            healthTrackers.Reset();
        }

        /// <summary>
        /// Installs a custom palette of 20 brushes only if the chart does not already use one.
        /// RenderLineChart takes series colours in this order and starts again from the top after
        /// the last brush.
        /// </summary>
        void SetupPalette()
        {
            if (_chart.ColorModel.Palette != ChartColorPalette.Custom)
            {
                ChartColorModel colorModel = new ChartColorModel { Palette = ChartColorPalette.Custom };
                colorModel.CustomBrushes.Add(UI.ColorSCDarkGreen);
                colorModel.CustomBrushes.Add(UI.ColorSCMidGreen);
                colorModel.CustomBrushes.Add(UI.ColorSCBrown);
                colorModel.CustomBrushes.Add(UI.ColorSCDarkRed);
                colorModel.CustomBrushes.Add(UI.ColorSCRed);
                colorModel.CustomBrushes.Add(UI.ColorSCDarkPink);
                colorModel.CustomBrushes.Add(UI.ColorSCDarkPurple);
                colorModel.CustomBrushes.Add(UI.ColorSCDarkBlue);
                colorModel.CustomBrushes.Add(UI.ColorSCLightBlue);
                colorModel.CustomBrushes.Add(UI.ColorSCSkyBlue);
                colorModel.CustomBrushes.Add(UI.ColorSCLightTeal);
                colorModel.CustomBrushes.Add(UI.ColorSCDarkTeal);
                colorModel.CustomBrushes.Add(UI.ColorSCLightGreen);
                colorModel.CustomBrushes.Add(UI.ColorSCYellow);
                colorModel.CustomBrushes.Add(UI.ColorSCLightOrange);
                colorModel.CustomBrushes.Add(UI.ColorSCDarkOrange);
                colorModel.CustomBrushes.Add(UI.ColorSCGold);
                colorModel.CustomBrushes.Add(UI.ColorSCTerracotta);
                colorModel.CustomBrushes.Add(UI.ColorSCLightPink);
                colorModel.CustomBrushes.Add(UI.ColorSCLightPurple);

                _chart.ColorModel = colorModel;
            }
        }

        /// <summary>
        /// Shows either the chart layout or the no-data image, never both. ConfigureChart clears it
        /// at the start of each draw, and RenderEmptyLineChart sets it.
        /// </summary>
        void ShowNoDataImage(bool show)
        {
            _chartLayout.IsVisible = !show;
            _noDataImageControl.IsVisible = show;
        }

        /// <summary>
        /// Shown by OnAppearing and OnClickAction and hidden at the end of DrawGraph, so it covers
        /// the time in between.
        /// </summary>
        void ShowGraphLoadingImage(bool show)
        {
            _loadingImageControl.IsVisible = show;
        }

        /// <summary>
        /// Resets the extents to sentinels, discards the old chart and builds a new one. The chart
        /// has a category X axis, a numeric Y axis, a legend and a height that depends on the
        /// device. Height example: 300 scaled units by default, 500 on tablets, and 225 on phones
        /// whose DisplayHeight is under 1000.
        /// </summary>
        void ConfigureChart()
        {
            ResetChartConstraints();

            ShowNoDataImage(false);

            if (_chart != null)
            {
                _layout.Children.Remove(_chart);
                _chart = null;
            }

            // Device.OnPlatform takes values for iOS, Android and Windows Phone in that order, so
            // only the third gets a transparent background.
            BackgroundColor = Device.OnPlatform<Color>(Color.White, Color.White, Color.Transparent);

            double height = UI.Scale(300);

            if (Device.Idiom == TargetIdiom.Tablet)
            {
                height = UI.Scale(500);
            }
            else
            {
                if (UI.DisplayHeight < 1000)
                {
                    height = UI.Scale(225);
                }
            }

            // Always true at this point: either the old chart was just removed and nulled, or
            // there was none. Every redraw therefore gets a fresh chart.
            if (_chart == null)
            {
                // One category label per point (Interval 1), and the interval stays fixed when
                // zooming. Grid lines are 0.25 wide on iOS and 1 elsewhere, and the title comes
                // from the selected period.
                _chart = new SfChart
                {
                    PrimaryAxis = new CategoryAxis
                    {
                        LabelPlacement = LabelPlacement.BetweenTicks,
                        LabelStyle = new ChartAxisLabelStyle
                        {
                            Font = GetAxisFont(),
                            LabelsPosition = AxisElementPosition.Inside
                        },
                        ShowMajorGridLines = true,
                        MajorGridLineStyle = new ChartLineStyle()
                        {
                            StrokeColor = UI.ColorDarkGrey,
                            StrokeWidth = Device.OnPlatform<double>(0.25, 1, 1)
                        },
                        Interval = 1,
                        Title = new ChartAxisTitle() { Text = GetTitleForSelectedPeriod() },
                        EnableAutoIntervalOnZooming = false
                    },
                    SecondaryAxis = new NumericalAxis
                    {
                        ShowMajorGridLines = false,
                        LabelStyle = new ChartAxisLabelStyle
                        {
                            Font = GetAxisFont(),
                            LabelsPosition = AxisElementPosition.Inside
                        }
                    },
                    Legend = new ChartLegend
                    {
                        Orientation = ChartOrientation.Vertical,
                        DockPosition = LegendPlacement.Auto,
                        IsIconVisible = true,
                        IsVisible = true,
                        ToggleSeriesVisibility = true
                    },
                    HeightRequest = height
                };

                // Double tap cycles the period through ChartDoubleTapped. Panning works on the X
                // axis, and this behaviour's own zooming is switched off.
                ChartDoubleTapBehaviour chartDoubleTap = new ChartDoubleTapBehaviour
                {
                    EnableDoubleTap = true,
                    EnableSelectionZooming = false,
                    EnableZooming = false,
                    EnablePanning = true,
                    ZoomMode = ZoomMode.X
                };

                chartDoubleTap.BehaviourHandler += (object sender, EventArgs e) => ChartDoubleTapped(e);

                _chart.ChartBehaviors.Add(chartDoubleTap);
                // Pinch zoom is handled in ChartZoomChanged. UpdateZoom unhooks this handler, and
                // the next ConfigureChart hooks the new chart up again.
                _chart.ZoomDelta += ChartZoomChanged;
                // Position 1 starts the view at the right-hand end of the axis. DrawGraph replaces
                // this when a scroll offset has been recorded.
                _chart.PrimaryAxis.ZoomPosition = 1;

                // Scrolling records the offset and moves the timeline date (ChartScrolled).
                _chart.Scroll += ChartScrolled;
            }

            // Null constraints for X, Y and height leave them at their defaults, so only the width
            // follows the parent's width.
            Constraint con = null;

            Constraint chartWidthConstraint = Constraint.RelativeToParent((parent) =>
            {
                return parent.Width;
            });

             _layout.Children.Add(_chart, con, con, chartWidthConstraint, con);

            SetupPalette();
        }

        /// <summary>
        /// Rebuilds the whole chart. The order matters: a fresh chart resets the extents, then
        /// zones and graph type are chosen, then points and extents are prepared, and only after
        /// that can visibility, zoom factor, Y range and zone fitting use them.
        /// </summary>
        void DrawGraph()
        {
            ConfigureChart();
            _logger.Log("Fetching");
            // This can also change _preferredGraphType (bar or sleep) and set the series' Y
            // overrides and target, all before points are prepared.
            List<TrackerZone> zones = PrepareZonesAndTargets();
            List<Activ8PlotSeries> data = _vm.GetSelectedSeriesData;

            _logger.Log("Preparing");
            // This has to come before the visibility and zoom steps. ConfigureChart has just reset
            // _chartMinX and _chartTotalDays to sentinels, and this call sets them.
            PreparePlotPointsAndGetChartConstraints();

            _logger.Log("Computing Visibility");
            if (_recomputeVisibilityOnRedraw)
            {
                // Runs after the points are prepared so that the visible limits match the new data
                // and period.
                ComputeVisibleDataLimits();
                _recomputeVisibilityOnRedraw = false;
            }

            _logger.Log("Zoom Factors");

            Activ8PlotSeries firstSeries = data.FirstOrDefault();
            // Zoom factor example: a Month view of a 60-day chart gives 15*2/60 = 0.5, so half the
            // axis is visible at once.
            if (data.Count > 0)
            {
                // Adjust graph zoom and position on timeline based on number of point visible
                // Ideally 1 data point visible for every day
                // if multiples of 7, every week etc. 
                _chart.PrimaryAxis.ZoomFactor = ZoomFactorForPeriod(_selectedPeriod);

                // override for bydate
                if (_vm.SelectedDataType == HealthDataType.ByDay)
                {
                    // In ByDay view the whole axis is always visible, whatever the period.
                    _chart.PrimaryAxis.ZoomFactor = 1;
                }
                // Saved so that pinch deltas (ChartZoomChanged) and the visible date range
                // (GetVisibleDateRange) are measured against this draw's factor.
                _zoomOriginalFactor = _chart.PrimaryAxis.ZoomFactor;

                // With no stored offset the chart stays at position 1, set by ConfigureChart.
                // Otherwise the previous scroll position is restored and the timeline moves to the
                // matching date.
                if (!double.IsNaN(_zoomLastOffset))
                {
                    _chart.PrimaryAxis.ZoomPosition = _zoomLastOffset;
                    UpdateDateFromScrollOffset(_zoomLastOffset);
                }
                
                // The Y axis range has to be set first, because ConfigureZonesToFitAxis clamps
                // zones to axis.Maximum. firstSeries is not null here because the list is not
                // empty.
                ConfigurePrimaryYAxis();
                zones = ConfigureZonesToFitAxis(firstSeries, zones);
            }
            _logger.Log("about to render graph");
            // Render
            if (_preferredGraphType == GraphType.Line)
            {
                // Any graph type other than Bar or Sleep falls back to a line chart, as the final
                // else does.
                RenderLineChart(zones);
            }
            else if (_preferredGraphType == GraphType.Bar)
            {
                RenderBarChart(zones);
            }
            else if (_preferredGraphType == GraphType.Sleep)
            {
                RenderSleepChart(zones);
            }
            else
            {
                RenderLineChart(zones);
            }

            // Clears the busy state and the loading image that OnClickAction or OnAppearing turned
            // on.
            IsBusy = false;
            _logger.Log("Rendered graph");
            ShowGraphLoadingImage(false);
        }

        /// <summary>
        /// With exactly one series this picks zones, graph type, Y overrides and target. With
        /// several series it chooses Sleep only if every series is configured as sleep, and Line
        /// otherwise. It returns null for a null list, for several series, or when no zones are
        /// found.
        /// </summary>
        List<TrackerZone> PrepareZonesAndTargets()
        {
            // The view model may have been cleared by CleanUp, so it is fetched again from
            // BindingContext.
            if (_vm == null)
            {
                _vm = (BindingContext as HealthDataViewModel);
            }

            List<Activ8PlotSeries> data = _vm.GetSelectedSeriesData;
            List<TrackerZone> zones = null;

            if (data == null)
            {
                return zones;
            }
            
            if (data.Count == 1)
            {
                Activ8PlotSeries series = data.First();
                string seriesName = series.SeriesKey;
                string unit = null;

                CustomTracker myTracker = _vm.AllTrackers.Find(t => { return t.Key == seriesName; });
                if (myTracker != null)
                {
                    // unit is set only for non-metric users, so a non-empty unit below always
                    // means the values are converted to imperial.
                    if (!_vm.UserAccount.ismetric)
                    {
                        unit = myTracker.Units;
                    }

                    zones = myTracker.Zones;
                }

                // Non-continuous user data is drawn as bars. A graph configuration found below
                // replaces that choice with its own type.
                if (_vm.UserAccount.data.ContainsKey(seriesName) == true)
                {
                    bool isContinuous = _vm.UserAccount.data[seriesName].IsContinuous;
                    if (isContinuous == false)
                    {
                        _preferredGraphType = GraphType.Bar;
                    }

                }

                GraphConfiguration gc = GraphConfigLookupTable.Instance.GetGraphConfig(seriesName);

                if (gc != null)
                {
                    _preferredGraphType = gc.TrackerGraphType;

                    if (gc.Zones != null)
                    {
                        List<TrackerZone> zonesMale =
                        (from z in gc.Zones
                            where z.ZoneSex == TrackerZone.ZoneSexType.Male
                            select z)
                           .ToList<TrackerZone>();

                        List<TrackerZone> zonesFemale =
                        (from z in gc.Zones
                            where z.ZoneSex == TrackerZone.ZoneSexType.Female
                            select z)
                           .ToList<TrackerZone>();

                        List<TrackerZone> zonesCommon =
                        (from z in gc.Zones
                            where z.ZoneSex == TrackerZone.ZoneSexType.Common
                            select z)
                            .ToList<TrackerZone>();

                        // Sex-specific zones win: if the configuration has any male or female
                        // zones, only the set matching the user's sex is used and common zones are
                        // left out. Otherwise every configured zone is used.
                        if (zonesMale.Count == 0 && zonesFemale.Count == 0)
                        {
                            // use common zones
                            zones = gc.Zones;
                        }
                        else
                        {
                            if (_vm.UserAccount.ismale)
                            {
                                zones = zonesMale;
                            }
                            else
                            {
                                zones = zonesFemale;
                            }
                        }
                    }

                    // NaN means no override, and the series keeps its own minimum. An override is
                    // converted when the tracker has an imperial unit.
                    if (double.IsNaN(gc.MinimumOverride) == false)
                    {
                        series.YAxisMin = gc.MinimumOverride;
                        if (string.IsNullOrEmpty(unit) == false)
                        {
                            series.YAxisMin = Units.ConvertToImperial(gc.MinimumOverride, unit);
                        }
                    }

                    if (double.IsNaN(gc.MaximumOverride) == false)
                    {
                        series.YAxisMax = gc.MaximumOverride;
                        if (string.IsNullOrEmpty(unit) == false)
                        {
                            series.YAxisMax = Units.ConvertToImperial(gc.MaximumOverride, unit);
                        }
                    }
                }

                // The target is NaN for keys with no known target. ConfigureZonesToFitAxis uses
                // NaN to choose between scaling, clamping and building default zones.
                series.Target = GetTargetForSeries(seriesName);

            }
            else if (data.Count > 1)
            {
                // Starts true and is cleared by any series that has no configuration or whose
                // configured type is not Sleep.
                bool allareSleep = true;
                foreach (Activ8PlotSeries series in data)
                {
                    GraphConfiguration gc = GraphConfigLookupTable.Instance.GetGraphConfig(series.SeriesKey);
                    if (gc == null)
                    {
                        allareSleep = false;
                    }
                    else
                    {
                        if (gc.TrackerGraphType != GraphType.Sleep)
                        {
                            allareSleep = false;
                        }
                    }
                }

                _preferredGraphType = (allareSleep) ? GraphType.Sleep : GraphType.Line;

            }

            return zones;
        }

        /// <summary>
        /// Only the keys "steps", "weight", "fev" and "pef" have targets, read from the user
        /// account; every other key gets NaN. For non-metric users the target is converted using
        /// the tracker's unit, or the account's weight_units for weight. If no tracker matches, the
        /// value is returned unconverted.
        /// </summary>
        float GetTargetForSeries(string seriesName)
        {
            float result = float.NaN;

            if (seriesName == "steps")
            {
                result = (float)_vm.UserAccount.step_target;
            }
            else if (seriesName == "weight")
            {
                result = (float)_vm.UserAccount.weight_target;
            }
            else if (seriesName == "fev")
            {
                result = (float)_vm.UserAccount.fev1_target;
            }
            else if (seriesName == "pef")
            {
                result = (float)_vm.UserAccount.pef_target;
            }

            string unit = null;
            if (!_vm.UserAccount.ismetric && !float.IsNaN(result))
            {
                CustomTracker myTracker = _vm.AllTrackers.Find(t => { return t.Key == seriesName; });

                if (myTracker != null)
                {
                    unit = myTracker.Units;

                    if (seriesName == "weight")
                    {
                        unit = _vm.UserAccount.weight_units;
                    }

                    result = (float)Units.ConvertToImperial(result, unit);
                }
            }

            return result;

        }

        /// <summary>
        /// Turns zone definitions into absolute Y ranges for the strip lines. Zones scaled by a
        /// target are new objects; zones without a target are mutated in place, so the same
        /// TrackerZone objects must not be passed through twice.
        /// </summary>
        List<TrackerZone> ConfigureZonesToFitAxis(Activ8PlotSeries series, List<TrackerZone> zones)
        {
            NumericalAxis axis = _chart.SecondaryAxis as NumericalAxis;
            // Uses the axis maximum set by ConfigurePrimaryYAxis when there is one, otherwise the
            // series' own YAxisMax.
            double axisMax = axis.Maximum ?? series.YAxisMax;

            // True when zones is null or empty, so the !zonesExist branch below handles a
            // non-empty list.
            bool zonesExist = zones == null || zones.Count == 0;

            if (!zonesExist)
            {
                // When a target is set, zone bounds are fractions of it. Example: target 10000 and
                // zone 0.5–1.0 give 5000–10000. A NaN upper bound stretches up to axisMax.
                if (!double.IsNaN(series.Target))
                {
                     // zoned with a  target
                    if (series.Target == 0.0)
                    {
                        // zones do not have a fixed range. Use the values provided.
                        return zones;
                    }

                    List<TrackerZone> scaledZones = new List<TrackerZone>();
                    foreach (TrackerZone myZone in zones)
                    {
                        double lower = myZone.LowerBound * series.Target;
                        double upper;
                        if (double.IsNaN(myZone.UpperBound))
                        {
                            upper = axisMax;
                        }
                        else
                        {
                            upper = myZone.UpperBound * series.Target;
                        }
                        // New TrackerZone objects are created, so the configured fractions stay
                        // unscaled for later redraws.
                        scaledZones.Add(new TrackerZone(lower, upper, new Color(myZone.R, myZone.G, myZone.B, myZone.A), myZone.ZoneSex));
                    }
                    zones = scaledZones;

                }
                else
                {
                    // tracker can have zones but no target.
                    string unit = null;
                    // The unit stays null for metric users and for trackers that are not found,
                    // and then the loop below only clamps.
                    if (!_vm.UserAccount.ismetric) // imperial, convert zones to imperial
                    {
                        CustomTracker myTracker = _vm.AllTrackers.Find(t => { return t.Key.Equals(series.SeriesKey); });

                        if (myTracker != null)
                        {
                            unit = myTracker.Units;

                            if (series.SeriesKey == "weight")
                            {
                                unit = _vm.UserAccount.weight_units;
                            }
                        }
                    }


                    // Don't zone outside of current axis.
                    foreach (TrackerZone myZone in zones)
                    {
                        // These zones are changed in place: first converted when a unit is set,
                        // then clamped to the axis. Example: with axisMax 120, zone 100–NaN
                        // becomes 100–120, and zone 130–150 becomes 120–120, a zero-width band.
                        if (string.IsNullOrEmpty(unit) == false)
                        {
                            myZone.LowerBound = Units.ConvertToImperial(myZone.LowerBound, unit);
                            myZone.UpperBound = Units.ConvertToImperial(myZone.UpperBound, unit);
                        }

                        if (double.IsNaN(myZone.UpperBound) || myZone.UpperBound > axisMax)
                        {
                            myZone.UpperBound = axisMax;
                        }

                        if (myZone.LowerBound > axisMax)
                        {
                            myZone.LowerBound = axisMax;
                        }

                    }

                }
            }
            else
            {
                // With no zones but a target, default bands are built. Example for a non-weight
                // series with target 10000 and axisMax 12000: green 0–10000 and pink 10000–12000.
                // Weight gets green up to the target, orange from the target to target + 5, and
                // pink above, all passed through weight_units.
                if (!double.IsNaN(series.Target))
                {
                    // create zones
                    zones = new List<TrackerZone>();

                    if (series.SeriesKey.Equals("weight"))
                    {
                        double below = Units.ConvertToImperial(series.Target, _vm.UserAccount.weight_units);
                        double above = Units.ConvertToImperial(series.Target + 5, _vm.UserAccount.weight_units);

                        zones.Add(new TrackerZone(0d, below, UI.ColorGBGreen, TrackerZone.ZoneSexType.Common));
                        zones.Add(new TrackerZone(below, above, UI.ColorGBOrange, TrackerZone.ZoneSexType.Common));
                        zones.Add(new TrackerZone(above, axisMax, UI.ColorGBPink, TrackerZone.ZoneSexType.Common));
                    }
                    else
                    {
                        zones.Add(new TrackerZone(0d, series.Target, UI.ColorGBGreen, TrackerZone.ZoneSexType.Common));
                        zones.Add(new TrackerZone(series.Target, axisMax, UI.ColorGBPink, TrackerZone.ZoneSexType.Common));
                    }


                }
            }

            // Null when there were no zones and no target, so the renderers draw no strip lines.
            return zones;
        }

        /// <summary>
        /// "sleep_deep" is mid green and "sleep_disturbed" is dark orange. Any other key, including
        /// "sleep_awake", is dark red.
        /// </summary>
        Color GetColorFromSleepKey(string key)
        {
            if (key == "sleep_deep")
            {
                return UI.ColorSCMidGreen;
            }

            if (key == "sleep_disturbed")
            {
                return UI.ColorSCDarkOrange;
            }

            return UI.ColorSCDarkRed;

        }

        /// <summary>
        /// Stacks the sleep series in the fixed order deep, disturbed, awake, whatever their order
        /// in the list. Series with other keys are not drawn. It then replaces the Y axis with a
        /// 0-to-max+1 axis with interval 1 that fits the tallest stack.
        /// </summary>
        void RenderSleepChart(List<TrackerZone> zones)
        {
            List<Activ8PlotSeries> data = _vm.GetSelectedSeriesData;
            if (data.FirstOrDefault() == null)
            {
                return;
            }

            // The outer loop runs over keys, so the stacking order follows this array and not the
            // data list.
            string[] sleepKeys = { "sleep_deep", "sleep_disturbed", "sleep_awake" };

            foreach (string key in sleepKeys)
            {
                foreach (Activ8PlotSeries series in data)
                {
                    if (series.SeriesKey == key)
                    {
                        StackingColumnSeries stackSeries = new StackingColumnSeries
                        {
                            ItemsSource = series.PlotPoints,
                            DataMarkerPosition = DataMarkerPosition.Center,
                            DataMarker = new ChartDataMarker(),
                            Label = GetSeriesLabel(series.SeriesKey),
                            Color = GetColorFromSleepKey(series.SeriesKey)
                        };

                        stackSeries.DataMarker.ShowLabel = false;

                        _chart.Series.Add(stackSeries);
                    }
                }
            }


           // draw sleep performance %

            double maxVal = 0;
            // The stack height at each point index is the sum of up to the first three series in
            // the list. Every series needs at least as many points as the first one. Example: 3, 1
            // and 0.5 hours give 4.5, so the axis maximum becomes 5.5.
            for (int i = 0; i < data.FirstOrDefault().PlotPoints.Count; i++)
            {
                double uiVal = 0;
                if (data.Count > 0)
                {
                    uiVal += data[0].PlotPoints[i].YValue;
                }
                if (data.Count > 1)
                {
                    uiVal += data[1].PlotPoints[i].YValue;
                }
                if (data.Count > 2)
                {
                    uiVal += data[2].PlotPoints[i].YValue;
                }

                if (uiVal > maxVal)
                {
                    maxVal = uiVal;
                }
            }

            NumericalAxis axis = new NumericalAxis();
            axis.Maximum = maxVal + 1;
            axis.Minimum = 0;
            axis.Interval = 1;

            ChartTrackballBehavior chartTrackball = new ChartTrackballBehavior
            {
                LabelDisplayMode = TrackballLabelDisplayMode.NearestPoint,
                LabelStyle = new ChartTrackballLabelStyle { Font = GetTrackballFont() }
            };

            // Shows the value of the nearest point under the trackball, using the platform's
            // trackball font.
            _chart.ChartBehaviors.Add(chartTrackball);
 
            // This replaces the axis that ConfigurePrimaryYAxis ranged, so the sleep chart ignores
            // series Y overrides.
            _chart.SecondaryAxis = axis;
        }

        /// <summary>
        /// Draws a single series as sky-blue columns, with zones as coloured strip lines on the Y
        /// axis. With more than one series it switches to a line chart without zones.
        /// </summary>
        void RenderBarChart(List<TrackerZone> zones)
        {
            List<Activ8PlotSeries> data = _vm.GetSelectedSeriesData;

            bool moreThanOne = (data.Count > 1);
            if (moreThanOne)
            {
                // Check to see if the chart type should be changed to line before bothering to prepare graph
                RenderLineChart(null);
                return;
            }
            ColumnSeries series = new ColumnSeries
            {
                Color = UI.ColorSCSkyBlue,
                IsVisibleOnLegend = false,
                EnableDataPointSelection = false
            };
        
            if (data.Count > 0)
            {
                // The label is written back to the series and also used as the Y axis title and
                // the legend entry.
                Activ8PlotSeries s = data.First() as Activ8PlotSeries;
                s.DisplayName = GetSeriesLabel(s.SeriesKey);

                if (s.DisplayName != null)
                {
                    _chart.SecondaryAxis.Title.Text = s.DisplayName;
                }

                series.ItemsSource = s.PlotPoints;
                series.IsVisibleOnLegend = true;
                series.Label = s.DisplayName;

                // Strip lines are added highest zone first. The top zone is stretched up to the
                // axis maximum so the band reaches the top of the chart. Example: axisMax 150 and
                // a top zone 100–120 give a strip from 100 with width 50.
                if (data.Count == 1 && zones != null)
                {
                    // Order zones in descending order. 
                    IOrderedEnumerable<TrackerZone> sorted = zones.OrderByDescending(p => p.UpperBound);

                    bool isFirstZone = true;

                    NumericalAxis axis = _chart.SecondaryAxis as NumericalAxis;
                    // DrawGraph sets the Maximum through ConfigurePrimaryYAxis whenever there is
                    // data, and this branch runs only with one series.
                    double axisMax = axis.Maximum.Value;

                    NumericalStripLineCollection stripCollection = new NumericalStripLineCollection();
                    foreach (TrackerZone myZone in sorted)
                    {
                        var stripLine = new NumericalStripLine();

                        double upper = myZone.UpperBound;
                        if (isFirstZone)
                        {
                            isFirstZone = false;
                            if (axisMax > upper)
                            {
                                upper = axisMax;
                            }
                        }
                        stripLine.Start = myZone.LowerBound;
                        stripLine.Width = upper - myZone.LowerBound;
                        stripLine.FillColor = new Color(myZone.R, myZone.G, myZone.B, myZone.A);
                        stripCollection.Add(stripLine);
                    }

                    axis.StripLines = stripCollection;
                }

            }

            ChartTrackballBehavior chartTrackball = new ChartTrackballBehavior
            {
                LabelDisplayMode = TrackballLabelDisplayMode.NearestPoint,
                LabelStyle = new ChartTrackballLabelStyle { Font = GetTrackballFont() }
            };

            _chart.ChartBehaviors.Add(chartTrackball);

            // With no data the column series is still added, but it has no items and no legend
            // entry.
            _chart.Series.Add(series);
        }

        /// <summary>
        /// Only scrolling on the X axis counts. The offset is saved for the next redraw, and the
        /// timeline moves to the date at that offset.
        /// </summary>
        void ChartScrolled(object sender, ChartScrollEventArgs e)
        {
            if (e.Axis == _chart.PrimaryAxis)
            {
                _zoomLastOffset = e.ZoomPosition;
                UpdateDateFromScrollOffset(_zoomLastOffset);
            }
        }

        /// <summary>
        /// Steps the shared ChartZoomLookupTable: zooming in moves to the previous bucket and
        /// zooming out to the next. At either limit nothing happens. The ZoomDelta handler is
        /// unhooked before the command runs, so further pinch deltas on this chart are ignored.
        /// </summary>
        void UpdateZoom(bool zoomIn)
        {
            BucketSpecification spec = null;
            ChartZoomLookupTable zoomTable = ChartZoomLookupTable.Instance;

            if (zoomIn)
            {
                if (!zoomTable.IsAtMaxZoom())
                {
                    spec = zoomTable.Previous();
                }
            }
            else
            {
                if (!zoomTable.IsAtMinZoom())
                {
                    spec = zoomTable.Next();
                }
            }

            if (spec != null)
            {
                _chart.ZoomDelta -= ChartZoomChanged;
                _vm.ZoomChangedCommand.Execute(spec);
            }

        }

        /// <summary>
        /// Moves to the next period by enum arithmetic, so the rotation follows the numeric order
        /// of HealthTimePeriod and wraps to Week after Qtr. The matching action token is then
        /// passed to the timeline view, not to this page's OnClickAction.
        /// </summary>
        void ChartDoubleTapped(EventArgs e)
        {
            HealthTimePeriod newPeriod = _selectedPeriod + 1;
            if (newPeriod > HealthTimePeriod.Qtr)
            {
                // Reset
                newPeriod = HealthTimePeriod.Week;
            }

            _selectedPeriod = newPeriod;

            string token = "SelectWeek";
            switch (_selectedPeriod)
            {
                case HealthTimePeriod.Week:
                    token = "SelectWeek";
                    break;
                case HealthTimePeriod.Month:
                    token = "SelectMonth";
                    break;
                case HealthTimePeriod.Year:
                    token = "SelectYear";
                    break;
                case HealthTimePeriod.Qtr:
                    token = "SelectQtr";
                    break;
            }

            _myTimelineView.OnClickAction(token, null);
        }

        /// <summary>
        /// Compares the pinch zoom factor with the one DrawGraph set. diff = 1 - current/original.
        /// Example: original 0.5 and current 0.3 give diff 0.4, one bucket in. Current 0.7 gives
        /// -0.4, one bucket out. Changes within ±0.3 are left to the chart, and at the table's
        /// limits the gesture is cancelled.
        /// </summary>
        void ChartZoomChanged(object sender, ChartZoomDeltaEventArgs e)
        {
            if (e.Axis == _chart.PrimaryAxis)
            {
                float currentFactor = e.CurrentZoomFactor;

                bool isalreadyMaxZoom = ChartZoomLookupTable.Instance.IsAtMaxZoom();
                bool isalreadyMinZoom = ChartZoomLookupTable.Instance.IsAtMinZoom();

                double diff = 1.0 - (currentFactor / _zoomOriginalFactor);

                if (diff > 0.3)
                {
                    if (ChartZoomLookupTable.Instance.IsAtMaxZoom())
                    {
                        // Cannot zoom in any more. 
                        // Cancel the zoom.
                        e.Cancel = true;
                    }
                    else
                    {
                        UpdateZoom(true);
                    }
                }

                if (diff < -0.3)
                {
                    if (ChartZoomLookupTable.Instance.IsAtMinZoom())
                    {
                        // Cannot zoom in any more.
                        // Cancel the zoom.
                        e.Cancel = true;
                    }
                    else
                    {

                        UpdateZoom(false);
                    }
                }
            }
        }

        void ChartSelectionChanged(object sender, ChartSelectionEventArgs e)
        {
            int index = e.SelectedDataPointIndex;

            if (index < 0)
            {
                return;
            }

            ChartSeries series = e.SelectedSeries;
            if (series == null)
            {
                return;
            }

            IList<ChartDataPoint> points = series.ItemsSource as IList<ChartDataPoint>;
            if (points == null)
            {
                return;
            }

            ChartDataPoint dp = points[index];
            string x = dp.XValue.ToString();
            string y = dp.YValue.ToString();
        }

        /// <summary>
        /// Turns a scroll offset into a date: floor(totalDays * offset) days after _chartMinX.
        /// Example: 100 days and offset 0.255 give 25 days after the start. With no usable range
        /// the timeline shows today.
        /// </summary>
        void UpdateDateFromScrollOffset(double offset)
        {
            if (_chartTotalDays > 0)
            {
                double additionalDays = Math.Floor(_chartTotalDays * offset);
                DateTime adjustedDate = _chartMinX.AddDays(additionalDays);
                _myTimelineView.UpdateDate(adjustedDate, _selectedPeriod);
            }
            else
            {
                _myTimelineView.UpdateDate(DateTime.Now.Date, _selectedPeriod);
            }
        }

        /// <summary>
        /// Adds a hidden-legend, empty line series and hides the Y axis, then swaps the chart
        /// layout for the no-data image.
        /// </summary>
        void RenderEmptyLineChart()
        {
            LineSeries seriesLine = new LineSeries();

            seriesLine.IsVisibleOnLegend = false;
            _chart.SecondaryAxis.IsVisible = false;
            _chart.Series.Add(seriesLine);

            ShowNoDataImage(true);
        }

        /// <summary>
        /// Draws one line series per plot series, each on its own NumericalAxis ranged by
        /// ConfigureNumericAxis. The first series' label titles the chart's main Y axis, which
        /// ConfigurePrimaryYAxis ranged from that same series. A second series gets a visible axis
        /// on the opposite side only when there are two series, and three or more hide every Y
        /// axis.
        /// </summary>
        void RenderLineChart(List<TrackerZone> zones)
        {
            List<Activ8PlotSeries> data = _vm.GetSelectedSeriesData;
            int seriesCount = 0;
            int axisCount = data.Count();
            if (axisCount == 0)
            {
                RenderEmptyLineChart();
                return;
            }

            IList<Color> colours = _chart.ColorModel.CustomBrushes;
            IEnumerator<Color> enumerator = colours.GetEnumerator();
            // Pink is used only if the palette has no brushes. Otherwise colours come from the
            // palette in order, and the enumerator starts again after the last one, so with 20
            // brushes the 21st series gets the first colour.
            Color brush = Color.Pink;

            foreach (Activ8PlotSeries series in data)
            {
                var seriesLine = new LineSeries();

                // A series with no points gets no ItemsSource, but it still takes a colour, an
                // axis and a legend entry.
                if (series.PlotPoints.Count > 0)
                {
                    seriesLine.ItemsSource = series.PlotPoints;
                }

                series.DisplayName = GetSeriesLabel(series.SeriesKey);
                seriesLine.Label = series.DisplayName;


                if (enumerator.MoveNext())
                {
                    brush = enumerator.Current;
                }
                else
                {
                    enumerator = colours.GetEnumerator();
                    if (enumerator.MoveNext())
                    {
                        brush = enumerator.Current;
                    }
                }

                seriesLine.Color = brush;

                var zoneCollection = new NumericalStripLineCollection();
                // Zone strips are attached only when there is a single series with points and
                // zones. They go on that series' own axis, highest upper bound first.
                if (axisCount == 1 && zones != null && series.PlotPoints.Count > 0)
                {
                    // Order zones in descending order. 
                    IOrderedEnumerable<TrackerZone> sorted = zones.OrderByDescending(p => p.UpperBound);

                    // Add zones
                    foreach (TrackerZone myZone in sorted)
                    {
                        var stripLine = new NumericalStripLine();
                        stripLine.Start = myZone.LowerBound;
                        stripLine.Width = myZone.UpperBound - myZone.LowerBound;
                        stripLine.FillColor = new Color(myZone.R, myZone.G, myZone.B, myZone.A);
                        zoneCollection.Add(stripLine);
                    }

                }

                // Counts series drawn so far, so the checks below can tell the first, the second
                // and the third or later apart.
                seriesCount += 1;
                if (seriesCount == 1)
                {
                    _chart.SecondaryAxis.Title = new ChartAxisTitle() { Text = series.DisplayName };

                }
                else if (seriesCount >= 3)
                {
                    _chart.SecondaryAxis.IsVisible = false;
                }

                var axis = new NumericalAxis
                {
                    IsVisible = (seriesCount == 2 && axisCount < 3),
                    OpposedPosition = (seriesCount == 2),
                    ShowMajorGridLines = (axisCount == 1),
                    Title = new ChartAxisTitle() { Text = series.DisplayName },
                    StripLines = zoneCollection
                };

                seriesLine.YAxis = axis;

                ConfigureNumericAxis(ref axis, series);

                _chart.Series.Add(seriesLine);

            }

            ChartTrackballBehavior chartTrackball = new ChartTrackballBehavior
            {
                LabelDisplayMode = TrackballLabelDisplayMode.NearestPoint,
                LabelStyle = new ChartTrackballLabelStyle { Font = GetTrackballFont() }
            };

            _chart.ChartBehaviors.Add(chartTrackball);
        }

        /// <summary>
        /// Returns the dates currently on screen. If no offset was ever recorded, it stores a
        /// default one that shows the last DaysInPeriod days. Example: 112 days and Week give
        /// offset 105/112 = 0.9375 and a factor of 7/112, so start is day 105 and end is day 112.
        /// The end is capped at today.
        /// </summary>
        void GetVisibleDateRange(ref DateTime start, ref DateTime end)
        {
            if (_chartTotalDays > 0)
            {
                if (Double.IsNaN(_zoomLastOffset))
                {
                    // This indicates no offset postion has ever been recorded.
                    // Start the graph at a default position, 
                    int numVisibleDays = DaysInPeriod(_selectedPeriod);
                    _zoomLastOffset = ZoomOffsetForDate(_chartMaxX.AddDays(-(numVisibleDays)).Date);
                }

                // offset is 0:start to 1:end of the graph
                double additionalDays = Math.Floor(_chartTotalDays * _zoomLastOffset);
                start = _chartMinX.AddDays(additionalDays).Date;

                int daysRange = (int)Math.Floor((_zoomOriginalFactor * _chartTotalDays));
                end = start.AddDays(daysRange);

                if (end.CompareTo(DateTime.Now.Date) > 0)
                {
                    end = DateTime.Now.Date;
                }
            }
            else
            {
                start = DateTime.Now.Date;
                end = DateTime.Now.Date;
            }
        }

        /// <summary>
        /// Sentinels chosen so that any real value replaces them in a min/max comparison. A
        /// negative _chartTotalDays makes the date and offset helpers treat the range as absent
        /// until points are prepared.
        /// </summary>
        void ResetChartConstraints()
        {
            _chartMinY = Double.MaxValue;
            _chartMaxY = Double.MinValue;
            _chartMinX = DateTime.MaxValue;
            _chartMaxX = DateTime.MinValue;
            _chartTotalDays = Int32.MinValue;
        }

        /// <summary>
        /// Does something only when ScaleZoom is on: it gives each series that has records the
        /// current visible date range. ConfigureNumericAxis then reads VisibleMin and VisibleMax
        /// from the series. It can also set a default _zoomLastOffset through GetVisibleDateRange.
        /// </summary>
        void ComputeVisibleDataLimits()
        {
            DateTime start = default(DateTime);
            DateTime end = default(DateTime);

            if (ScaleZoom)
            {
                GetVisibleDateRange(ref start, ref end);

                List<Activ8PlotSeries> data = _vm.GetSelectedSeriesData;
                foreach (Activ8PlotSeries series in data)
                {
                    if (series.PlotRecords.Count > 0)
                    {
                        series.SetVisibleDateRange(start, end);
                    }
                }
            }
        }

        /// <summary>
        /// Whole days from _chartMinX divided by the total days, so 50 days into a 100-day range
        /// gives 0.5. The result is not clamped: a date before _chartMinX gives a negative value.
        /// With no usable range it returns 1, the right-hand end.
        /// </summary>
        double ZoomOffsetForDate(DateTime d)
        {
            // Constrain to 0..1 for zooming
            double result = 1;

            if (_chartTotalDays > 0)
            {
                result = Math.Floor((d - _chartMinX).TotalDays) / _chartTotalDays;
            }
            return result;
        }
            
        /// <summary>
        /// Number of days shown by default for a period: 7, 30, 90 or 365. NotSelected and any
        /// other value give 7.
        /// </summary>
        int DaysInPeriod(HealthTimePeriod p)
        {
            int numDays = 7;
            switch (p)
            {
                case HealthTimePeriod.Week:
                    numDays = 7;
                    break;
                case HealthTimePeriod.Month:
                    numDays = 30;
                    break;
                case HealthTimePeriod.Qtr:
                    numDays = 90;
                    break;
                case HealthTimePeriod.Year:
                    numDays = 365;
                    break;
            }

            return numDays;
        }

        /// <summary>
        /// Visible fraction = points × days per point ÷ total days: Week 7 days, Month 30, Qtr 91,
        /// Year 360. Example: a 365-day chart in Month view gives 30/365 ≈ 0.082. With no usable
        /// range the divisor is 1, so the factor is above 1.
        /// </summary>
        float ZoomFactorForPeriod(HealthTimePeriod p)
        {
            int numPoints = 7;
            int multiplier = 1;
            switch (p)
            {
                case HealthTimePeriod.Week:
                    numPoints = 7;
                    multiplier = 1;
                    break;
                case HealthTimePeriod.Month:
                    numPoints = 15;
                    multiplier = 2;
                    break;
                case HealthTimePeriod.Qtr:
                    numPoints = 13;
                    multiplier = 7;
                    break;
                case HealthTimePeriod.Year:
                    numPoints = 12;
                    multiplier = 30;
                    break;
            }

            double chartTotalDays = (_chartTotalDays > 0) ? _chartTotalDays : 1;
            float result = (float)numPoints * (float)multiplier / (float)chartTotalDays;
            return result;
        }

        /// <summary>
        /// Gives an empty title for NotSelected or any other period.
        /// </summary>
        string GetTitleForSelectedPeriod()
        {
            string result = string.Empty;

            switch (_selectedPeriod)
            {
                case HealthTimePeriod.Week:
                    result = "By Week";
                    break;
                case HealthTimePeriod.Month:
                    result = "By Month";
                    break;
                case HealthTimePeriod.Qtr:
                    result = "By 90 days";
                    break;
                case HealthTimePeriod.Year:
                    result = "By Year";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Ranges the chart's main Y axis from the first series. With no series the axis is left
        /// unchanged, because ConfigureNumericAxis ignores null.
        /// </summary>
        void ConfigurePrimaryYAxis()
        {
            NumericalAxis axis = (NumericalAxis)_chart.SecondaryAxis;

            List<Activ8PlotSeries> data = _vm.GetSelectedSeriesData;
            Activ8PlotSeries first = data.FirstOrDefault() as Activ8PlotSeries;

            ConfigureNumericAxis(ref axis, first);
        }

        /// <summary>
        /// Maximum: YAxisMax if set, otherwise the data maximum; the minimum works the same way.
        /// With ScaleZoom on, the visible min and max win, falling back to the full data range
        /// rather than to the overrides. Both ends then get 2% padding and are rounded to a clean
        /// interval.
        /// </summary>
        void ConfigureNumericAxis(ref NumericalAxis axis, Activ8PlotSeries series)
        {
            if (series != null)
            {
                double minAxisVal = 0;
                double maxAxisVal = 0;

                if (!double.IsNaN(series.YAxisMax))
                {
                    maxAxisVal = series.YAxisMax;
                }
                else
                {
                    maxAxisVal = series.MaxYValue;
                }

                if (!double.IsNaN(series.YAxisMin))
                {
                    minAxisVal = series.YAxisMin;
                }
                else
                {
                    minAxisVal = series.MinYValue;
                }

                if (ScaleZoom)
                {
                    if (!Double.IsNaN(series.VisibleMin))
                    {
                        minAxisVal = series.VisibleMin;
                    }
                    else
                    {
                        minAxisVal = series.MinYValue;
                    }

                    if (!Double.IsNaN(series.VisibleMax))
                    {
                        maxAxisVal = series.VisibleMax;
                    }
                    else
                    {
                        maxAxisVal = series.MaxYValue;
                    }

                }

                double interval = 0;
                ComputeAxisValues(minAxisVal, maxAxisVal, 0.02, ref minAxisVal, ref maxAxisVal, ref interval);
                axis.Minimum = minAxisVal;
                axis.Maximum = maxAxisVal;
            }
        }

        /// <summary>
        /// Pads, then picks an interval whose leading digit is 1–9 times a power of ten, and widens
        /// min and max onto whole intervals. Example: 50–100 pads to 49–102 (delta 53), and 53/11 ≈
        /// 4.82 gives interval 4. The axis becomes 48 to 49 + 14×4 = 105. A zero delta is treated
        /// as 1.
        /// </summary>
        void ComputeAxisValues(double minDataValue, double maxDataValue, double percentPadding, ref double minAxisValue, ref double maxAxisValue, ref double interval)
        {
            // For nice values, pad the lower and upper values
            if (percentPadding > 0)
            {
                // The padding scales the values, so a minimum of 0 stays 0, and negative values
                // move towards zero instead of outwards.
                minDataValue *= (1 - percentPadding);
                maxDataValue *= (1 + percentPadding);
            }

            // Compute the interval based on the delta between max and mix.
            double delta = (maxDataValue - minDataValue);
            delta = (delta == 0) ? 1 : delta;

            double numIntervalsOnAxis = 11;
            double rawInterval = delta / numIntervalsOnAxis;
            double order = Math.Ceiling(Math.Log10(rawInterval) - 1);
            double orderMultiplier = Math.Pow(10, order);
            interval = Math.Floor(rawInterval / orderMultiplier) * orderMultiplier;

            // Compute the min & max axis values so that the data fit vertically on axis -> vertical padding
            maxAxisValue = minDataValue + (Math.Floor(delta / interval) + 1) * interval;
            minAxisValue = Math.Floor(minDataValue / interval) * interval;
        }

        /// <summary>
        /// Finds the earliest start and latest end over all series, using today when a series has
        /// no date. It gives every series that common range, prepares its points for ByDay or the
        /// selected period, and records the Y extents and total days in the shared fields.
        /// </summary>
        private void PreparePlotPointsAndGetChartConstraints()
        {
            List<Activ8PlotSeries> data = _vm.GetSelectedSeriesData;
            DateTime minStart = DateTime.MaxValue;
            DateTime maxEnd = DateTime.MinValue;

            // Find the max & min extents
            foreach (Activ8PlotSeries series in data)
            {
                DateTime seriesStart = series.StartDate ?? DateTime.Now.Date;
                DateTime seriesEnd = series.EndDate ?? DateTime.Now.Date;

                if (seriesStart.CompareTo(minStart) < 0)
                {
                    minStart = seriesStart;
                }

                if (seriesEnd.CompareTo(maxEnd) > 0)
                {
                    maxEnd = seriesEnd;
                }

            }

            // Make sure we at least have some extents
            if (minStart.CompareTo(DateTime.MaxValue) < 0)
            {
                _chartMinX = minStart;
            }
            else
            {
                _chartMinX = DateTime.Now.Date;
            }

            if (maxEnd.CompareTo(DateTime.MinValue) > 0)
            {
                _chartMaxX = maxEnd;
            }
            else
            {
                _chartMaxX = DateTime.Now.Date;
            }

            // Prepare points for chart
            double allMinY = double.MaxValue;
            double allMaxY = double.MinValue;

            foreach (Activ8PlotSeries series in data)
            {
                if (series.MinYValue < allMinY)
                {
                    allMinY = series.MinYValue;
                }

                if (series.MaxYValue > allMaxY)
                {
                    allMaxY = series.MaxYValue;
                }

                // The Y extent also takes in the target so that it stays within range. A NaN
                // target fails the comparison and is ignored.
                if (series.Target > allMaxY)
                {
                    allMaxY = series.Target;
                }

                series.StartDate = _chartMinX;
                series.EndDate = _chartMaxX;

                if (_vm.SelectedDataType == HealthDataType.ByDay)
                {
                    series.PrepareDayPoints();
                }
                else
                {
                    series.PreparePointsForPeriodType(_selectedPeriod);
                }
            }

            // Meta data
            _chartMinY = allMinY;
            _chartMaxY = allMaxY;
            TimeSpan total = (maxEnd - minStart);
            // Uses the raw locals. With no series the difference is hugely negative, which leaves
            // _chartTotalDays at zero or below and makes the offset helpers fall back to today.
            _chartTotalDays = Math.Floor(total.TotalDays);
        }

        /// <summary>
        /// A known tracker gives its name plus "(unit)", where the unit may be swapped for the
        /// imperial one and ratio and steps units are left out. Meal keys get fixed names such as
        /// "meal3" → "Dinner". Other keys get their first letter capitalised, so "custom" becomes
        /// "Custom". A graph configuration LabelOverride replaces all of these.
        /// </summary>
        string GetSeriesLabel(string trackerKey)
        {
            string result;

            string unit = string.Empty;
            string displayUnit = string.Empty;

            CustomTracker myTracker = _vm.AllTrackers.Find(t => { return t.Key == trackerKey; });
            if (myTracker != null)
            {
                string trackerUnit = myTracker.Units;
                if (!string.IsNullOrEmpty(trackerUnit) && !trackerUnit.Equals("ratio") && !trackerUnit.Equals("steps"))
                {
                    double y = 0;
                    double margin = 0;
                    unit = trackerUnit;
                    // The conversion is called only for the unit text; y and margin are
                    // placeholders and their converted values are discarded.
                    Units.ConvertToImperial(ref y, ref unit, ref margin, ref displayUnit, !_vm.UserAccount.ismetric, _vm.UserAccount.height_units, _vm.UserAccount.weight_units);
                    unit = "(" + unit + ")";
                }

                result = myTracker.Name + unit;
            }
            else
            {
                var lookup = new Dictionary<string, int>
                {
                    {"meals", 0},
                    {"meal1", 1},
                    {"meal2", 2},
                    {"meal3", 3},
                    {"meal4", 4},
                    {"meal5", 5},
                    {"meal6", 6},

                    {"goodmeals", 7},
                    {"goodmeal1", 8},
                    {"goodmeal2", 9},
                    {"goodmeal3", 10},
                    {"goodmeal4", 11},
                    {"goodmeal5", 12},
                    {"goodmeal6", 13},

                    {"badmeals", 14},
                    {"badmeal1", 15},
                    {"badmeal2", 16},
                    {"badmeal3", 17},
                    {"badmeal4", 18},
                    {"badmeal5", 19},
                    {"badmeal6", 20}
                };

                int enumerationVal;

                if (trackerKey != null && lookup.TryGetValue(trackerKey, out enumerationVal))
                {
                    switch (enumerationVal)
                    {
                        case 0:
                            result = "Food";
                            break;
                        case 1:
                            result = "Breakfast";
                            break;
                        case 2:
                            result = "Lunch";
                            break;
                        case 3:
                            result = "Dinner";
                            break;
                        case 4:
                            result = "Snack";
                            break;
                        case 5:
                            result = "Alcoholic Drinks";
                            break;
                        case 6:
                            result = "Soft Drinks";
                            break;
                        case 7:
                            result = "Food - Good Choice";
                            break;
                        case 8:
                            result = "Breakfast - Good Choice";
                            break;
                        case 9:
                            result = "Lunch - Good Choice";
                            break;
                        case 10:
                            result = "Dinner - Good Choice";
                            break;
                        case 11:
                            result = "Snack - Good Choice";
                            break;
                        case 12:
                            result = "Alcoholic Drinks - Good Choice";
                            break;
                        case 13:
                            result = "Soft Drinks - Good Choice";
                            break;
                        case 14:
                            result = "Food - Bad Choice";
                            break;
                        case 15:
                            result = "Breakfast - Bad Choice";
                            break;
                        case 16:
                            result = "Lunch - Bad Choice";
                            break;
                        case 17:
                            result = "Dinner - Bad Choice";
                            break;
                        case 18:
                            result = "Snack - Bad Choice";
                            break;
                        case 19:
                            result = "Alcoholic Drinks - Bad Choice";
                            break;
                        case 20:
                            result = "Soft Drinks - Bad Choice";
                            break;
                        default:
                            string temp = trackerKey;
                            result = char.ToUpper(temp[0]) + temp.Substring(1);
                            break;
                    }
                }
                else
                {
                    string temp = trackerKey;
                    // A null or empty key throws here, because of temp[0].
                    result = Char.ToUpper(temp[0]) + temp.Substring(1);
                }
            }

            GraphConfiguration gc = GraphConfigLookupTable.Instance.GetGraphConfig(trackerKey);
            if (gc != null)
            {
                if (gc.LabelOverride != null)
                {
                    result = gc.LabelOverride;
                }
            }


            return result;
        }

        /// <summary>
        /// On Android the axis font size follows UI.gridSize: above 72 extra large, above 48 large,
        /// otherwise medium. Every other platform uses the ultra micro font.
        /// </summary>
        Font GetAxisFont()
        {
            if (Device.OS == TargetPlatform.Android)
            {
                if (UI.gridSize > 72)
                { 
                    return UI.FontExtraLargePlain;
                }
                if (UI.gridSize > 48)
                {
                    return UI.FontLargePlain;
                }

                return UI.FontMediumPlain;
            }

            return UI.FontUltraMicroPlain;
        }

        /// <summary>
        /// Android gets the extra large bold font and other platforms medium bold, for all three
        /// trackball behaviours.
        /// </summary>
        Font GetTrackballFont()
        {
            if (Device.OS == TargetPlatform.Android)
            {
                return UI.FontExtraLargeBold;
            }
            return UI.FontMediumBold;
        }
        #endregion
        #endregion
    }
}

/*
 * Shows one graph per selected tracker, stacked under a small overview strip, with latching
 * buttons that pick either a plain time range or an averaging mode. The constructor builds the
 * Graph.Factory on a background task, then on the main thread filters trackers by metadata,
 * restores the saved selection (under save_key_) and the shared main settings (under
 * "graphs-main"), and wires the buttons. Assigning Settings rebuilds the GraphChunk rows, reusing
 * existing chunks by tracker. Assigning MainSettings pushes each changed display option into every
 * chunk and persists it. Panning one graph moves the overview's TargetDate and pauses the other
 * graphs; when the pan ends they resume and are panned to the same x.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SelviTro;

namespace Miberio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GraphPage : StackLayout
    {
        /// <summary>
        /// Overview strip drawn over a null data source. Its TargetDate is the shared date that new
        /// chunks and mode changes pan to, and its Width comes from DayVisibility.
        /// </summary>
        private Graph.OverviewPlot overview_plot_;
		/// <summary>
		/// Holds only the selection (Selected) that the Settings setter maintains. It and
		/// main_settings_ stay null until the main-thread block in the constructor creates them,
		/// and both setters read them, so they must exist before any assignment.
		/// </summary>
		private GraphSettings settings_;
		private GraphSettings main_settings_;

        /// <summary>
        /// Graph heights in centimetres, converted to pixels into LargeHeight and SmallHeight.
        /// Their ratio, 5 / 2.5 = 2, is also the font scale used for big graphs.
        /// </summary>
        public static double SMALL_HEIGHT_CM = 2.5;
        public static double LARGE_HEIGHT_CM = 5;

        /// <summary>
        /// Assigned on the background task in the constructor, so it is null until that work
        /// finishes. Chunks reach it through the page to create data sources and draw delegates.
        /// </summary>
        public Graph.Factory factory;

        /// <summary>
        /// Local-parameter key under which the selection is stored. Null or empty means the
        /// selection is never saved, and the value "graphs-main" also makes MainSettings carry the
        /// selection.
        /// </summary>
        private string save_key_;

        /// <summary>
        /// Trackers that passed the metadata filter in the constructor, whether or not they start
        /// selected.
        /// </summary>
        public List<string> PossibleTrackers { get; private set; }

        /// <summary>
        /// Pixel heights that UpdateSize applies to each chunk, depending on MainSettings.IsBig.
        /// </summary>
        public double LargeHeight { get; private set; }
        public double SmallHeight { get; private set; }


        /// <summary>
        /// Ever-increasing counter that overviewTouch uses to choose, in rotation, which single
        /// graph to pan.
        /// </summary>
        int overview_seq_ = 0;
        /// <summary>
        /// Forwarded to GraphSettingsPage when the edit action opens it.
        /// </summary>
        private bool includeBatchTrackers;

		/// <summary>
		/// Trackers that fail the metadata filter are dropped. If load_all_by_default is false,
		/// only trackers whose metadata says IsGraphedByDefault start selected.
		/// </summary>
		public GraphPage(IList<string> xtrackers, string save_key, bool _includeBatchTrackers = false, bool load_all_by_default = true)
		{
			Resources = Theme.GetResourceDictionary();
			InitializeComponent();

            // The factory is built off the UI thread after a short SyncSleep. Everything that
            // touches views is then queued back onto the main thread, so the page appears empty
            // until that block runs.
            Task.Run(() =>
            {
                CommonApp.CurrentCommonApp.getThreadService().SyncSleep(0.01);
                factory = new Graph.Factory(); // takes a while

                // All remaining setup runs here, after factory exists, because the data sources,
                // the null overview source and the settings lookups all go through it.
                Device.BeginInvokeOnMainThread(() =>
                {
                    save_key_ = save_key;
                    includeBatchTrackers = _includeBatchTrackers;
                    PossibleTrackers = new List<string>();

                    List<string> selected_trackers = new List<string>();
                    // A tracker is kept only if its metadata exists, is graphable, is not hidden
                    // and is not marked never-graphed-by-default. For example, with
                    // load_all_by_default false, a graphable tracker without IsGraphedByDefault is
                    // added to PossibleTrackers but not to selected_trackers.
                    foreach (var xtracker in xtrackers)
                    {
                        MetaData meta_data = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(xtracker);
                        if (meta_data != null && meta_data.IsGraphable && !meta_data.IsNeverGraphedByDefault && !meta_data.IsHidden)
                        {
                            PossibleTrackers.Add(xtracker);

                            if (load_all_by_default || meta_data.IsGraphedByDefault) selected_trackers.Add(xtracker);
                        }
                    }

                    // Fresh settings objects serve as the baseline that the Settings and
                    // MainSettings setters compare against. A restored selection that differs from
                    // it is what makes the first Settings assignment build the chunks.
                    settings_ = new GraphSettings();
                    main_settings_ = new GraphSettings();

                    LargeHeight = CommonApp.CurrentCommonApp.cmToPx(GraphPage.LARGE_HEIGHT_CM);
                    SmallHeight = CommonApp.CurrentCommonApp.cmToPx(GraphPage.SMALL_HEIGHT_CM);

                    // The overview gets the factory's null source and an OverviewPlot drawing over
                    // it. Tap pans every graph to the overview date; touch pans only one of them.
                    _overview.Maker.WidestYLabel = "";
                    _overview.Maker.FontSize = 8;
                    _overview.Maker.DataSource = factory.CreateNullSource();
                    overview_plot_ = new Graph.OverviewPlot(_overview.Maker.DataSource);
                    _overview.Maker.DrawDelegate = overview_plot_;
                    _overview.Maker.OnTapEvent += (object sender, EventArgs args) => this.overviewPan();
                    _overview.Maker.OnTouchEvent += (object sender, EventArgs args) => this.overviewTouch();

                    // main_settings_ is still the fresh default here, so this width reflects the
                    // default mode. The MainSettings assignment below resets it if the restored
                    // mode differs.
                    overview_plot_.Width = this.DayVisibility;

                    // restore settings
                    var new_settings = new GraphSettings(selected_trackers);
                    // Defaults built from the filtered selection, each replaced wholesale by a
                    // stored copy when one exists. A stored selection is used as is, and the
                    // Settings setter then drops any tracker that has no metadata type and is not
                    // a batch tracker.
                    var new_main_settings = new GraphSettings(selected_trackers);

                    if (!String.IsNullOrEmpty(save_key_))
                    {
                        var new_local_settings = factory.DataModel.GetObjectLocalParameter<GraphSettings>(save_key_);
                        if (new_local_settings != null) new_settings = new_local_settings;
                    }

                    // main settings are persisted no matter what
                    var new_main_local_settings = factory.DataModel.GetObjectLocalParameter<GraphSettings>("graphs-main");
                    if (new_main_local_settings != null) new_main_settings = new_main_local_settings;

                    // Settings must come first. It creates the chunks, and each chunk's
                    // constructor reads the still-default MainSettings. The MainSettings
                    // assignment then applies only the fields that differ to the chunks that now
                    // exist.
                    Settings = new_settings;
                    MainSettings = new_main_settings;

                    // gesture recogniser for the background
                    TapGestureRecognizer recognizer = new TapGestureRecognizer();
                    // A null sender matches no graph's maker, so a tap on the background resets
                    // the tap position of every graph.
                    recognizer.Tapped += (object sender, EventArgs e) => this.graphTap(null);
                    GestureRecognizers.Add(recognizer);

                    // button events
                    _range_1.ToggledOn += (object sender, EventArgs e) => this.ButtonToggled(_range_1);
                    _range_7.ToggledOn += (object sender, EventArgs e) => this.ButtonToggled(_range_7);
                    _range_30.ToggledOn += (object sender, EventArgs e) => this.ButtonToggled(_range_30);
                    _range_90.ToggledOn += (object sender, EventArgs e) => this.ButtonToggled(_range_90);
                    _range_365.ToggledOn += (object sender, EventArgs e) => this.ButtonToggled(_range_365);
                    _range_all.ToggledOn += (object sender, EventArgs e) => this.ButtonToggled(_range_all);

                    _avg_all.ToggledOn += (object sender, EventArgs e) => this.ButtonToggled(_avg_all);
                    _avg_360.ToggledOn += (object sender, EventArgs e) => this.ButtonToggled(_avg_360);
                    _avg_180.ToggledOn += (object sender, EventArgs e) => this.ButtonToggled(_avg_180);
                    _avg_weekly.ToggledOn += (object sender, EventArgs e) => this.ButtonToggled(_avg_weekly);
                    _avg_monthly.ToggledOn += (object sender, EventArgs e) => this.ButtonToggled(_avg_monthly);
                    _avg_daily.ToggledOn += (object sender, EventArgs e) => this.ButtonToggled(_avg_daily);

                    // Both Load buttons do the same thing: open the upload settings page.
                    _range_load.OnClickEvent += this.AllLoadedClicked;
                    _avg_load.OnClickEvent += this.AllLoadedClicked;

                    // enable latch and set the right ones to on
                    _range_1.IsLatch = true;
                    // The period and averaging buttons listed here are set to latch before their
                    // states are restored from the mode.
                    _range_7.IsLatch = true;
                    _range_30.IsLatch = true;
                    _range_90.IsLatch = true;
                    _range_365.IsLatch = true;

                    _avg_all.IsLatch = true;
                    _avg_360.IsLatch = true;
                    _avg_180.IsLatch = true;
                    _avg_weekly.IsLatch = true;
                    _avg_monthly.IsLatch = true;
                    _avg_daily.IsLatch = true;

                    // lastly set the buttons from the settings
                    SetButtonsFromMode(new_main_settings.Mode);
                });
            });
		}

        ~GraphPage()
        {
        }

        /// <summary>
        /// Exposes OnAppearing as a delegate so the hosting code can call it when the page is
        /// shown.
        /// </summary>
        public Action AppearAction { get { return OnAppearing; } }

        /// <summary>
        /// The "load-uptodate" flag decides which buttons show: the All buttons when true, the Load
        /// buttons when false. The first time the page appears while not up to date, a one-time
        /// warning is also shown.
        /// </summary>
        void OnAppearing ()
        {
            // hide/show the all button
            if (CommonApp.CurrentCommonApp.getDataModel().GetBoolLocalParameter("load-uptodate", false))
            {
                _avg_load.IsVisible = false;
                _range_load.IsVisible = false;

                _avg_all.IsVisible = true;
                _range_all.IsVisible = true;
            }
            else
            {
                _avg_load.IsVisible = true;
                _range_load.IsVisible = true;

                _avg_all.IsVisible = false;
                _range_all.IsVisible = false;
            
                // warn 
                if (!CommonApp.CurrentCommonApp.getDataModel().GetBoolLocalParameter("load-warned", false))
                {
                    // The alert is queued rather than shown inline, so OnAppearing returns first.
                    // "load-warned" is set straight after queuing, so the warning appears at most
                    // once while that stored flag stays true.
                    Task.Run(() => Device.BeginInvokeOnMainThread(() => CommonApp.CurrentCommonApp.DisplayAlert1(
                        Vernacular.Catalog.GetString("Historical Data"),
                        Vernacular.Catalog.GetString("All your data may not yet have been loaded from the Cloud server.\n\nTo ensure it is loaded, click on 'Load' below, or on the Cloud icon in the main menu.\n\nThis will take you to the Upload Settings page."),
                        Vernacular.Catalog.GetString("OK")
                    )));
                    CommonApp.CurrentCommonApp.getDataModel().SetBoolLocalParameter("load-warned", true);
                }
            }
        }

        /// <summary>
        /// Both Load buttons are turned back off before the upload settings page is pushed,
        /// whichever one was clicked.
        /// </summary>
        private void AllLoadedClicked(Object sender, EventArgs args)
        {
            _avg_load.IsOn = false;
            _range_load.IsOn = false;

            CommonApp.CurrentCommonApp.Push(new UploadSettings(), Direction.RightToLeft);
        }

        /// <summary>
        /// Exclusive setter: each of the twelve buttons ends up on exactly when it is in the list,
        /// and every other one is turned off. For example, SetButtons(_avg_360, _avg_weekly) leaves
        /// just those two lit.
        /// </summary>
        private void SetButtons(params PinkBlueClickableLabel[] buttons)
        {
            _range_1.IsOnNoSignal = buttons.Contains(_range_1);
            _range_7.IsOnNoSignal = buttons.Contains(_range_7);
            _range_30.IsOnNoSignal = buttons.Contains(_range_30);
            _range_90.IsOnNoSignal = buttons.Contains(_range_90);
            _range_365.IsOnNoSignal = buttons.Contains(_range_365);
            _range_all.IsOnNoSignal = buttons.Contains(_range_all);

            _avg_all.IsOnNoSignal = buttons.Contains(_avg_all);
            _avg_360.IsOnNoSignal = buttons.Contains(_avg_360);
            _avg_180.IsOnNoSignal = buttons.Contains(_avg_180);
            _avg_weekly.IsOnNoSignal = buttons.Contains(_avg_weekly);
            _avg_monthly.IsOnNoSignal = buttons.Contains(_avg_monthly);
            _avg_daily.IsOnNoSignal = buttons.Contains(_avg_daily);
        }

        /// <summary>
        /// Unlike SetButtons, this only turns the listed buttons off and leaves the others
        /// untouched.
        /// </summary>
        private void SetButtonsOff(params PinkBlueClickableLabel[] buttons)
        {
            if (buttons.Contains(_range_1)) _range_1.IsOnNoSignal = false;
            if (buttons.Contains(_range_7)) _range_7.IsOnNoSignal = false;
            if (buttons.Contains(_range_30)) _range_30.IsOnNoSignal = false;
            if (buttons.Contains(_range_90)) _range_90.IsOnNoSignal = false;
            if (buttons.Contains(_range_365)) _range_365.IsOnNoSignal = false;
            if (buttons.Contains(_range_all)) _range_all.IsOnNoSignal = false;

            if (buttons.Contains(_avg_all)) _avg_all.IsOnNoSignal = false;
            if (buttons.Contains(_avg_360)) _avg_360.IsOnNoSignal = false;
            if (buttons.Contains(_avg_180)) _avg_180.IsOnNoSignal = false;
            if (buttons.Contains(_avg_weekly)) _avg_weekly.IsOnNoSignal = false;
            if (buttons.Contains(_avg_monthly)) _avg_monthly.IsOnNoSignal = false;
            if (buttons.Contains(_avg_daily)) _avg_daily.IsOnNoSignal = false;
        }

        /// <summary>
        /// Checked in priority order: any lit range button wins first. An averaging mode needs both
        /// a period (weekly, monthly or daily) and a span (all, 360 or 180). _avg_180 maps to the
        /// D90_* modes. Example: weekly plus 360 gives D360_BY_WEEK, while a period with no span
        /// falls through to DAY30.
        /// </summary>
        private GraphSettings.GraphMode GetModeFromButtons()
        {
            if (_range_1.IsOn) return GraphSettings.GraphMode.DAY;
            if (_range_7.IsOn) return GraphSettings.GraphMode.DAY7;
            if (_range_30.IsOn) return GraphSettings.GraphMode.DAY30;
            if (_range_90.IsOn) return GraphSettings.GraphMode.DAY90;
            if (_range_365.IsOn) return GraphSettings.GraphMode.DAY365;
            if (_range_all.IsOn) return GraphSettings.GraphMode.ALL_DATA;

            if (_avg_weekly.IsOn)
            {
                if (_avg_all.IsOn) return GraphSettings.GraphMode.ALL_BY_WEEK;
                if (_avg_360.IsOn) return GraphSettings.GraphMode.D360_BY_WEEK;
                if (_avg_180.IsOn) return GraphSettings.GraphMode.D90_BY_WEEK;
            }

            if (_avg_monthly.IsOn)
            {
                if (_avg_all.IsOn) return GraphSettings.GraphMode.ALL_BY_MONTH;
                if (_avg_360.IsOn) return GraphSettings.GraphMode.D360_BY_MONTH;
                if (_avg_180.IsOn) return GraphSettings.GraphMode.D90_BY_MONTH;
            }

            if (_avg_daily.IsOn)
            {
                if (_avg_all.IsOn) return GraphSettings.GraphMode.ALL_BY_DAY;
                if (_avg_360.IsOn) return GraphSettings.GraphMode.D360_BY_DAY;
                if (_avg_180.IsOn) return GraphSettings.GraphMode.D90_BY_DAY;
            }

            // default
            return GraphSettings.GraphMode.DAY30;
        }

        /// <summary>
        /// Shows either the range row or the averaging row, then lights the buttons for the mode.
        /// Each mode matches one SetButtons call, and a mode listed nowhere leaves the button
        /// states unchanged.
        /// </summary>
        private void SetButtonsFromMode(GraphSettings.GraphMode mode)
        {
            if (GraphSettings.IsRangeMode(mode))
            {
                _range_buttons.IsVisible = true;
                _avg_buttons.IsVisible = false;
            }
            else
            {
                _range_buttons.IsVisible = false;
                _avg_buttons.IsVisible = true;
            }

            if (mode == GraphSettings.GraphMode.DAY) SetButtons(_range_1);
            if (mode == GraphSettings.GraphMode.DAY7) SetButtons(_range_7);
            if (mode == GraphSettings.GraphMode.DAY30) SetButtons(_range_30);
            if (mode == GraphSettings.GraphMode.DAY90) SetButtons(_range_90);
            if (mode == GraphSettings.GraphMode.DAY365) SetButtons(_range_365);
            if (mode == GraphSettings.GraphMode.ALL_DATA) SetButtons(_range_all);
            if (mode == GraphSettings.GraphMode.ALL_BY_WEEK) SetButtons(_avg_all, _avg_weekly);
            if (mode == GraphSettings.GraphMode.ALL_BY_MONTH) SetButtons(_avg_all, _avg_monthly);
            if (mode == GraphSettings.GraphMode.ALL_BY_DAY) SetButtons(_avg_all, _avg_daily);
            if (mode == GraphSettings.GraphMode.D360_BY_WEEK) SetButtons(_avg_360, _avg_weekly);
            if (mode == GraphSettings.GraphMode.D360_BY_MONTH) SetButtons(_avg_360, _avg_monthly);
            if (mode == GraphSettings.GraphMode.D360_BY_DAY) SetButtons(_avg_360, _avg_daily);
            if (mode == GraphSettings.GraphMode.D90_BY_WEEK) SetButtons(_avg_180, _avg_weekly);
            if (mode == GraphSettings.GraphMode.D90_BY_MONTH) SetButtons(_avg_180, _avg_monthly);
            if (mode == GraphSettings.GraphMode.D90_BY_DAY) SetButtons(_avg_180, _avg_daily);
        }

        /// <summary>
        /// Leaves exactly one button in the group on. If none is on, the first is switched on;
        /// otherwise the first lit one is kept and every later one is cleared. Example: with
        /// _avg_360 and _avg_180 both on, _avg_360 stays. Buttons before the kept one are already
        /// off, since the scan stops at the first lit one. Callers always pass three buttons, so
        /// buttons[0] exists.
        /// </summary>
        private void SetOneOf(params PinkBlueClickableLabel[] buttons)
        {
            // does one already exist
            var offset = -1;
            for (var i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].IsOn)
                {
                    offset = i;
                    break;
                }
            }

            if (offset < 0)
            {
                // nope default to first
                buttons[0].IsOnNoSignal = true;
            }
            else
            {
                // erm zero all the others
                for (var i = offset + 1; i < buttons.Length; i++)
                {
                    buttons[i].IsOnNoSignal = false;
                }
            }
        }

        /// <summary>
        /// A range button makes itself the only lit button. An averaging button clears the ranges
        /// and the other buttons of its own group, then makes sure the opposite group has one
        /// button lit. Example: pressing _avg_monthly with nothing else on clears the ranges,
        /// lights _avg_all as the first of its group, and the mode becomes ALL_BY_MONTH.
        /// </summary>
        private void ButtonToggled(PinkBlueClickableLabel button)
        {
            if (button == _range_1) SetButtons(button);
            if (button == _range_7) SetButtons(button);
            if (button == _range_30) SetButtons(button);
            if (button == _range_90) SetButtons(button);
            if (button == _range_365) SetButtons(button);
            if (button == _range_all) SetButtons(button);

            if (button == _avg_weekly)
            {
                SetButtonsOff(_range_1, _range_7, _range_90, _range_30, _range_365, _range_all, _avg_monthly, _avg_daily);
                SetOneOf(_avg_all, _avg_360, _avg_180);
            }

            if (button == _avg_monthly)
            {
                SetButtonsOff(_range_1, _range_7, _range_90, _range_30, _range_365, _range_all, _avg_weekly, _avg_daily);
                SetOneOf(_avg_all, _avg_360, _avg_180);
            }

            if (button == _avg_daily)
            {
                SetButtonsOff(_range_1, _range_7, _range_90, _range_30, _range_365, _range_all, _avg_weekly, _avg_monthly);
                SetOneOf(_avg_all, _avg_360, _avg_180);
            }

            if (button == _avg_all)
            {
                SetButtonsOff(_range_1, _range_7, _range_90, _range_30, _range_365, _range_all, _avg_180, _avg_360);
                SetOneOf(_avg_weekly, _avg_monthly, _avg_daily);
            }

            if (button == _avg_180)
            {
                SetButtonsOff(_range_1, _range_7, _range_90, _range_30, _range_365, _range_all, _avg_all, _avg_360);
                SetOneOf(_avg_weekly, _avg_monthly, _avg_daily);
            }

            if (button == _avg_360)
            {
                SetButtonsOff(_range_1, _range_7, _range_90, _range_30, _range_365, _range_all, _avg_all, _avg_180);
                SetOneOf(_avg_weekly, _avg_monthly, _avg_daily);
            }

            SetMode(GetModeFromButtons());
        }

        /// <summary>
        /// Works on a clone because the MainSettings setter compares value against main_settings_.
        /// Changing main_settings_ in place would leave nothing different, so the chunks would not
        /// update and nothing would be saved.
        /// </summary>
        private void SetMode(GraphSettings.GraphMode m)
        {
            Device.BeginInvokeOnMainThread(() =>
	        {
                var new_settings = main_settings_.Clone();
                new_settings.Mode = m;
                MainSettings = new_settings;
	        });
        }

        /// <summary>
        /// Each chunk drops its data source through CloseDown before the rows are removed from
        /// graphs_.
        /// </summary>
        public Action RemoveAction {
            get {
                return () => {
                    foreach (var v in graphs_.Children)
                    {
                        (v as GraphChunk).CloseDown();
                    }
                    graphs_.Children.Clear();
                };
            }
        }

        /// <summary>
        /// Trackers with AgeMeta open the activity editor chosen by comparing the age derived from
        /// the stored "user-dateofbirth" (DateTime.Now when missing) with AgeMeta.age. Below it
        /// gives age_under_activity; otherwise age_over_activity. Every other tracker opens its own
        /// editor.
        /// </summary>
        public void Edit(string tracker, DateTime? target_time)
        {
            View view = null;

            MetaData meta_data = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(tracker);
            if (meta_data.AgeMeta != null)
            {
				view = EditorFactory.CreateEditorForActivity(
				  CommonApp.CurrentCommonApp.getDataModel().GetDateParameter("user-dateofbirth", DateTime.Now).AsAge() < meta_data.AgeMeta.age 
				  ? meta_data.AgeMeta.age_under_activity : meta_data.AgeMeta.age_over_activity, target_time);
            }
            else view = EditorFactory.CreateEditorFor(tracker, target_time);
            CommonApp.CurrentCommonApp.Push(view, Direction.RightToLeft);
        }

        /// <summary>
        /// Opens the dose display for a medication category, positioned at target_time when one is
        /// given.
        /// </summary>
        public void EditDose(string category, DateTime? target_time)
        {
            CommonApp.CurrentCommonApp.Push(new DoseDisplay(category, target_time), Direction.RightToLeft);
        }

        /// <summary>
        /// Every child of graphs_ is added by the Settings setter as a GraphChunk, so the cast
        /// holds for each visited view.
        /// </summary>
        void VisitGraphs(Action<GraphChunk> visitor)
        {
            foreach (var v in graphs_.Children)
            {
                visitor(v as GraphChunk);
            }   
        }

        public GraphSettings Settings {
            get
            {
                return settings_;
            }
            set
            {
                // Only Selected is taken from value, and only when it differs in content or order.
                // The page keeps its own list and does not store the value object.
                var bDirty = false;

                if (!settings_.Selected.SequenceEqual(value.Selected))
                {
                    bDirty = true;

                    // dictionary of old chunks so we can reuse them
                    var oldgraphschunks = new Dictionary<string, GraphChunk>();
                    foreach (var v in graphs_.Children)
                    {
                        var gc = v as GraphChunk;
                        oldgraphschunks[gc.Tracker] = gc;
                    }
                    graphs_.Children.Clear();
                    // Rows are rebuilt in the order of value.Selected. A tracker that has no
                    // metadata type and is not a batch tracker is dropped from both the view and
                    // settings_.Selected. Example: [A, X, B] with X unknown becomes [A, B].
                    settings_.Selected = new List<string>();

                    // all the metadata used to filter on the trackers
                    var all_metadata = CommonApp.CurrentCommonApp.getDataModel().AllMetadataTypes();

                    // first add all the ones from selected order
                    // primitive quadratic here but doesn't matter for any sane numbers
                    for (var i = 0; i < value.Selected.Count; i++)
                    {
                        var tracker = value.Selected[i];
                        if (all_metadata.Contains(tracker) || Graph.Factory.IsBatchTracker(tracker))
                        {
                            // reuse an old one if it exists
                            GraphChunk gc;
                            if (oldgraphschunks.TryGetValue(tracker, out gc))
                            {
                                // all setup already on this chunk hopefully
                            }
                            else
                            {
                                // A new chunk is panned to the overview's target date so that it
                                // lines up with the graphs already shown.
                                gc = new GraphChunk(this, tracker);
                                var d = overview_plot_.TargetDate;
                                var x = gc.graph.Maker.DataSource.xForDate(d);
                                gc.graph.Maker.panToX(x);
                            }

                            graphs_.Children.Add(gc);
                            settings_.Selected.Add(tracker);
                        }
                    }

                    // delayed drawing with forced font size calc
                    VisitGraphs((GraphChunk obj) => obj.graph.Invalidate());

                    VisitGraphs((GraphChunk obj) => obj.graph.Maker.UpdateEnabled = true);
                }

                // Saved in the background, reading settings_ when the task runs. A failure is only
                // logged with its message, so the page keeps working without a saved selection.
                if (bDirty && !String.IsNullOrEmpty(save_key_)) Task.Run(() => {
                    try
                    {
                        factory.DataModel.SetObjectLocalParameter<GraphSettings>(save_key_, settings_);
                    }
                    catch (Exception e)
                    {
                        CommonApp.CurrentCommonApp.Log("Updating graph settings: {0}", e.Message);
                    }
                });
            }
        }

        public GraphSettings MainSettings {
            get
            {
				return main_settings_;
            }
            set
            {
                // Each option is compared separately, and only the ones that changed are copied
                // into main_settings_ and pushed to each chunk. The Selected list in value is
                // ignored here.
                var bDirty = false;

                if (value.Mode != main_settings_.Mode)
                {
                    bDirty = true;

                    // A mode change resizes the overview and gives each chunk a new data source
                    // through UpdateMode. Each chunk is then panned to the overview's target date,
                    // the overview is redrawn and the buttons are synced to the new mode.
                    main_settings_.Mode = value.Mode;

                    // change visibility in overview
                    // this won't have happened after the initial setup as the chunks will already exist
                    overview_plot_.Width = this.DayVisibility;

                    var target = overview_plot_.TargetDate;
                    VisitGraphs((GraphChunk obj) => {
                        obj.UpdateMode();
                        var x = obj.graph.Maker.DataSource.xForDate(target);
                        obj.graph.Maker.panToX(x);
                    });

                    _overview.Invalidate();
                    SetButtonsFromMode(main_settings_.Mode);
                }

                if (value.IsBig != main_settings_.IsBig)
                {
                    // Big graphs use LargeHeight and twice the font scale; small ones use
                    // SmallHeight and scale 1.
                    bDirty = true;
                    main_settings_.IsBig = value.IsBig;
                    VisitGraphs((GraphChunk obj) => obj.UpdateSize());
                }

                if (value.IsMetric != main_settings_.IsMetric)
                {
                    bDirty = true;
                    main_settings_.IsMetric = value.IsMetric;
                    VisitGraphs((GraphChunk obj) => obj.UpdateMetric());
                }

                if (value.IsStandard != main_settings_.IsStandard)
                {
                    bDirty = true;
                    main_settings_.IsStandard = value.IsStandard;
                    VisitGraphs((GraphChunk obj) => obj.UpdateStandard());
                }

                if (value.IsColored != main_settings_.IsColored)
                {
                    bDirty = true;
                    main_settings_.IsColored = value.IsColored;
                    VisitGraphs((GraphChunk obj) => obj.UpdateColored());
                }

                if (value.IsFitted != main_settings_.IsFitted)
                {
                    bDirty = true;
                    main_settings_.IsFitted = value.IsFitted;
                    VisitGraphs((GraphChunk obj) => obj.UpdateFitted());
                }

                // hovest if we're the main graph then we want to use it for the selected
                if (!String.IsNullOrEmpty(save_key_) && save_key_=="graphs-main")
                {
                    // For the main chart page, the main settings also carry this page's selection.
                    // The list is shared by reference, not copied, and it is saved only when
                    // another field changed.
                    main_settings_.Selected = this.Settings.Selected;
                }

                // always store the main settings
                if (bDirty) Task.Run(() => {
                    try
                    {
                        factory.DataModel.SetObjectLocalParameter<GraphSettings>("graphs-main", main_settings_);
                    }
                    catch (Exception e)
                    {
                        CommonApp.CurrentCommonApp.Log("Updating graph settings: {0}", e.Message);
                    }
                });
            }
        }

        /// <summary>
        /// Returns the hours per bucket for the current mode, for example 1 for DAY, 3 for DAY7 and
        /// 30 * 24 = 720 for the by-month modes. Any mode not listed, D360_BY_DAY included, falls
        /// through to 24.
        /// </summary>
        public double BucketSize
        {
            // hours each box represents
            get {
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_DATA) return 24.0;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY) return 1;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY7) return 3;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY30) return 24;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY90) return 24;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY365) return 24;
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_BY_MONTH) return 30*24;
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_BY_WEEK) return 7*24;
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_BY_DAY) return 24;
                if (main_settings_.Mode == GraphSettings.GraphMode.D90_BY_MONTH) return 30 * 24;
                if (main_settings_.Mode == GraphSettings.GraphMode.D90_BY_WEEK) return 7 * 24;
                if (main_settings_.Mode == GraphSettings.GraphMode.D90_BY_DAY) return 24;
                if (main_settings_.Mode == GraphSettings.GraphMode.D360_BY_MONTH) return 30 * 24;
                if (main_settings_.Mode == GraphSettings.GraphMode.D360_BY_WEEK) return 7 * 24;

                return 24;
            }
        }

        /// <summary>
        /// Returns NaN for the plain range modes and 30, 7 or 1 for the by-month, by-week and
        /// by-day modes; any other mode gets 0.0. UpdateMode passes it to CreateDataSource together
        /// with BucketSize and BucketVisibility.
        /// </summary>
        public double AvgSize
        {
            // hours over which the data is averaged
            get
            {
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_DATA) return double.NaN;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY) return double.NaN;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY7) return double.NaN;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY30) return double.NaN;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY90) return double.NaN;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY365) return double.NaN;
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_BY_MONTH) return 30;
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_BY_WEEK) return 7;
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_BY_DAY) return 1;
                if (main_settings_.Mode == GraphSettings.GraphMode.D90_BY_MONTH) return 30;
                if (main_settings_.Mode == GraphSettings.GraphMode.D90_BY_WEEK) return 7;
                if (main_settings_.Mode == GraphSettings.GraphMode.D90_BY_DAY) return 1;
                if (main_settings_.Mode == GraphSettings.GraphMode.D360_BY_MONTH) return 30;
                if (main_settings_.Mode == GraphSettings.GraphMode.D360_BY_WEEK) return 7;
                if (main_settings_.Mode == GraphSettings.GraphMode.D360_BY_DAY) return 1;

                return 0.0;
            }
        }

        /// <summary>
        /// For most modes this equals the window divided by the bucket length. For example, DAY7
        /// gives 7 × 24 / 3 = 56, and D90_BY_MONTH gives 90.0 / 30 = 3. 90/7 is integer division
        /// and gives 12. The ALL_* modes scale factory.TotalDays instead.
        /// </summary>
        public double BucketVisibility {
            get {
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_DATA) return factory.TotalDays;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY) return 24;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY7) return 56;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY30) return 30;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY90) return 90;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY365) return 365;
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_BY_MONTH) return factory.TotalDays/30;
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_BY_WEEK) return factory.TotalDays/7;
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_BY_DAY) return factory.TotalDays/1;
                if (main_settings_.Mode == GraphSettings.GraphMode.D90_BY_MONTH) return 90.0/30;
                if (main_settings_.Mode == GraphSettings.GraphMode.D90_BY_WEEK) return 90/7;
                if (main_settings_.Mode == GraphSettings.GraphMode.D90_BY_DAY) return 90.0/1;
                if (main_settings_.Mode == GraphSettings.GraphMode.D360_BY_MONTH) return 360.0/30;
                if (main_settings_.Mode == GraphSettings.GraphMode.D360_BY_WEEK) return 48;
                if (main_settings_.Mode == GraphSettings.GraphMode.D360_BY_DAY) return 360.0/1;

                return 24; // default
            }
        }

        /// <summary>
        /// Returns the length of the visible window in days, which sets overview_plot_.Width both
        /// in the constructor and after each mode change.
        /// </summary>
        public double DayVisibility {
            // the number of days to display in total - for overview really. not called after setup
            get {
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_DATA) return factory.TotalDays;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY) return 1;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY7) return 7;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY30) return 30;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY90) return 90;
                if (main_settings_.Mode == GraphSettings.GraphMode.DAY365) return 365;
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_BY_MONTH) return factory.TotalDays;
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_BY_WEEK) return factory.TotalDays;
                if (main_settings_.Mode == GraphSettings.GraphMode.ALL_BY_DAY) return factory.TotalDays;
                if (main_settings_.Mode == GraphSettings.GraphMode.D90_BY_MONTH) return 90;
                if (main_settings_.Mode == GraphSettings.GraphMode.D90_BY_WEEK) return 90;
                if (main_settings_.Mode == GraphSettings.GraphMode.D90_BY_DAY) return 90;
                if (main_settings_.Mode == GraphSettings.GraphMode.D360_BY_MONTH) return 360;
                if (main_settings_.Mode == GraphSettings.GraphMode.D360_BY_WEEK) return 360;
                if (main_settings_.Mode == GraphSettings.GraphMode.D360_BY_DAY) return 360;

                return 24; // default - never happens
            }
        }

        public String Title {
            get { return Vernacular.Catalog.GetString("Charts"); }
        }
			
        /// <summary>
        /// Opens the settings page with this page as its owner, so that page can read and assign
        /// Settings and MainSettings here.
        /// </summary>
        public Action EditAction
		{
			get
			{
                return () => 
                {
                    CommonApp.CurrentCommonApp.PushDirect(new GraphSettingsPage(this, includeBatchTrackers), Direction.BottomToTop);
				};
			}
		}

        /// <summary>
        /// Pans just one graph per touch, in rotation: with three graphs, successive touches pan
        /// graphs 0, 1, 2, then 0 again. The early return on zero graphs avoids a modulo by zero.
        /// </summary>
        private void overviewTouch()
        {
            if (graphs_.Children.Count == 0) return;
            var target = overview_plot_.TargetDate;

            var i = (overview_seq_++) % graphs_.Children.Count;
            var j = 0;
            VisitGraphs((GraphChunk obj) => {
                if (j == i)
                {
                    var x = obj.graph.Maker.DataSource.xForDate(target);
                    obj.graph.Maker.panToX(x);
                }
                ++j;
            });
        }

        /// <summary>
        /// Pans every graph so the overview's target date sits at the same place.
        /// </summary>
        private void overviewPan()
        {
            var target = overview_plot_.TargetDate;
            VisitGraphs((GraphChunk obj) => {
                var x = obj.graph.Maker.DataSource.xForDate(target);
                obj.graph.Maker.panToX(x);
            });
        }

        /// <summary>
        /// Clears the tap position of every graph except the one whose maker sent the tap. A null
        /// sender therefore clears all of them.
        /// </summary>
        public void graphTap(object sender)
        {
            // reset the tap positionsof all
            VisitGraphs((GraphChunk gc) =>
            {
                if (gc.graph.Maker != sender)
                {
                    gc.graph.Maker.resetTapPosition();
                    gc.graph.Invalidate();
                }
            });
        }

        /// <summary>
        /// While one graph is dragged, the date at its right-most visible x becomes the overview's
        /// target. Every other graph has updates disabled, so only the dragged graph and the
        /// overview redraw.
        /// </summary>
        public void graphPan(object sender)
        {
            var gmaker = sender as Graph.GraphMaker;
            if (sender != null)
            {
                var vmax_x = gmaker.xVisibleMax;
                var vmax_date = gmaker.DataSource.dateForX(vmax_x);

                VisitGraphs(gc =>
                {
                    if (gc.graph.Maker != sender){
                        gc.graph.Maker.UpdateEnabled = false;
                    }
                });

                overview_plot_.TargetDate = vmax_date;
                _overview.Invalidate();
            }
        }

        /// <summary>
        /// When the drag ends, the other graphs resume updating and are panned to the same x value
        /// as the dragged graph, without converting through a date.
        /// </summary>
        public void graphPanEnd(object sender)
        {
            var gmaker = sender as Graph.GraphMaker;
            if (sender != null)
            {
                var vmax_x = gmaker.xVisibleMax;
                var vmax_date = gmaker.DataSource.dateForX(vmax_x);

                VisitGraphs(gc =>
                {
                    if (gc.graph.Maker != sender){
                        gc.graph.Maker.UpdateEnabled = true;
                        gc.graph.Maker.panToX(vmax_x);
                    }
                });
            }
        }

        /// <summary>
        /// Opens the graph help page in a web view titled after Title.
        /// </summary>
        public Action HelpAction
        {
            get
            {
                return () => {
						CommonApp.CurrentCommonApp.PushDirect(
							WebFactory.MakeWebPage(
								"help/#/asthma/graphs",
								Vernacular.Catalog.GetString(string.Format("{0} Help", this.Title))
                            ),
							Direction.RightToLeft
						); 
				};
            }
        }

        // wrapper for a graph, with a label and possibly clicky
        class GraphChunk : Grid
        {
            /// <summary>
            /// Held weakly so that a chunk never keeps its page alive. Each handler and update
            /// method returns silently once the page has been collected.
            /// </summary>
            WeakReference<GraphPage> page_;

            public Graph.FullInteractionGraphView graph;
            public Xamarin.Forms.Label label;
            public Activ8ClickableStackLayout edit_stack;

            public String Tracker { get; private set; }

            /// <summary>
            /// Two columns (star, then auto) and two auto rows. The label sits at column 0 row 0
            /// and the edit button at column 1 row 0, while the graph spans both columns of row 1
            /// via (left 0, right 2, top 1, bottom 2).
            /// </summary>
            public GraphChunk(GraphPage page, String t)
            {
                // dont' keep a strong reference
                page_ = new WeakReference<GraphPage>(page);

                Tracker = t;
                this.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                this.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });

                this.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                this.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                graph = new Graph.FullInteractionGraphView() { HorizontalOptions = LayoutOptions.FillAndExpand };
				label = new Xamarin.Forms.Label() { HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Theme.GetTheme().PageTextColor, FontSize = 18 };

                edit_stack = new Activ8ClickableStackLayout() { Orientation = StackOrientation.Horizontal, Padding=0, Margin=0, Spacing=3, VerticalOptions=LayoutOptions.Start};
                edit_stack.Children.Add(new Image() { Source = "menu_manual", HeightRequest = 20 });
                edit_stack.Children.Add(new Xamarin.Forms.Label() { Text = Vernacular.Catalog.GetString("Edit Data"), TextColor = Theme.GetTheme().PageHeaderTextColor, FontSize = 18 });

                this.Children.Add(label, 0, 0);
                this.Children.Add(graph, 0, 2, 1, 2);
                this.Children.Add(edit_stack, 1,0);

                // The selected x is turned into a date at the next midnight, for example a point
                // at 14:30 on one day becomes 00:00 of the following day. When nothing is selected
                // (NaN), target_time stays null.
                edit_stack.OnClickEvent += (object sender, EventArgs e) =>
                {
                    // current position - convert to next day at midnight as that is how our data goes
                    var x = graph.Maker.selectedX();
                    DateTime? target_time = null;
                    if (!Double.IsNaN(x))
                    {
                        var d = graph.Maker.DataSource.dateForX(x);
                        d = d.Date.AddDays(1); // midnight of next day
                        target_time = d;
                    }

                    // load appropriate maker
                    if (Graph.Factory.IsBatchTracker(Tracker))
                    {
                        page.factory.pr_manager.GetBatchFromGuid(Graph.Factory.GetBatchTrackerID(Tracker));
                        var prescription = page.factory.pr_manager.GetPrescriptionFromBatchGuid(Graph.Factory.GetBatchTrackerID(Tracker));
                        page.EditDose(prescription.type, target_time);
                    }
                    else
                    {
                        var meta = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(t);
                        if (meta.IsMedication)
                        {
                            page.EditDose(meta.MedicationType, target_time);
                        }
                        else
                        {
                            page.Edit(t, target_time);
                        }
                    }
                };

                graph.Maker.DrawDelegate = page.factory.CreateDrawDelegate(Tracker);

                // These events are forwarded to the page, which keeps every graph and the overview
                // in step.
                graph.Maker.OnPanEvent += OnPanEvent;
                graph.Maker.OnPanEndEvent += OnPanEndEvent;
                graph.Maker.OnTapEvent += OnTapEvent;

                // UpdateMode must run before UpdateMetric, because UpdateMetric rebuilds the label
                // from the data source's title, and that source is created by UpdateMode.
                this.UpdateSize();
                this.UpdateMode();
                this.UpdateMetric();
                this.UpdateColored();
                this.UpdateFitted();
                this.UpdateStandard();
            }

            ~GraphChunk()
            {
            }

            private void OnPanEvent(Object sender, EventArgs e)
            {
                GraphPage page;
                if (!page_.TryGetTarget(out page)) return;
                page.graphPan(sender);
            }

            private void OnPanEndEvent(Object sender, EventArgs e)
            {
                GraphPage page;
                if (!page_.TryGetTarget(out page)) return;
                page.graphPanEnd(sender);
            }

            private void OnTapEvent(Object sender, EventArgs e)
            {
                GraphPage page;
                if (!page_.TryGetTarget(out page)) return;
                page.graphTap(sender);
            }

            /// <summary>
            /// Picks the height and font scale from MainSettings.IsBig. It then redraws the graph
            /// and forces layout so the row resizes.
            /// </summary>
            public void UpdateSize()
            {
                GraphPage page;
                if (!page_.TryGetTarget(out page)) return;
                if (page.MainSettings.IsBig)
                {
                    graph.HeightRequest = page.LargeHeight;
                    graph.Maker.FontScale = GraphPage.LARGE_HEIGHT_CM / GraphPage.SMALL_HEIGHT_CM;
                }
                else
                {
                    graph.HeightRequest = page.SmallHeight;
                    graph.Maker.FontScale = 1;
                }
                graph.Invalidate();
                ForceLayout();
            }

            /// <summary>
            /// Builds a label such as "title (units)", or just the title when the translated units
            /// are blank.
            /// </summary>
            void UpdateLabel()
            {
                var units = Vernacular.Catalog.GetString(graph.Maker.units);
                var title = Vernacular.Catalog.GetString(graph.Maker.DataSource.title);
                if (!String.IsNullOrWhiteSpace(units))
                {
                    label.Text = String.Format("{0} ({1})", title, units);
                }
                else
                {
                    label.Text = title;
                }
            }

            public void UpdateColored()
            {
                GraphPage page;
                if (!page_.TryGetTarget(out page)) return;
                graph.Maker.useColoredBars = page.MainSettings.IsColored;
            }

            public void UpdateFitted()
            {
                GraphPage page;
                if (!page_.TryGetTarget(out page)) return;
                graph.Maker.scaleToVisible = page.MainSettings.IsFitted;
            }

            public void UpdateStandard()
            {
                GraphPage page;
                if (!page_.TryGetTarget(out page)) return;
                graph.Maker.StandardRanges = page.MainSettings.IsStandard;
            }

            /// <summary>
            /// Replaces the data source with a new one built from the page's current AvgSize,
            /// BucketSize and BucketVisibility, all derived from MainSettings.Mode.
            /// </summary>
            public void UpdateMode()
            {
                GraphPage page;
                if (!page_.TryGetTarget(out page)) return;
                graph.Maker.DataSource = page.factory.CreateDataSource(Tracker, page.AvgSize, page.BucketSize, page.BucketVisibility);
            }

            /// <summary>
            /// Sets the metric flag before rebuilding the label, so the label reflects the maker's
            /// units after the switch.
            /// </summary>
            public void UpdateMetric()
            {
                GraphPage page;
                if (!page_.TryGetTarget(out page)) return;
                graph.Maker.ForceMetric = page.MainSettings.IsMetric;
                UpdateLabel();
            }

            /// <summary>
            /// Detaches the data source. RemoveAction calls this on every chunk before clearing the
            /// rows.
            /// </summary>
            public void CloseDown()
            {
                graph.Maker.DataSource = null;
            }
        }
    }
}

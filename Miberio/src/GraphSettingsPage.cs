/*
 * Builds a graph settings panel in which every possible tracker key of a GraphPage is sorted into
 * category groups of toggle buttons, optional medication batch groups are added, and display
 * switches are wired up. The constructor clones the page's Settings and MainSettings into static
 * fields that the nested group class also reads. Tracker buttons add or remove keys in the cloned
 * Selected list, and the switches write flags on the cloned main settings. The page only sees
 * these edits once DisappearAction runs and assigns the clones back. Groups are placed in
 * collapsible sections, and a group's buttons are built only the first time its section is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Vernacular;
using SelviTro;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	public partial class GraphSettingsPage : ContentView
	{
        /// <summary>
        /// One titled block of tracker toggle buttons, laid out in a grid: row 0 holds the header
        /// and row 1 holds the button grid.
        /// </summary>
        private class GraphTrackerGroup : Grid {
            private PinkBlueButton[] buttons_;
            public List<string> trackers;
            private Grid data_;
            private int columns;
            private string _label;
            private string _helpText;
            private bool populated;

            /// <summary>
            /// A group with no trackers returns before any layout is built, so data_ stays null;
            /// Populate and the section constructor both skip such groups.
            /// </summary>
            public GraphTrackerGroup(string label, int numberOfColumns, List<string> _trackers, string icon, string helpText = null) {
                columns = numberOfColumns;
                trackers = _trackers;
                _label = label;
                _helpText = helpText;

                if (_trackers.Count < 1) return;

                // A single column with two rows: a star-height row for the header stack and an
                // auto-height row for the button grid.
                base.ColumnDefinitions.Add(new ColumnDefinition());

                RowDefinition box_row = new RowDefinition();
                box_row.Height = GridLength.Star;
                RowDefinition label_row = new RowDefinition();
                label_row.Height = GridLength.Auto;
                base.RowDefinitions.Add(box_row);
                base.RowDefinitions.Add(label_row);

                StackLayout stackLayout = new StackLayout();

                StackLayout b_label = new StackLayout();
                b_label.BackgroundColor = Theme.GetTheme().PageBGColor;
                b_label.Padding = new Thickness(10, 2, 10, 2);
                b_label.Orientation = StackOrientation.Horizontal;

                // The icon goes in before the label, so it sits at the left of the horizontal
                // header.
                if (icon != null) {
                    b_label.Children.Add(new Image() { Source = icon, WidthRequest = 20});
                }

                b_label.Children.Add(new Label() {
                    Text = label,
                    TextColor = Theme.GetTheme().PageTextColor,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    FontSize = 15
                });

                // With help text, a help button is added to the header and a hidden frame holding
                // the text is placed below it. Clicking either the button or the frame flips the
                // frame's visibility, so a touch on the open frame closes it again.
                if (_helpText != null) {
                    var helpButton = new Activ8ClickableHelpButton() {
                        Scale = 1
                    };

                    // Hack to generate a clickable label
                    var helpLabel = new Label
                    {
                        Text = _helpText,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Theme.GetTheme().PageTextColor,
                        FontSize = 16
                    };

                    var helpFrame = new Activ8ClickableFrame() {
                        IsVisible = false,
                        Content = helpLabel,
                        Padding = new Thickness(10),
                    };

                    // Open help area with help button
                    helpButton.OnClickEvent += (object sender, EventArgs e) =>
                    {
                        helpFrame.IsVisible = !helpFrame.IsVisible;
                    };

                    // Make the help frame close
                    // when padding is touched
                    helpFrame.OnClickEvent += (object sender, EventArgs e) =>
                    {
                        helpFrame.IsVisible = !helpFrame.IsVisible;
                    };

                    b_label.Children.Add(helpButton);
                    stackLayout.Children.Add(b_label);
                    stackLayout.Children.Add(helpFrame);
                }
                else
                {
                    stackLayout.Children.Add(b_label);    
                }


                // Children.Add(view, left, right, top, bottom) spans column 0 and row 0 here, and
                // row 1 for the button grid below.
                base.Children.Add(stackLayout, 0, 1, 0, 1);

                // The grid is left empty and hidden until Populate fills it, so the buttons cost
                // nothing until the section is expanded.
                data_ = new Grid();
                data_.IsVisible = false;
                base.Children.Add(data_, 0, 1, 1, 2);
            }

            /// <summary>
            /// The key is removed first and then re-added only when the button is on, so Selected
            /// never holds the same key twice, however often the button is toggled.
            /// </summary>
            private void TrackerToggled(int tracker) {
                string key = trackers[tracker];
                settings_.Selected.Remove(key);
                if (buttons_[tracker].IsOn) settings_.Selected.Add(key);
            }

            /// <summary>
            /// Returns at once if Populate has never run, since no buttons exist yet.
            /// </summary>
            public void ClearButtons(object sender, EventArgs args) {
                if (buttons_ == null) return;

                foreach (PinkBlueButton b in buttons_) {
                    b.IsOn = false;
                }
            }

            /// <summary>
            /// Runs at most once per group, guarded by populated, and returns for an empty group.
            /// It sizes the grid, creates one button per tracker, sets its text and starting state,
            /// and only then hooks up the Toggled handlers.
            /// </summary>
            public void Populate() {
                if (populated || trackers.Count < 1) return;

                // A snapshot of the current selection, used only to decide which buttons start
                // switched on.
                List<string> settings = new List<string>(settings_.Selected);

                int totalItems = trackers.Count;
                // A lone tracker gets one full-width column instead of half of a two-column grid.
                if (totalItems < 2) {
                    columns = 1;
                }

                // With two columns, adding one before dividing rounds up. For example, 5 trackers
                // give (5+1)/2 = 3 rows, and 4 give 5/2 = 2.
                int rows = (totalItems + 1)/ columns;
				double widthPer = 1.0 / columns;

                buttons_ = new PinkBlueButton[totalItems];

                data_.ColumnDefinitions.Clear();
                for (int c = 0; c < columns; c++)
                {
                    data_.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(widthPer, GridUnitType.Star) });
                }
                data_.RowDefinitions.Clear();
                for (int r = 0; r < rows; r++)
                {
                    data_.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                    for (int c = 0; c < columns; c++)
                    {
                        // Row-major index: with 2 columns, row 2 column 1 gives 5. With 5 trackers
                        // that index fails the check below, so the last cell stays empty.
                        int i = r * columns + c;
                        if (i < totalItems)
                        {
                            buttons_[i] = new PinkBlueButton() { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                            // Batch tracker keys are labelled from their prescription and batch
                            // data. All other keys use the factory's short label, passed through
                            // Catalog for translation.
                            if (Graph.Factory.IsBatchTracker(trackers[i]))
                            {
                                buttons_[i].Text = GetBatchShortDesc(Graph.Factory.GetBatchTrackerID(trackers[i]));
                            }
                            else
                            {
                                buttons_[i].Text = Catalog.GetString(Graph.Factory.GetShortLabelFor(trackers[i]));
                            }
                            data_.Children.Add(buttons_[i], c, r);

                            // IsOn is set before any Toggled handler is attached, so restoring the
                            // saved state does not call TrackerToggled.
                            if (settings.Contains(trackers[i])) buttons_[i].IsOn = true;
                        }
                    }
                }

                // j is a per-iteration copy, so each lambda captures its own index rather than the
                // shared loop variable.
                for (int i = 0; i < buttons_.Length; i++) {
                    int j = i;
                    buttons_[i].Toggled += (object sender, EventArgs e) => {
                        TrackerToggled(j);
                    };
                }

                // Marking the group populated keeps a later show of the section from building a
                // second set of buttons.
                populated = true;
                data_.IsVisible = true;
            }

            /// <summary>
            /// Returns the prescription name, then the batch note in square brackets when there is
            /// one, then the batch start time in local time, formatted with day/month/two-digit
            /// year and a 12-hour clock.
            /// </summary>
            private string GetBatchShortDesc(string batchId)
            {
                PrescriptionBatchObject batch = page_.factory.pr_manager.GetBatchFromGuid(batchId);
                PrescriptionObject prescr = page_.factory.pr_manager.GetPrescriptionFromBatchGuid(batch.guid);
                if (batch.batch_note == null)
                    return prescr.name + ", " + batch.start_date.ToLocalTime().ToString("dd/MM/yy hh:mm tt");
                return prescr.name + " [" + batch.batch_note + "], " + batch.start_date.ToLocalTime().ToString("dd/MM/yy hh:mm tt");
            }
        }

        /// <summary>
        /// A collapsible list of tracker groups, topped by a clickable titled frame whose
        /// right-hand label reads Show or Hide.
        /// </summary>
        private class GraphTrackerSection : StackLayout {
            private bool showing_;
            private StackLayout trackersLayout;
            private Label discloser_;
            private List<GraphTrackerGroup> trackerGroups;

            /// <summary>
            /// trackersLayout starts hidden and showing_ starts false, so the first ShowHide call
            /// always expands the section.
            /// </summary>
            public GraphTrackerSection(bool showing, List<GraphTrackerGroup> _trackerGroups, string label) {
                trackerGroups = _trackerGroups;

                var title = new Activ8ClickableStackLayout();

                title.BackgroundColor = Theme.GetTheme().PageLabelBGColor;
                title.Padding = new Thickness(5, 10, 5, 10);
                title.Orientation = StackOrientation.Horizontal;
                // Clicking anywhere on the title bar toggles the section.
                title.OnClickEvent += ShowHide;

                var frame = new Frame() { BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor, HasShadow = false };
                frame.Padding = new Thickness(0, 0);
                frame.Margin = new Thickness(0, 0);
                frame.CornerRadius = 5;

                discloser_ = new Label() { Text = Catalog.GetString("Show"), TextColor = Theme.GetTheme().PageTextColor, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, VerticalTextAlignment = TextAlignment.Center, FontSize = 18 };

                title.Children.Add(new Label() { Text = label, TextColor = Theme.GetTheme().PageTextColor, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.FillAndExpand, FontSize = 18 });
                title.Children.Add(discloser_);
                frame.Content = title;

                Children.Add(frame);

                trackersLayout = new StackLayout();
                trackersLayout.IsVisible = false;
                Children.Add(trackersLayout);

                // Empty groups are kept in trackerGroups but never added to the layout.
                foreach (var group in trackerGroups) {
                    if(group.trackers.Count > 0)
                        trackersLayout.Children.Add(group);
                }

                if (showing) {
                    Show();
                }
            }

            /// <summary>
            /// Expanding populates every group before making the list visible, so the first open
            /// builds all the buttons. Collapsing only hides them and keeps them for the next open.
            /// </summary>
            private void ShowHide(object sender, EventArgs args) {
                if (showing_) {
                    showing_ = false;
                    trackersLayout.IsVisible = false;
                    discloser_.Text = Catalog.GetString("Show");
                } else {
                    showing_ = true;
                    discloser_.Text = Catalog.GetString("Hide");
                    foreach (GraphTrackerGroup g in trackerGroups)
                    {
                        g.Populate();
                    }
                    trackersLayout.IsVisible = true;
                }
            }

            /// <summary>
            /// Does nothing if the section is already expanded, since calling ShowHide would
            /// collapse it.
            /// </summary>
            public void Show() {
                if (!showing_) ShowHide(null, null);
            }

            /// <summary>
            /// Expands the section before dropping the title frame at index 0, because once the
            /// title is gone nothing is left to click to expand it.
            /// </summary>
            public void RemoveTitle() {
                Show();
                Children.RemoveAt(0);
            }

        }

        /// <summary>
        /// Working copy of the page's Settings. Being static, it is shared with the nested group
        /// class, whose buttons edit its Selected list.
        /// </summary>
        private static GraphSettings settings_;

        /// <summary>
        /// Working copy of the page's MainSettings, edited by the switch handlers.
        /// </summary>
        private static GraphSettings main_settings_;

        /// <summary>
        /// Static so the nested groups can reach the prescription manager through it when building
        /// batch labels.
        /// </summary>
        private static GraphPage page_;

        private List<GraphTrackerGroup> generalTrackerGroups = new List<GraphTrackerGroup>();
        private List<GraphTrackerGroup> advancedTrackerGroups = new List<GraphTrackerGroup>();

        /// <summary>
        /// Sorts trackers into groups, builds the sections, then syncs and wires the switches. The
        /// order matters: switch values are set before their handlers are attached.
        /// </summary>
        public GraphSettingsPage(GraphPage page, bool includeBatchTrackers) {
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();

            page_ = page;
            // Clones are edited here so nothing reaches the page before DisappearAction runs.
            settings_ = page_.Settings.Clone();
            main_settings_ = page_.MainSettings.Clone();

            List<string> activities = new List<string>();
            List<string> composition = new List<string>();
            List<string> lungfunc = new List<string>();
            List<string> oxygen = new List<string>();
            List<string> cardio = new List<string>();
            List<string> temp = new List<string>();
            List<string> bio = new List<string>();
            List<string> wellbeing = new List<string>();
            List<string> sleep = new List<string>();
            List<string> other = new List<string>();
            List<string> custom = new List<string>();
            List<string> med = new List<string>();

            string activeBatchesHelp = "All active batches for every medication you take. " +
                "Identify by medication name and start date.";
            string closeBatchesHelp = "All closed batches for every medication you took. " +
                "Identify by medication name and start date.";

            foreach (string key in page_.PossibleTrackers)
            {
                // Checks run in a fixed order: medication metadata first, then the "@" prefix for
                // custom trackers, then the category mapping. Keys that match none of these go to
                // the Other group.
                if (CommonApp.CurrentCommonApp.getDataModel().FindMetadata(key).IsMedication)
                {
                    med.Add(key);
                }
                else if (key.StartsWith("@"))
                {
                    custom.Add(key);
                }
                else if (TrackerGroups.Mapping.Exists(x => x.Key == key))
                {
                    // A mapped key whose category is not one of the listed names also falls
                    // through to Other.
                    var tracker = TrackerGroups.Mapping.Find(x => x.Key == key);

                    if (tracker.Value == "activity")
                    {
                        activities.Add(key);
                    }
                    else if (tracker.Value == "composition")
                    {
                        composition.Add(key);
                    }
                    else if (tracker.Value == "lungfunc")
                    {
                        lungfunc.Add(key);
                    }
                    else if (tracker.Value == "oxygen")
                    {
                        oxygen.Add(key);
                    }
                    else if (tracker.Value == "cardiovascular")
                    {
                        cardio.Add(key);
                    }
                    else if (tracker.Value == "temperature")
                    {
                        temp.Add(key);
                    }
                    else if (tracker.Value == "biomarkers")
                    {
                        bio.Add(key);
                    }
                    else if (tracker.Value == "wellbeing")
                    {
                        wellbeing.Add(key);
                    }
                    else if (tracker.Value == "sleep")
                    {
                        sleep.Add(key);
                    }
                    else
                    {
                        other.Add(key);
                    }
                }
                else
                {
                    other.Add(key);
                }
            }

            // When no date of birth is stored, the user is taken to be 30 years old, which lands
            // in the 12-and-over branch.
            DateTime dob = CommonApp.CurrentCommonApp.getDataModel().GetDateParameter("user-dateofbirth", DateTime.Now.AddYears(-30));

            // Age is measured in 365-day years. Under 12, the over-12 survey is dropped from both
            // the Other group and the current selection; otherwise the under-12 survey is dropped.
            if ((DateTime.Now.ToLocalTime() - dob.ToLocalTime()).TotalDays / 365.0 < 12)
            {
                other.Remove("Asthma-Over12-Survey");
                settings_.Selected.Remove("Asthma-Over12-Survey");
            }
            else
            {
                other.Remove("Asthma-Under12-Survey");
                settings_.Selected.Remove("Asthma-Under12-Survey");
            }

            // General
			generalTrackerGroups.Add(new GraphTrackerGroup(Catalog.GetString(TrackerGroupLabels.ACTIVITY), 2, activities, TrackerGroupIcons.ACTIVITY));
            generalTrackerGroups.Add(new GraphTrackerGroup(Catalog.GetString(TrackerGroupLabels.COMPOSITION), 2, composition, TrackerGroupIcons.COMPOSITION));
            generalTrackerGroups.Add(new GraphTrackerGroup(Catalog.GetString(TrackerGroupLabels.LUNGFUNC), 2, lungfunc, TrackerGroupIcons.LUNGFUNC));
            generalTrackerGroups.Add(new GraphTrackerGroup(Catalog.GetString(TrackerGroupLabels.OXYGEN), 2, oxygen, TrackerGroupIcons.OXYGEN));
            generalTrackerGroups.Add(new GraphTrackerGroup(Catalog.GetString(TrackerGroupLabels.CARDIOVASCULAR), 2, cardio, TrackerGroupIcons.CARDIOVASCULAR));
            generalTrackerGroups.Add(new GraphTrackerGroup(Catalog.GetString(TrackerGroupLabels.TEMPERATURE), 2, temp, TrackerGroupIcons.TEMPERATURE));
            generalTrackerGroups.Add(new GraphTrackerGroup(Catalog.GetString(TrackerGroupLabels.BIOMARKERS), 2, bio, TrackerGroupIcons.BIOMARKERS));
			generalTrackerGroups.Add(new GraphTrackerGroup(Catalog.GetString(TrackerGroupLabels.WELLBEING), 2, wellbeing, TrackerGroupIcons.WELLBEING));
            generalTrackerGroups.Add(new GraphTrackerGroup("Medications", 2, med, Catalog.MarkString("generic_medication")));
			generalTrackerGroups.Add(new GraphTrackerGroup(Catalog.GetString("Sleep"), 2, sleep, Catalog.MarkString("trackercategory_sleep")));
			generalTrackerGroups.Add(new GraphTrackerGroup(Catalog.GetString("Other"), 2, other, TrackerGroupIcons.OTHER));

            // Advanced
            advancedTrackerGroups.Add(new GraphTrackerGroup("Custom Trackers", 2, custom, TrackerGroupIcons.OTHER));

            // Batch groups use one column so the longer batch labels get the full width. Each
            // batch becomes a "Med-batch:" key, which goes to Closed when it is completed and to
            // Active otherwise.
            if (includeBatchTrackers) {
                var activeBatches = new List<string>();
                var closedBatches = new List<string>();

                // Prepare the batch pinkblue buttons
                foreach (var prescription in page_.factory.pr_manager.Prescriptions) {
                    foreach (var batch in page_.factory.pr_manager.Batches(prescription)) {
                        if (batch.completed) {
                            closedBatches.Add(CreateBatchTracker(batch));
                        } else {
                            activeBatches.Add(CreateBatchTracker(batch));
                        }
                    }
                }

                // Append the active/closed batches to the advanced selections
                advancedTrackerGroups.Add(new GraphTrackerGroup("Active Medication", 1, activeBatches, Catalog.MarkString("generic_medication"), activeBatchesHelp));
                // These two groups carry help text, so each gets a help button and a collapsible
                // explanation.
                advancedTrackerGroups.Add(new GraphTrackerGroup("Closed Medication", 1, closedBatches, Catalog.MarkString("generic_medication"), closeBatchesHelp));
            }

            var sections = new List<GraphTrackerSection>();
            // A section is created only if at least one of its groups has trackers.
            if (!generalTrackerGroups.TrueForAll(x => x.trackers.Count < 1))
                sections.Add(new GraphTrackerSection(false, generalTrackerGroups, "General trackers"));
            if (!advancedTrackerGroups.TrueForAll(x => x.trackers.Count < 1))
                sections.Add(new GraphTrackerSection(false, advancedTrackerGroups, "Advanced trackers"));

            // The first section starts expanded, which also populates its groups.
            if (sections.Count > 0)
            {
                sections[0].Show();
            }
            // When there is only one section, its title is removed and it stays expanded, so the
            // user never sees a lone collapsible header.
            if (sections.Count == 1)
            {
                sections[0].RemoveTitle();
            }
            foreach (var s in sections)
            {
                _data.Children.Add(s);
            }

            _clear.Clicked += ClearAll;

            // Switches are set from the cloned settings before their Toggled handlers are attached
            // below, so this initial sync does not flip any flag.
            _metric.IsToggled = main_settings_.IsMetric;
            _big.IsToggled = main_settings_.IsBig;
            _colored.IsToggled = main_settings_.IsColored;

            _standard.IsToggled = main_settings_.IsStandard;
            _fit.IsToggled = main_settings_.IsFitted;

            _avg.IsToggled = !GraphSettings.IsRangeMode(main_settings_.Mode);

            // The metric, big and coloured handlers invert the stored flag instead of reading the
            // switch, which relies on the sync above having already matched each switch to its
            // flag.
            _colored.Toggled += ColoredBarsToggled;
            _big.Toggled += BigToggled;
            _metric.Toggled += MetricToggled;
            _standard.Toggled += StandardToggled;
            _fit.Toggled += FitToggled;
            _avg.Toggled += AvgToggled;

            _trackers_help.OnClickEvent += (object sender, EventArgs e) =>
            {
                _trackers_help_msg.IsVisible = !_trackers_help_msg.IsVisible;
            };

            _trackers_help_msg.OnClickEvent += (object sender, EventArgs e) =>
            {
                _trackers_help_msg.IsVisible = !_trackers_help_msg.IsVisible;
            };
        }

        /// <summary>
        /// Standard and fitted are kept mutually exclusive. Setting the other switch can raise its
        /// own handler, which writes back the same value, so the pair settles.
        /// </summary>
        private void StandardToggled (object sender, EventArgs args)
        {
            main_settings_.IsStandard = _standard.IsToggled;
            main_settings_.IsFitted = _fit.IsToggled = !_standard.IsToggled;
        }

        private void FitToggled(object sender, EventArgs args)
        {
            main_settings_.IsFitted = _fit.IsToggled;
            main_settings_.IsStandard = _standard.IsToggled = !_fit.IsToggled;
        }

        /// <summary>
        /// If the current mode is a range mode, it becomes D90_BY_WEEK; otherwise it becomes DAY30.
        /// The switch's own value is not read.
        /// </summary>
        private void AvgToggled (object sender, EventArgs args)
        {
            if (GraphSettings.IsRangeMode(main_settings_.Mode))
            {
                main_settings_.Mode = GraphSettings.GraphMode.D90_BY_WEEK;
                return;
            }

            main_settings_.Mode = GraphSettings.GraphMode.DAY30;
        }

        private void MetricToggled (object sender, EventArgs args)
        {
            main_settings_.IsMetric = !main_settings_.IsMetric;
        }

        private void BigToggled(object sender, EventArgs args)
        {
            main_settings_.IsBig = !main_settings_.IsBig;
        }

        private void ColoredBarsToggled(object sender, EventArgs args)
        {
            main_settings_.IsColored = !main_settings_.IsColored;
        }

        /// <summary>
        /// If the clear button is already confirming, the click is ignored. Otherwise every group's
        /// buttons are switched off, the selection is replaced with an empty list, and the
        /// confirmation is shown.
        /// </summary>
        private void ClearAll(object sender, EventArgs args) {
            if (_clear.IsConfirming) return;

            foreach (GraphTrackerGroup g in generalTrackerGroups) {
                g.ClearButtons(sender, args);
            }

            foreach (GraphTrackerGroup g in advancedTrackerGroups)
            {
                g.ClearButtons(sender, args);
            }

            // A new empty list replaces the selection, so whatever TrackerToggled did while the
            // buttons were being cleared does not matter.
            settings_.Selected = new List<string>();
            _clear.ShowConfirmation(null);
        }

		/// <summary>
		/// Each read returns a new delegate. Running it logs a message and copies both working
		/// settings back onto the page.
		/// </summary>
		public Action DisappearAction
		{
			get
			{
                return () =>
                {
                    CommonApp.CurrentCommonApp.Log("Graph Settings disappearing");
                    page_.Settings = settings_;
                    page_.MainSettings = main_settings_;
                }; 
            }
		}

        /// <summary>
        /// Builds the tracker key for a batch by putting "Med-batch:" in front of the batch's guid.
        /// </summary>
        private string CreateBatchTracker(PrescriptionBatchObject batch)
        {
            return "Med-batch:" + batch.guid;
        }
	}
}

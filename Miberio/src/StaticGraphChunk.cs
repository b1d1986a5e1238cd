/*
 * Builds a grid with a title and a tap-only graph for one tracker, driven by a Factory and a
 * GraphPreferences object rather than a page. The constructor applies the given preferences in
 * full through OnPreferencesChanged. Later preference objects are compared with the stored one,
 * and only the changed groups are reapplied. Taps on the graph are re-raised through OnTapped.
 */
using System;
using System.Text;
using Miberio.Graph;
using Xamarin.Forms;

namespace Miberio
{
    public class StaticGraphChunk : Grid
    {
        public TapOnlyGraphView graph;
        private Factory factory;
        public Label label;
        public StackLayout stack;
        public Activ8ClickableStackLayout edit_stack;

        /// <summary>
        /// Last applied preferences. It stays null until the first OnPreferencesChanged call,
        /// because the constructor parameter of the same name does not set it.
        /// </summary>
        GraphPreferences preferences;
        public string Tracker { get; private set; }
        DateTime? startDate;

        public event EventHandler OnTapped;

        public StaticGraphChunk(Factory factory, string t, GraphPreferences preferences, DateTime? startDate, EventHandler<GraphPreferences> onPreferencesChanged = null)
        {
            this.factory = factory;
            Tracker = t;

            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            stack = new StackLayout();

            graph = new TapOnlyGraphView { HorizontalOptions = LayoutOptions.FillAndExpand };

            label = new Label() { HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Theme.GetTheme().PageTextColor, FontSize = 18 };
            stack.Children.Add(label);

            Children.Add(stack, 0, 0);
            Children.Add(graph, 0, 1);

            // Title and graph both span the two columns, and column 1 holds nothing else.
            SetColumnSpan(stack, 2);
            SetColumnSpan(graph, 2);

            graph.Maker.DrawDelegate = factory.CreateDrawDelegate(Tracker);

            this.startDate = startDate;

            graph.Maker.OnTapEvent += OnTapEvent;

            // The preferences field is still null here, so this first call applies every setting.
            OnPreferencesChanged(this, preferences);

            if (onPreferencesChanged != null) {
                onPreferencesChanged += OnPreferencesChanged;
            }

        }

        ~StaticGraphChunk()
        {

        }

        private void OnTapEvent(object sender, EventArgs e)
        {
            OnTapped?.Invoke(sender, e);
        }
        
        void OnPreferencesChanged(object sender, GraphPreferences newPref) {
           
            // All settings are applied in full. UpdateMode must precede UpdateMetric because the
            // label reads the new data source's title.
            if (preferences == null) { // update all

                UpdateSize(newPref.isBig, newPref.largeHeight, newPref.smallHeight);
                UpdateMode(newPref.avgSize, newPref.bucketSize, newPref.bucketVisibility, this.startDate);
                UpdateMetric(newPref.isMetric);
                UpdateColored(newPref.isColored);
                UpdateFitted(newPref.IsFitted);
                UpdateStandard(newPref.IsStandard);
            } else {
                // delta
                var old = preferences;
                // Differences are found by comparing the stored object with the new one. Passing
                // the same instance back after changing its fields finds nothing to update.
                if (old.isBig != newPref.isBig ||
                    old.largeHeight != newPref.largeHeight ||
                    old.smallHeight != newPref.smallHeight) {
                    UpdateSize(newPref.isBig, newPref.largeHeight, newPref.smallHeight);
                }
                if (old.avgSize != newPref.avgSize ||
                    old.bucketSize != newPref.bucketSize ||
                    old.bucketVisibility != newPref.bucketVisibility) {
                    UpdateMode(newPref.avgSize, newPref.bucketSize, newPref.bucketVisibility, this.startDate); 
                }
                if (old.isMetric != newPref.isMetric) {
                    UpdateMetric(newPref.isMetric);
                }
                if(old.isColored != newPref.isColored) {
                    UpdateColored(newPref.isColored);
                }
                // GraphPreferences keeps Fitted and Standard opposite, so one check covers both.
                if (old.IsFitted != newPref.IsFitted) {
                    UpdateFitted(newPref.IsFitted);
                    UpdateStandard(newPref.IsStandard);
                }
            }

            preferences = newPref;
        }

        /// <summary>
        /// Invalidate and ForceLayout make the new height and font scale take effect immediately.
        /// </summary>
        public void UpdateSize(bool isBig, double largeHeight, double smallHeight)
        {
            if (isBig)
            {
                graph.HeightRequest = largeHeight;
                graph.Maker.FontScale = GraphPage.LARGE_HEIGHT_CM / GraphPage.SMALL_HEIGHT_CM;
            }
            else
            {
                graph.HeightRequest = smallHeight;
                graph.Maker.FontScale = 1;
            }
            graph.Invalidate();
            ForceLayout();
        }

        void UpdateLabel()
        {
            string units = Vernacular.Catalog.GetString(graph.Maker.units);
            string title = Vernacular.Catalog.GetString(graph.Maker.DataSource.title);

            if (!string.IsNullOrWhiteSpace(units)) {
                label.Text = string.Format("{0} ({1})", title, units);
            } else {
                label.Text = title;
            }
        }

        public void UpdateColored(bool isColored) {
            graph.Maker.useColoredBars = isColored;
        }

        public void UpdateFitted(bool isFitted) {
            graph.Maker.scaleToVisible = isFitted;
        }

        public void UpdateStandard(bool isStandard) {
            graph.Maker.StandardRanges = isStandard;
        }

        /// <summary>
        /// Builds a fresh data source. When a start date is given, the graph pans to that date's x
        /// position; a null date leaves the default position.
        /// </summary>
        public void UpdateMode(double avgSize, double bucketSize, double bucketVisibility, DateTime? startDate = null)
        {
            graph.Maker.DataSource = factory.CreateDataSource(Tracker, 
                avgSize, 
                bucketSize, 
                bucketVisibility);
            if (startDate.HasValue)
                graph.Maker.panToX(graph.Maker.DataSource.xForDate(startDate.Value));
        }

        /// <summary>
        /// The label is rebuilt because it includes the maker's units.
        /// </summary>
        public void UpdateMetric(bool isMetric)
        {
            graph.Maker.ForceMetric = isMetric;
            UpdateLabel();
        }

        /// <summary>
        /// Drops the data source. UpdateLabel would fail afterwards until UpdateMode runs again.
        /// </summary>
        public void CloseDown() {
            graph.Maker.DataSource = null;
        }
    }
}

/*
 * Builds a grid that shows one tracker's graph with a title label, an optional "Edit Data" button
 * and an optional legend row. The host page is held only through a weak reference, and each event
 * handler and Update method first tries to get it and returns early if it is gone. The constructor
 * lays out the children and hooks the graph's pan, pan-end and tap events to forwarding handlers.
 * It then runs every Update method so the graph picks up the page's current settings. UpdateMode
 * runs before UpdateMetric because the label reads the data source's title.
 */
using Miberio.Graph;
using SelviTro;
using System;
using System.Text;
using Xamarin.Forms;

namespace Miberio
{
    public class GraphChunk : Grid
    {        
        /// <summary>
        /// Held weakly, so this chunk does not by itself keep the page alive.
        /// </summary>
        WeakReference<IGraphCapable> page_;
        public FullInteractionGraphView graph;
        public Label label;
        public Activ8ClickableStackLayout edit_stack;

        /// <summary>
        /// Tracker id string passed to every Factory lookup and to the data-source and
        /// draw-delegate builders.
        /// </summary>
        public string Tracker { get; private set; }
        public GraphChunk(IGraphCapable page, string t, bool staticMode = false)
        {
            page_ = new WeakReference<IGraphCapable>(page);
            Tracker = t;
            
            // Column 0 stretches for the title and graph, and column 1 sizes to the edit button
            // when there is one.
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

            // Row 0 holds the title and edit button, and row 1 holds the graph. A third row is
            // added later when legends exist.
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            graph = new FullInteractionGraphView { HorizontalOptions = LayoutOptions.FillAndExpand };
           
            // Static mode also skips the edit button and legend row below, because both conditions
            // check staticMode.
            if (staticMode)
            {
                graph.Maker.PanDisabled = true;
            }

            label = new Label() { HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Theme.GetTheme().PageTextColor, FontSize = 18 };
            
            Children.Add(label, 0, 0);
            // Arguments are left, right, top and bottom, so the graph spans columns 0–1 in row 1.
            Children.Add(graph, 0, 2, 1, 2);


            if (!staticMode && Factory.IsEditable(Tracker))
            {
                edit_stack = new Activ8ClickableStackLayout() { Orientation = StackOrientation.Horizontal, Padding = 0, Margin = 0, Spacing = 3, VerticalOptions = LayoutOptions.Start };
                var img = new Image { Source = "menu_manual", HeightRequest = 20 };
                edit_stack.Children.Add(img);

                edit_stack.Children.Add(new Label() { Text = Vernacular.Catalog.GetString("Edit Data"), TextColor = Theme.GetTheme().PageHeaderTextColor, FontSize = 18 });

                Children.Add(edit_stack, 1, 0);

                // Turns the graph's selected x into an edit date. A NaN selection leaves the date
                // null. Otherwise the time is dropped and one day added, so a selection anywhere
                // on a day becomes midnight of the following day.
                edit_stack.OnClickEvent += (sender, e) => {
                    var day = graph.Maker.selectedX();
                    DateTime? date = null;

                    if (!Double.IsNaN(day)) {
                        var res = graph.Maker.DataSource.dateForX(day);
                        res = res.Date.AddDays(1);
                        date = res;
                    }
            
                    // For a batch tracker, the prescription is found from the batch id carried in
                    // the tracker string, and its type picks the dose editor.
                    if (Factory.IsBatchTracker(Tracker))
                    {
                        var batch = page.Factory.pr_manager.GetBatchFromGuid(
                        Factory.GetBatchTrackerID(Tracker));

                        var prescription = page.Factory.pr_manager.GetPrescriptionFromBatchGuid(
                        Factory.GetBatchTrackerID(Tracker));
                        page.EditDose(prescription.type, date);
                    }
                    else
                    {
                        // For other trackers, the metadata decides which editor opens. Medications
                        // open the dose editor with their medication type, and everything else
                        // opens the generic editor for this tracker.
                        var info = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(t);
                        if (info.IsMedication)
                            page.EditDose(info.MedicationType, date);
                        else page.Edit(t, date);
                    }
                };
            }

            if (!staticMode && Factory.HasLegends(Tracker))
            {
                var legends = Factory.GetLegends(Tracker);
                
                Grid grid = new Grid();

                // Extra row 2 of the chunk, used only for the legend grid.
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Legends take even columns and 1-unit dividers take the odd columns between them,
                // so 3 legends give 5 columns: legend, divider, legend, divider, legend.
                for (int i = 0; i < legends.Count; i++)
                {
                    if (i > 0)
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 1});
                    }
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                }

                // Legends sit in row 0 only, while the dividers span both rows.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                int count = 0;
                foreach (var legend in legends)
                {
                    StackLayout stackLayout = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };
                    BoxView box = new BoxView() { HeightRequest = 5, BackgroundColor = legend.ColorX, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 0, 0, 5) };
                    Label label = new Label() { Text = legend.Title, FontSize = 14, HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center, TextColor = Color.Black };
                    stackLayout.Children.Add(box);
                    stackLayout.Children.Add(label);

                    if (count > 0)
                    {
                        // Legend n goes at column 2n and its divider just before it at column
                        // 2n−1. For example, legend 2 goes at column 4 with a divider at column 3.
                        int add = count * 2; 
                        BoxView boxView = new BoxView { WidthRequest = 1, BackgroundColor = Theme.GetTheme().DividingBarColor, VerticalOptions = LayoutOptions.FillAndExpand };

                        grid.Children.Add(boxView, add - 1, add, 0, 2);
                    }

                    //Add the stackLayout at every other index
                    int index = count * 2; 
                    grid.Children.Add(stackLayout, index, index + 1, 0, 1);
                    count++; 
                }
                
                // Spans both columns in row 2.
                Children.Add(grid, 0, 2, 2, 3);

            }

            // The draw delegate is set before the Update calls, which then assign the data source
            // and display options.
            graph.Maker.DrawDelegate = page.Factory.CreateDrawDelegate(Tracker);

            graph.Maker.OnPanEvent += OnPanEvent;
            graph.Maker.OnPanEndEvent += OnPanEndEvent;
            graph.Maker.OnTapEvent += OnTapEvent;

            // UpdateMode must come before UpdateMetric because UpdateMetric rebuilds the label
            // from the data source's title.
            UpdateSize();
            UpdateMode();
            UpdateMetric();
            UpdateColored();
            UpdateFitted();
            UpdateStandard();
        }

        ~GraphChunk()
        {

        }
        
        /// <summary>
        /// Pan, pan-end and tap are forwarded to the page only while it is still alive.
        /// </summary>
        private void OnPanEvent(object sender, EventArgs e)
        {
            IGraphCapable page;
            if (!page_.TryGetTarget(out page))
            {
                return;
            }
            page.graphPan(sender);
        }


        private void OnPanEndEvent(object sender, EventArgs e)
        {
            IGraphCapable page;
            if (!page_.TryGetTarget(out page))
            {
                return;
            }
            page.graphPanEnd(sender);
        }

        private void OnTapEvent(object sender, EventArgs e)
        {
            IGraphCapable page;
            if (!page_.TryGetTarget(out page))
            {
                return;
            }
            page.graphTap(sender);
        }

        /// <summary>
        /// Big mode takes the page's large height and scales fonts by the ratio of the large to the
        /// small height constant. Small mode takes the small height with a font scale of 1.
        /// </summary>
        public void UpdateSize()
        {
            IGraphCapable page;
            if (!page_.TryGetTarget(out page))
            {
                return;
            }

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
        }

        /// <summary>
        /// Localizes units and title and shows "title (units)", or the title alone when the units
        /// are blank. It reads DataSource.title, so a data source must already be set.
        /// </summary>
        void UpdateLabel()
        {
            string units = Vernacular.Catalog.GetString(graph.Maker.units);
            string title = Vernacular.Catalog.GetString(graph.Maker.DataSource.title);
            
            if (!string.IsNullOrWhiteSpace(units))
            {
                label.Text = string.Format("{0} ({1})", title, units);
            }
            else
            {
                label.Text = title;
            }           
        }

        /// <summary>
        /// Copies the page's colored-bars setting to the graph maker.
        /// </summary>
        public void UpdateColored()
        {
            IGraphCapable page;
            if (!page_.TryGetTarget(out page))
            {
                return;
            }

            graph.Maker.useColoredBars = page.MainSettings.IsColored;
        }

        /// <summary>
        /// Fitted and Standard come from GraphPreferences-style settings that are kept opposite,
        /// and each is copied separately here.
        /// </summary>
        public void UpdateFitted()
        {
            IGraphCapable page;
            if (!page_.TryGetTarget(out page))
            {
                return;
            }
            graph.Maker.scaleToVisible = page.MainSettings.IsFitted;
        }

        public void UpdateStandard()
        {
            IGraphCapable page;
            if (!page_.TryGetTarget(out page))
            {
                return;
            }
            graph.Maker.StandardRanges = page.MainSettings.IsStandard;
        }

        /// <summary>
        /// Replaces the data source with one built from the page's averaging and bucket settings.
        /// The label is not refreshed here.
        /// </summary>
        public void UpdateMode()
        {
            IGraphCapable page;
            if (!page_.TryGetTarget(out page))
            {
                return;
            }

            graph.Maker.DataSource = page.Factory.CreateDataSource(Tracker,
                                                             page.AvgSize,
                                                             page.BucketSize,
                                                             page.BucketVisibility);
        }

        /// <summary>
        /// After setting ForceMetric, the label is rebuilt from the maker's units.
        /// </summary>
        public void UpdateMetric()
        {
            IGraphCapable page;
            if (!page_.TryGetTarget(out page))
            {
                return;
            }

            graph.Maker.ForceMetric = page.MainSettings.IsMetric;
            UpdateLabel();
        }

        /// <summary>
        /// Drops the data source. UpdateLabel would fail after this until UpdateMode sets a new
        /// one.
        /// </summary>
        public void CloseDown()
        {
            graph.Maker.DataSource = null;
        }        
    }
}

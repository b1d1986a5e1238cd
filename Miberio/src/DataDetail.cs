/*
 * Shows one day's readings for a set of tracker types as a four-column grid, and rebuilds that
 * grid whenever the day or the underlying data changes. The date picker, the prev/next buttons and
 * the data-model notification all clear the cached event set and run the updater. Update reloads
 * the day's events only when that cache is null, then returns an action that builds the grid.
 * Continuous or non-bulk values get a block per event, while bulk non-continuous values are summed
 * per tracker and source under a "Daily Totals" section. Edit buttons push an editor for one event
 * or for the whole day.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DataDetail : StackLayout, IDataSubscriber
	{
        /// <summary>
        /// A non-null data is used as is by the first Update, which does not query the model, so it
        /// should already hold the events for date; passing null makes the first Update load them.
        /// </summary>
        public DataDetail(IList<string> data_types, SelviTro.SortedEventItems data, DateTime date)
        {
            // Resources are assigned before InitializeComponent so that resource lookups made
            // while the XAML loads can find the theme's entries.
            Resources = Theme.GetResourceDictionary();
			InitializeComponent();
            // Update is the callback the updater invokes on each Run; it does the loading and
            // returns the action that rebuilds the view.
            updater_ = new Updater("Data Detail", 20, Update);
            pen_source_ = ImageSource.FromFile("menu_manual");
            data_types_ = data_types;
            data_ = data;

            // Only the calendar day is kept, so the time of day in date never reaches the query
            // window built in Update.
            _date.Date = date.Date;
            _date.Format        = Vernacular.Catalog.GetString("dd-MMM-yy", "Data Detail Date Format");
            _date.HorizontalAlignment = Xamarin.Forms.TextAlignment.Center;
            // The picker cannot offer days after today.
            _date.MaximumDate   = DateTime.Today;
            // The prev/next handlers only move _date.Date; Xamarin.Forms raises DateSelected when
            // Date changes, so the reload runs through the handler below.
            _prev.OnClickEvent += (object sender, EventArgs e) => {
                _date.Date = _date.Date.AddDays (-1);
            };
            _next.OnClickEvent += (object sender, EventArgs e) => {
                _date.Date = _date.Date.AddDays (1);
            };
            // Clearing data_ is what forces Update to query the model again for the newly chosen
            // day instead of redrawing the old events.
            _date.DateSelected += (object sender, DateChangedEventArgs e) => {
                data_ = null;
                updater_.Run();
            };

            // Subscribes this view to data-model notifications, which arrive through DataUpdated;
            // RemoveAction undoes this.
            MessageCenterUtils.DataUpdated(this);
            // The first build is delayed by the animation delay, unlike later runs, which start
            // with no delay argument.
            updater_.Run((int)AnimateDelays.TOTALDELAY);
        }

		/// <summary>
		/// Only changes decides whether to reload; sources, min_date and max_date are ignored.
		/// </summary>
		public void DataUpdated(ISet<string> changes, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // A null change set is treated as "anything may have changed" and always reloads;
            // otherwise at least one changed tracker type must be among those shown.
            if(changes == null || changes.Overlaps(data_types_))
            {
                data_ = null;
                updater_.Run();
            }
        }

        /// <summary>
        /// Each read returns a new delegate; the owner must invoke it to stop DataUpdated callbacks
        /// for this view.
        /// </summary>
        public Action RemoveAction { get { return () => MessageCenterUtils.Unsubscribe(this); } }

        ~DataDetail()
        {}

		public string Title
		{
			get
			{
			    return Vernacular.Catalog.GetString("Data Detail");
			}
		}

		/// <summary>
		/// Loading and building are split: the data query happens when Update itself runs, and the
		/// grid is built only when the returned action runs.
		/// </summary>
		private Action Update()
        {
            if(data_ == null)
            {
                // The window runs from midnight of the chosen day to the next midnight.
                DateTime start = _date.Date.Date;
                DateTime end = start.AddDays (1);
                SortedDictionary<DateTime, SelviTro.SortedEventItems> new_events = CommonApp.CurrentCommonApp.getDataModel().GetEventsForTrackers(data_types_, start, end);
                SelviTro.SortedEventItems sorted_events = null;
                // The result is keyed by day, so the day's events are found under start; a null
                // result or a missing key gives an empty set, so data_ is never null when the
                // action runs.
                if (new_events == null || !new_events.TryGetValue(start, out  sorted_events))
                    sorted_events = new SelviTro.SortedEventItems();
                // Caching the set here means later runs reuse it until a date change or a data
                // notification clears it.
                data_ = sorted_events;
            }
                
            // The action reads the data_ field when it runs, not a copy taken when Update
            // returned.
            return () => {
                // An empty day shows a single centred "No Readings" label instead of a grid.
                if (data_.Count == 0) {
                    _data.Content = new Label()
                    {
                        HorizontalTextAlignment = TextAlignment.Center,
                        Text = Vernacular.Catalog.GetString("No Readings"),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        TextColor = Theme.GetTheme().PageTextColor,
                        FontSize = 18
                    };
                    return;
                }

                var table = new Grid();
                // Rows are only ever appended with Auto height; the returned index is the new last
                // row, so elements appear in the order they are added.
                Func<int> AddRow = () => {
                    table.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = GridLength.Auto
                    });
                    return table.RowDefinitions.Count - 1;
                };
                // Per-tracker total values for bulk trackers.
                var cum_values = new Dictionary<string, CountedEntry>();
                // Collects each distinct source that supplied a bulk, non-continuous value; a
                // non-empty set is what triggers the totals section.
                var sources = new HashSet<string>();

                // Column 0: image
                // Column 1: text
                // Column 2: value
                // Column 3: graphic
                table.ColumnDefinitions.Add(new ColumnDefinition(){Width = new GridLength(32, GridUnitType.Absolute)});
                table.ColumnDefinitions.Add(new ColumnDefinition(){Width = new GridLength(1, GridUnitType.Star)});
                table.ColumnDefinitions.Add(new ColumnDefinition(){Width = GridLength.Auto});
                table.ColumnDefinitions.Add(new ColumnDefinition(){Width = new GridLength(10, GridUnitType.Absolute)});

                // The flag is reset for each event, so after the loop it reflects only the last
                // event in data_.
                bool first_continuous_row=false;
                foreach (var event_data in data_) {
                    // Protection is decided once per event from its source and all its tracker
                    // keys, and it applies to every value of that event.
                    bool protected_event = Protection.IsProtected(event_data.Source, event_data.NumericItems.Keys);
                    first_continuous_row=false;
                    foreach (var digit in event_data.NumericItems) {
                        string type = digit.Key;
                        // Types with no metadata produce no row and no total.
                        MetaData metadata = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(type);
                        if(metadata != null)
                        {
                            // Continuous or not bulk: output a header row for the event, then
                            // one row per value.
                            if (metadata.IsContinuous || !metadata.IsBulk) {
                                // The time and source header is written only once per event,
                                // before its first continuous or non-bulk value; an event holding
                                // only bulk values gets no header and no divider.
                                if (!first_continuous_row) {
                                    // First row will be the event time
                                    first_continuous_row=true;
                                    {
                                        int row = AddRow();
                                        // Grid.Children.Add takes left, right, top and bottom, so
                                        // 0, 2 spans the image and text columns.
                                        table.Children.Add(new Label() {
                                            Text = event_data.StartDate.ToLocalTime().ToString("T"),
                                            TextColor = Theme.GetTheme().PageTextColor,
                                            FontSize = 18
                                        }, 0, 2, row, row+1);
                                        if (!protected_event) {
                                            // Header row also contains a clickable stack with the Edit button.
                                            var click = new Activ8ClickableStackLayout () {
                                                Orientation = StackOrientation.Horizontal,
                                                Padding = new Thickness (0),
                                                Margin = new Thickness (0),
                                                Spacing = 3,
                                                HorizontalOptions = LayoutOptions.End
                                            };
                                            click.Children.Add (new Xamarin.Forms.Image () {
                                                Source = pen_source_,
                                                HeightRequest = 20,
                                            });
                                            click.Children.Add (new Label () {
                                                Text = "Edit",
                                                TextColor = Theme.GetTheme().PageHeaderTextColor,
                                                VerticalTextAlignment = TextAlignment.Center, 
                                                FontSize = 18
                                            });
                                            // Each foreach iteration has its own event_data
                                            // variable, so every Edit button opens the event whose
                                            // row it sits on.
                                            click.OnClickEvent += (object sender, EventArgs e) => {
                                                CommonApp.CurrentCommonApp.Push(new SingleEventEditor(event_data,data_types_), dir:Direction.RightToLeft);
                                            };
                                            // Columns 2 to 4 cover the value and graphic columns,
                                            // so the Edit or "Protected" marker is right-aligned
                                            // across both.
                                            table.Children.Add (click, 2, 4, row, row + 1);
                                        }
                                        else {
                                            table.Children.Add (new Xamarin.Forms.Label() {
                                                Text = "Protected",
                                                TextColor = Theme.GetTheme().PageHeaderTextColor,
                                                VerticalTextAlignment = TextAlignment.Center, 
                                                FontSize = 18,
                                                HorizontalOptions = LayoutOptions.End
                                            }, 2, 4, row, row+1);

                                        }
                                    }
                                    {
                                        int row = AddRow();
                                        table.Children.Add(new Label() {
                                            Text = SourceLabel.GetSourceLabel(event_data.Source),
                                            TextColor = Theme.GetTheme().PageHeaderTextColor,
                                            FontSize = 18
                                        }, 0, 2, row, row + 1);
                                    }
                                }
                                {
                                    // One row per value: icon, localized tracker label and
                                    // formatted value.
                                    int row  = AddRow();
                                    table.Children.Add (new Xamarin.Forms.Image () {
                                        Source = image_cache_.GetImageSource(metadata),
                                        HeightRequest = 32,
                                        Margin = new Thickness(0,0),
                                        VerticalOptions = LayoutOptions.Center
                                    }, 0, 1, row, row+1);
                                    table.Children.Add (new Xamarin.Forms.Label () {
                                        Text = Vernacular.Catalog.GetString (metadata.Label),
                                        Margin = new Thickness(0,0),
                                        TextColor = Theme.GetTheme().PageTextColor,
                                        FontSize = 18,
                                        VerticalTextAlignment = TextAlignment.Center
                                    }, 1, 2, row, row+1);
                                    table.Children.Add (new Label () {
                                        Text = metadata.ToHumanString (digit.Value),
                                        TextColor = Theme.GetTheme().PageHeaderTextColor,
                                        FontSize = 18,
                                        VerticalTextAlignment = TextAlignment.Center
                                    }, 2, 3, row, row+1);
                                }
                            }

                            // Bulk but not continuous.
                            if (!metadata.IsContinuous && metadata.IsBulk) {
                                // Sums are kept per tracker type and then per source. For example,
                                // two events from one source, each with 3 for type T, give
                                // TotalValue 6, two GUIDs in AllEvents and one CountedSource with
                                // Value 6 and both GUIDs.
                                CountedEntry ce = null;
                                if (!cum_values.TryGetValue (type, out ce)) {
                                    ce = new CountedEntry() {
                                        BySource = new Dictionary<string, CountedSource>(),
                                        Tracker = type,
                                        TotalValue = 0,
                                        AllEvents = new List<string>()
                                    };
                                    cum_values [type] = ce;
                                }
                                ce.TotalValue += digit.Value;
                                ce.AllEvents.Add (event_data.Guid);
                                CountedSource cs;
                                if (ce.BySource.TryGetValue (event_data.Source, out cs)) {
                                    cs.Value += digit.Value;
                                    cs.Events.Add (event_data.Guid);
                                } else {
                                    // Protected is taken from the first event seen for this type
                                    // and source and is not updated by later events.
                                    ce.BySource.Add (event_data.Source,
                                        new CountedSource { Protected = protected_event, Value = digit.Value, Events=new HashSet<string>(){event_data.Guid} });
                                }
                                sources.Add(event_data.Source);
                            }
                        }
                    }

                    // A divider follows each event that got a header block, separating it from the
                    // next event.
                    if (first_continuous_row) {
                        // Must have had at least one continuous row, so put in a divider row.
                        int row  = AddRow();
                        table.Children.Add(new BoxView()
                            {
                                HeightRequest = 1,
                                Color = Theme.GetTheme().DividingBarColor,
                                Margin = new Thickness(0, 5, 0, 5)
                            }, 0, 4, row, row+1);
                    }
                }

                if (sources.Count > 0) {
                    // This extra, wider-spaced divider is added only when the last event in data_
                    // wrote a header block.
                    if (first_continuous_row) {
                        first_continuous_row = true;
                        { // Blank row and a divider.
                            int divider_row  = AddRow();
                            table.Children.Add(new BoxView() {
                                Color = Theme.GetTheme().DividingBarColor,
                                HeightRequest = 1,
                                Margin = new Thickness(0, 10, 0, 10)
                            }, 0, 4, divider_row, divider_row + 1);
                        }
                    }

                    var click_cum = new Activ8ClickableStackLayout () {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness (0),
                        Margin = new Thickness (0),
                        Spacing = 3,
                        HorizontalOptions = LayoutOptions.End
                    };
                    click_cum.Children.Add (new Xamarin.Forms.Image () {
                        Source = pen_source_,
                        HeightRequest = 20,
                    });
                    click_cum.Children.Add (new Label () {
                        Text = "Edit",
                        TextColor = Theme.GetTheme().PageHeaderTextColor,
                        VerticalTextAlignment = TextAlignment.Center, 
                        FontSize = 18
                    });
                    click_cum.OnClickEvent += (object sender, EventArgs e) => {
                        // The totals editor gets the whole day's event set and the picked date,
                        // not just the bulk events.
                        CommonApp.CurrentCommonApp.Push(new CountedEventsEditor(data_, _date.Date), dir:Direction.RightToLeft);
                    };

                    // The "Daily Totals" heading and its Edit button share one row placed after
                    // all the per-event blocks.
                    int row = AddRow();
                    table.Children.Add (new Label () {
                        Text = Vernacular.Catalog.GetString ("Daily Totals"),
                        Margin = new Thickness(0,10),
                        TextColor = Theme.GetTheme().PageTextColor,
                        FontSize = 18
                    }, 0, 2, row, row+1);
                    table.Children.Add (click_cum, 2, 4, row, row+1);
                }

                //Now do bulk and not continuous.
                foreach (var s in sources) {
                    // Each source gets its own heading, followed by one row per tracker it
                    // contributed to; sources come out in the HashSet's enumeration order.
                    int row = AddRow();
                    table.Children.Add (new Label () {
                        Text = SourceLabel.GetSourceLabel(s),
                        TextColor = Theme.GetTheme().PageHeaderTextColor,
                        FontSize = 18
                    }, 0, 2, row, row+1);
                    // Walking data_types_ keeps the trackers in the caller's order and leaves out
                    // types that were never given to this view.
                    foreach (var type in data_types_) {
                        CountedEntry e;
                        if(cum_values.TryGetValue(type, out e)) {
                            MetaData metadata = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(type);
                            if (metadata != null) {
                                CountedSource cs;
                                if (e.BySource.TryGetValue (s, out cs)) {
                                    // The row shows this source's own sum, not the total across
                                    // all sources.
                                    var value = metadata.ToHumanString (cs.Value);
                                    int event_row = AddRow ();
                                    table.Children.Add (new Xamarin.Forms.Image() {
                                        Source = image_cache_.GetImageSource(metadata),
                                        HeightRequest = 32,
                                        Margin = new Thickness(0,0),
                                        VerticalOptions = LayoutOptions.Center
                                    }, 0, 1, event_row, event_row + 1);
                                    table.Children.Add (new Xamarin.Forms.Label () {
                                        Text = metadata.Label,
                                        TextColor = Theme.GetTheme().PageTextColor,
                                        FontSize = 18,
                                        VerticalTextAlignment = TextAlignment.Center
                                    }, 1, 2, event_row, event_row + 1);
                                    // The totals use a larger font than the per-event values.
                                    table.Children.Add (new Xamarin.Forms.Label () {
                                        Text = value, 
                                        TextColor = Theme.GetTheme().PageHeaderTextColor,
                                        FontSize = 24,
                                        VerticalTextAlignment = TextAlignment.Center
                                    }, 2, 3, event_row, event_row + 1);
                                        
                                }
                            }
                        }
                    }
                }

                // The finished grid replaces the previous content in one assignment.
                _data.Content = table;
            };
        }

        private class ValueBox {
            public double Value{get; set;}
        }

        /// <summary>
        /// The running sum for one tracker from one source, the GUIDs of the events that fed it,
        /// and the first event's protection state.
        /// </summary>
        private class CountedSource {
            public double Value{get; set;}
            public HashSet<string> Events;
            public bool Protected{get; set;}
        }

        /// <summary>
        /// Totals for one tracker type across all sources, plus a per-source breakdown keyed by
        /// source.
        /// </summary>
        private class CountedEntry {
            public string Tracker{get; set;}
            public Dictionary<string, CountedSource> BySource{get; set;}
            public double TotalValue{get; set;}
            public List<string> AllEvents;
        }

        /// <summary>
        /// Tracker types this view shows; they are used for the query, for filtering notifications
        /// and for ordering the totals.
        /// </summary>
        IList<string>       data_types_;
        ImageSource         pen_source_;
        /// <summary>
        /// Created once per view and reused by every rebuild to get tracker icons.
        /// </summary>
        ImageCache          image_cache_ = new ImageCache();
        Updater             updater_;
        /// <summary>
        /// The events for the displayed day; null means the next Update must query the model again.
        /// </summary>
        SelviTro.SortedEventItems data_;
	}
}

/*
 * Shows tracker readings for a chosen date, or for a run of days ending on that date, as a grid
 * with one block per day, and opens editors from each block. The constructor keeps only the
 * tracker types with real metadata, wires the date picker, arrow buttons and view picker, and
 * subscribes to data-change messages. Each refresh goes through the Updater: UpdateInner fetches
 * the events into daily_data_ and returns an Action that calls constructDisplay, which rebuilds
 * the whole grid from that field. Switching between brief and full view calls constructDisplay
 * directly and reuses the cached data without fetching again.
 */
using SelviTro;
using System.Linq;
using Vernacular;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;

namespace Miberio
{
    public partial class DataDisplay : StackLayout, IDataSubscriber
    {
        /// <summary>
        /// Holds only the requested types whose metadata exists and is not a pseudo tracker. It is
        /// fetched for, matched against change notifications, and passed on to every editor this
        /// view opens.
        /// </summary>
        private List<string> data_types_ = new List<string> { };
        private bool expand_;
        ImageCache image_cache_ = new ImageCache();
        private bool multi_day_;
        /// <summary>
        /// Loaded once and reused as the icon on every Detail and Edit button.
        /// </summary>
        private ImageSource pen_source_;
        /// <summary>
        /// Runs UpdateInner, which fetches the data and hands back the display step as a separate
        /// Action.
        /// </summary>
        private Updater updater_;
        /// <summary>
        /// Written by UpdateInner and read by constructDisplay, so a view toggle redraws whatever
        /// was last fetched.
        /// </summary>
        SortedDictionary<DateTime, SortedEventItems> daily_data_;
        /// <summary>
        /// Number of days requested in multi-day mode.
        /// </summary>
        private readonly int DEFAULT_DAYS = 15;

        // Display by dates required
        // multi_day - if TRUE we fetch DEFAULT_DAYS days of events grouped by day
        //           - if FALSE we fetch only the events for the selected day.
        public DataDisplay(IList<string> types, DateTime? target_date = null, bool multi_day = true, bool brief = true)
        {
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();

            // The name and the value 20 are passed to Updater as they are. UpdateInner is the work
            // it runs.
            updater_ = new Updater("Data Display", 20, UpdateInner);
            pen_source_ = ImageSource.FromFile("menu_manual");

            // A type is dropped if FindMetadata returns null for it or if it is a pseudo tracker.
            // As a result data_types_ may be shorter than types.
            foreach (var typ in types)
            {
                var meta = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(typ, -1);
                if (meta != null && !meta.IsPseudoTracker)
                {
                    data_types_.Add(typ);
                }
            }

            _date.HorizontalAlignment = TextAlignment.Center;
            _date.Date = target_date ?? DateTime.Today;
            _date.Format = Catalog.GetString("dd-MMM-yy", "Data Display Date Format");
            // Stops the picker from offering dates after the current moment, so the next arrow
            // cannot move past today through the picker.
            _date.MaximumDate = DateTime.Now;

            expand_ = !brief;
            multi_day_ = multi_day;

            _full_brief.Items.Add(Catalog.GetString("Brief View"));
            _full_brief.Items.Add(Catalog.GetString("Full View"));
            _full_brief.SelectedIndex = expand_ ? 1 : 0;
            _full_brief.HorizontalAlignment = TextAlignment.Center;

            // Only sets the mode and redraws from daily_data_. The display mode does not change
            // which data is fetched.
            _full_brief.SelectedIndexChanged += (s, e) =>
            {
                if (_full_brief.SelectedIndex == 0)
                {
                    expand_ = false;
                }
                else
                {
                    expand_ = true;
                }
                constructDisplay();
            };

            // Neither arrow handler refreshes directly. Changing _date.Date raises DateSelected,
            // and that handler starts the fetch.
            _prev.OnClickEvent += (s, e) =>
            {
                _date.Date = _date.Date.AddDays(-1); // Don't multiday - we've clicked so we want the previous day.
            };

            _next.OnClickEvent += (s, e) =>
            {
                _date.Date = _date.Date.AddDays(1); // Don't multiday - we've clicked so we want the next day.
            };

            _date.DateSelected += (s, e) =>
            {
                updater_.Run();
            };

            // Handlers
            _add.Clicked += AddAction;

            // Subscribe to updates
            MessageCenterUtils.DataUpdated(this);

            // First display
            updater_.Run((int)AnimateDelays.TOTALDELAY);

        }

        /// <summary>
        /// A null change set forces a refresh. Otherwise the view refreshes only when at least one
        /// changed type is one of data_types_. The sources and the date range are not used.
        /// </summary>
        public void DataUpdated(ISet<string> changes, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            if (changes == null || changes.Overlaps(data_types_))
            {
                updater_.Run();
            }
        }

        /// <summary>
        /// The constructor subscribes this view to messages. The owner must call the returned
        /// Action to unsubscribe it when the view is removed.
        /// </summary>
        public Action RemoveAction
        {
            get
            {
                return () =>
                   {
                       MessageCenterUtils.Unsubscribe(this);
                   };
            }
        }

        ~DataDisplay()
        {
        }

        /// <summary>
        /// Runs the fetch for the current mode and returns the redraw as a closure, so the grid is
        /// built from the daily_data_ that this call stored.
        /// </summary>
        private Action UpdateInner()
        {
            DateTime day = _date.Date.Date;
            DateTime tomorrow = day.AddDays(1);
            // Adding one day and then subtracting one day gives the same midnight as day. For
            // example, 5 Mar becomes 6 Mar and then 5 Mar again.
            DateTime day_end = tomorrow.AddDays(-1);

            if (multi_day_)
            {
                // Multi-day mode passes the midnight after the selected day together with
                // DEFAULT_DAYS.
                daily_data_ = CommonApp.CurrentCommonApp.getDataModel().GetEventsForTrackers(data_types_, tomorrow, DEFAULT_DAYS);
            }
            else
            {
                // Single-day mode passes the selected day's midnight and the following midnight.
                daily_data_ = CommonApp.CurrentCommonApp.getDataModel().GetEventsForTrackers(data_types_, day_end, tomorrow);
            }
            return () =>
            {
                constructDisplay();
            };
        }

        public string Title
        {
            get
            {
                return Catalog.GetString("Data View");
            }
        }

        #region ADD_ACTION

        /// <summary>
        /// Opens EventCreator with a default time. For today it uses the current moment. For any
        /// earlier day it uses one minute before that day ends.
        /// </summary>
        private void AddAction(object sender, EventArgs args)
        {
            DateTime date = _date.Date.ToLocalTime();
            if (PrettyDate.IsToday(date))
            {
                date = DateTime.Now;
            }
            else
            {
                // Worked example: a selected date of 3 Mar becomes 3 Mar 00:00, then 4 Mar 00:00,
                // then 3 Mar 23:59.
                date = date.Date;
                date = date.AddDays(1);
                date = date.AddMinutes(-1);
            }

            CommonApp.CurrentCommonApp.Push(new EventCreator(data_types_, date));
        }

        #endregion ADD_ACTION

        #region ListView

        //
        // Multi-day Events
        //
        // Generally [expand_] is false and we assume a single data type and the source however 
        // if [expand_] is TRUE just try and eshow all the data we can find
        //
        void constructDisplay()
        {
            // With nothing fetched, or an empty result, the grid is replaced by a single "No
            // Readings" label and the type caption is hidden.
            if (daily_data_ == null || daily_data_.Count == 0)
            {
                _data.Content = new Label { HorizontalTextAlignment = TextAlignment.Center, Text = Catalog.GetString("No Readings"), HorizontalOptions = LayoutOptions.FillAndExpand, TextColor = Theme.GetTheme().PageTextColor, FontSize = 18 };
                _datatype.IsVisible = false;
                return;
            }

            Grid result = new Grid();

            List<string> ltypes;
            // Full view lists every type. Brief view lists only the first type in data_types_, and
            // the caption below names that type.
            if (expand_)
            {
                ltypes = new List<string>(data_types_);
            }
            else
            {
                ltypes = new List<string>();
                ltypes.Add(data_types_[0]);
            }

            if (!expand_)
            {
                _datatype.IsVisible = true;
                string typ = Catalog.GetString(CommonApp.CurrentCommonApp.getDataModel().FindMetadata(data_types_[0]).Label);
                _datatype.Text = string.Format(Catalog.GetString("Showing data for {0}"), typ);
            }
            else
            {
                _datatype.IsVisible = false;
            }

            //
            // We display:
            // 
            //  2 x p               |  Total for range
            //  date                |  Some summary data
            // And underneath a block of display in a column 
            //  if we're grouped by one data type
            //          time
            //                      |          detail >
            // if we're grouped by multiple data types
            //          time        | Label
            //                      |          edit >
            // And then a dividing line
            //
            // Each view is QUITE COMPLEX in itelf
            //
            Func<int> IncrementRow = () =>
            {
                // Adds one auto-height row and returns its index. Rows therefore stack in the
                // order this is called.
                result.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                return result.RowDefinitions.Count - 1;
            };

            // Column 0 is a fixed 32-unit icon column, column 1 takes the remaining width, column
            // 2 fits its content, and column 3 is a fixed 10-unit margin.
            result.ColumnDefinitions.Add(new ColumnDefinition { Width = 32 });
            result.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            result.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            result.ColumnDefinitions.Add(new ColumnDefinition { Width = 10 });

            // Grid.Children.Add(view, left, right, top, bottom) takes exclusive right and bottom
            // edges, so each span is added to a start to get the end. In full view the value sits
            // in column 2 and the buttons in columns 2 and 3.
            int columnStart = 0;
            int columnSpacer = 1;
            int columnLabel = 1;
            int columnThingSpan = 1;
            int columnValStart = 2;
            int columnValSpan = 1;
            int columnDateSpan = 2;
            int columnButtonsStart = 2;
            int columnButtonsSpan = 2;
            int numberOfColumns = 4;
            // Brief view shows no type label, which columnLabel = -1 signals. The value widens to
            // columns 1 and 2 and the button takes column 2 only.
            if (!expand_)
            {
                columnStart = 0;
                columnSpacer = 1;
                columnLabel = -1;
                columnThingSpan = 1;
                columnValStart = 1;
                columnValSpan = 2;
                columnButtonsStart = 2;
                columnButtonsSpan = 1;
                numberOfColumns = 4;
            }

            //
            // NOTE it is technically possible that we have 2 tracker summaries of the same type, which would then
            // trigger **two** message summary lines [even if only one is marked as incomplete] 
            //
            foreach (var pair in daily_data_)
            {
                var day = pair.Key;
                var day_data = pair.Value;

                // Days with no events produce no rows at all.
                if (day_data.Count != 0)
                {
                    DaySummary day_summary = new DaySummary(pair.Key,pair.Value);
                    FormattedString datastring = new FormattedString();
                    datastring.Spans.Add(new Span { Text = day.ToString("dd MMM yyyy") });

                    bool needsFullDetail = false;
                    // Only one source, one meta data try to simply construct it.
                    HashSet<string> sources = new HashSet<string>();
                    HashSet<string> events = new HashSet<string>();
                    int rowEdit = -1;
                    int rowSource = -1;
                    bool needsEditing = false;
                    // First pass over the types: it collects the event Guids and source names for
                    // this day, and it notes whether any continuous or non-bulk type needs
                    // per-event editing.
                    foreach (string typ in ltypes)
                    {
                        if (day_summary.TryGetValue(typ, out DaySummary.TrackerSummary summary))
                        {
                            if (summary.Continuous || !summary.Bulk)
                            {
                                needsEditing = true;
                            }
                            foreach (var source_pair in summary.BySource)
                            {
                                events.UnionWith(source_pair.Value.Events);
                                sources.Add(source_pair.Key);
                            }
                        }
                    }

                    // 
                    // NOTE this code conflates two notions - that we have more than
                    // one source for this day's data, and that we have more than one data type for this day's data 
                    // - and we look at how many data *types* for the total sources.
                    // If we had, say, 10:00 Sleep from ThingApp [not editable] and 10:00 Slept from the User
                    // then we would still get 2 entries in the day review, but the top one would use the non editing
                    // arrow.
                    // However conflating the two things greatly simplifies the display logic for what is in the 
                    // end a rarely used mode of viewing data.
                    //
                    if (sources.Count > 1)
                    {
                        needsFullDetail = true;
                    }

                    // There was data from a non-human "Jalrerix" source. That always needs detail.
                    if (day_summary.IsProtected)
                    {
                        needsFullDetail = true;
                    }

                    // Per-event editing is offered directly only when there is exactly one event.
                    // Example: a non-bulk type with two events that day gets the Detail button
                    // instead of Edit.
                    if (needsEditing && events.Count != 1)
                    {
                        needsFullDetail = true;
                    }


                    // Second pass: it adds one summary row per type that has data. Only now are
                    // rows allocated, so a day with no data for any listed type adds nothing to
                    // the grid.
                    foreach (string typ in ltypes)
                    {
                        if (day_summary.TryGetValue(typ, out DaySummary.TrackerSummary summary))
                        {
                            // Set the Row as soon as we have any data for this type
                            if (rowEdit < 0)
                            {
                                // The date and button row is allocated before any summary row, and
                                // the source row only when there is a single source. The order in
                                // a block is date and button, then source, then the summaries,
                                // then the divider.
                                rowEdit = IncrementRow();
                                if (sources.Count == 1)
                                {
                                    rowSource = IncrementRow();
                                }
                            }

                            string summary_value;

                            // A single value is shown when the tracker aggregates or the minimum
                            // equals the maximum. Enumerations with differing values show
                            // "Various". Any other range shows the minimum and maximum on two
                            // lines joined by an arrow.
                            if (summary.Aggregate || summary.Min == summary.Max)
                            {
                                summary_value = summary.Meta.ToHumanString(summary.Min);
                            }
                            else if (summary.Meta.IsEnumeration)
                            {
                                summary_value = Catalog.GetString("Various");
                            }
                            else
                            {
                                summary_value = $"{summary.Meta.ToHumanString(summary.Min)} →\n{summary.Meta.ToHumanString(summary.Max)}";
                            }

                            // Image
                            int rowSummaryThing = IncrementRow();
                            // The type icon goes in column 0 of the summary row.
                            result.Children.Add(
                                new Image { Source = image_cache_.GetImageSource(summary.Meta), HeightRequest = 32, Margin = new Thickness(0, 0), VerticalOptions = LayoutOptions.Center },
                                    columnStart,
                                    columnStart + columnSpacer,
                                    rowSummaryThing,
                                    rowSummaryThing + 1);
                            // Label
                            if (columnLabel >= 0)
                            {
                                // Skipped in brief view, where columnLabel is -1.
                                result.Children.Add(
                                    new Label { Text = Catalog.GetString(summary.Meta.Label), Margin = new Thickness(0, 0), TextColor = Theme.GetTheme().PageTextColor, FontSize = 18, VerticalTextAlignment = TextAlignment.Center },
                                        columnLabel,
                                        columnLabel + columnThingSpan,
                                        rowSummaryThing,
                                        rowSummaryThing + 1);
                            }
                            // Value
                            result.Children.Add(
                                new Label { Text = summary_value, Margin = new Thickness(0, 0), TextColor = Theme.GetTheme().PageHeaderTextColor, FontSize = 24, VerticalTextAlignment = TextAlignment.Center },
                                    columnValStart,
                                    columnValStart + columnValSpan,
                                    rowSummaryThing,
                                    rowSummaryThing + 1);
                        }
                    }
                    // rowEdit stays -1 when no listed type had a summary, and then no date, button
                    // or divider is drawn.
                    if(rowEdit >= 0)
                    { 
                        // Date information
                        result.Children.Add(
                            new Label { FormattedText = datastring, Margin = new Thickness(0, 0), TextColor = Theme.GetTheme().PageTextColor, FontSize = 18, VerticalTextAlignment = TextAlignment.Center },
                                columnStart,
                                columnStart + columnDateSpan,
                                rowEdit,
                                rowEdit + 1);


                        // Edit button.
                        if (needsFullDetail)
                        {
                            // The Detail button is used when there is more than one source,
                            // protected data, or editable data without exactly one event.
                            Activ8ClickableStackLayout full_detail = new Activ8ClickableStackLayout { Orientation = StackOrientation.Horizontal, Padding = 0, Margin = 0, Spacing = 3, HorizontalOptions = LayoutOptions.EndAndExpand };

                            full_detail.Children.Add(new Image { Source = pen_source_, HeightRequest = 20 });
                            full_detail.Children.Add(new Label { Text = Catalog.GetString("Detail"), TextColor = Theme.GetTheme().PageHeaderTextColor, VerticalTextAlignment = TextAlignment.Center, FontSize = 18 });

                            // day and day_data are declared inside the foreach, so each button
                            // captures its own day rather than the last one.
                            full_detail.OnClickEvent += (s, e) =>
                            {
                                // Detail is opened with this row's day.
                                CommonApp.CurrentCommonApp.Push(new DataDetail(data_types_, day_data, day));
                            };

                            result.Children.Add(full_detail, columnButtonsStart, columnButtonsStart + columnButtonsSpan, rowEdit, rowEdit + 1);
                        }
                        else
                        {
                            Activ8ClickableStackLayout more = new Activ8ClickableStackLayout { Orientation = StackOrientation.Horizontal, Padding = 0, Margin = 0, Spacing = 3, HorizontalOptions = LayoutOptions.EndAndExpand };

                            more.Children.Add(new Image { Source = pen_source_, HeightRequest = 20 });
                            more.Children.Add(new Label { Text = Catalog.GetString("Edit"), TextColor = Theme.GetTheme().PageHeaderTextColor, VerticalTextAlignment = TextAlignment.Center, FontSize = 18 });

                            // Keeps only this day's events whose Guid was gathered from the listed
                            // types, in the order of day_data.
                            SortedEventItems events_to_edit = new SortedEventItems();
                            foreach (var n in day_data)
                            {
                                if (events.Contains(n.Guid))
                                {
                                    events_to_edit.Add(n);
                                }
                            }

                            // Reaching this branch means needsFullDetail is false, so either no
                            // listed type needs per-event editing or there is exactly one event.
                            // Only the second case goes to the single-event editor.
                            if (events.Count == 1 & needsEditing)
                            {
                                more.OnClickEvent += (s, e) =>
                                {
                                    // events_to_edit holds exactly one item here, because exactly
                                    // one Guid was collected and it came from this day's events.
                                    CommonApp.CurrentCommonApp.Push(new SingleEventEditor(events_to_edit[0], data_types_));
                                };
                            }
                            else
                            {
                                more.OnClickEvent += (s, e) =>
                                {
                                    // Used for days whose listed types are all bulk and not
                                    // continuous. The whole filtered set and the day are passed.
                                    CommonApp.CurrentCommonApp.Push(new CountedEventsEditor(events_to_edit, day));
                                };
                            }

                            result.Children.Add(more, columnButtonsStart, columnButtonsStart+columnButtonsSpan, rowEdit, rowEdit + 1);
                        }
                        //
                        //
                        // [ sleep icon ] Sleep    6h34
                        //                         7h29
                        //
                        // [ grid     ]  10/11/18  Detail
                        //
                        int rowDividerRow = IncrementRow();
                        // The divider spans all four columns, from 0 up to numberOfColumns, and
                        // closes the day's block.
                        result.Children.Add(
                            new BoxView { HeightRequest = 1, Color = Theme.GetTheme().DividingBarColor, Margin = new Thickness(0, 5) },
                                0,
                                numberOfColumns,
                                rowDividerRow,
                                rowDividerRow + 1);
                    }
                    // rowSource is set only when exactly one source was seen, so sources.First()
                    // is that source. The label covers the icon and stretch columns.
                    if (rowSource >= 0)
                    {
                        // We need to identify the source because it *might* be enough to warrant edit,
                        // for example if it is a non human source, like restricted
                        result.Children.Add(
                            new Label { Text = SourceLabel.GetSourceLabel(sources.First()), TextColor = Theme.GetTheme().PageHeaderTextColor, FontSize = 18 },
                                0,
                                2,
                                rowSource,
                                rowSource + 1);
                    }
                }
            }
            // The new grid replaces all previous content, so each redraw starts again from
            // daily_data_.
            _data.Content = result;
        }
        #endregion
    }
}

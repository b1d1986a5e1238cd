/*
 * Lets the user edit the summed totals of bulk counted trackers across a set of events for one
 * date, then writes the result back as a single event. The constructor sums each qualifying
 * numeric item into counted_totals_, and also into counted_protected_totals_ when its event is
 * protected, and seeds new_values_ from the totals. Each tracker row's GenericEditor reads and
 * writes new_values_ through a Delegate, and SetValue keeps protected trackers at or above their
 * protected total. Removing a row moves its tracker into unpicked_types_, which feeds the picker
 * and is skipped on Save. Save turns new_values_ into amounts above the protected totals, replaces
 * or deletes the unprotected events, and pops the page.
 */
using SelviTro;
using System;
using System.Collections.Generic;
using System.Text;
using Vernacular;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountedEventsEditor : StackLayout
    {
        /// <summary>
        /// Adapter given to each GenericEditor that ties it to one tracker name. The page is held
        /// through a weak reference, so the editor's delegate does not keep it reachable. Once the
        /// page is gone, reads fall back to the default and writes return the value unchanged.
        /// </summary>
        private class Delegate : IEditorDelegate
        {
            private System.WeakReference<CountedEventsEditor> editor_ = null;
            private string tracker_ = null;
            public Delegate(CountedEventsEditor editor, string tracker)
            {
                editor_ = new System.WeakReference<CountedEventsEditor>(editor);
                tracker_ = tracker;
            }
            public double? GetValue(GenericEditor context, double? def = null)
            {
                CountedEventsEditor editor = null;
                if (editor_.TryGetTarget(out editor))
                {
                    return editor.GetValue(tracker_, def);
                }
                return def;
            }

            public double SetValue(GenericEditor context, double value)
            {
                CountedEventsEditor editor = null;
                if (editor_.TryGetTarget(out editor))
                {
                    // Passes back the value after any raise to the protected minimum.
                    return editor.SetValue(tracker_, value);
                }
                return value;
            }

            public void Shutdown()
            {
            }
        }

        /// <summary>
        /// Guids of events that are not protected; Save replaces or deletes these.
        /// </summary>
        private List<string> replace_events_ = new List<string>();
        /// <summary>
        /// Current value for each tracker row, seeded from counted_totals_ and updated by SetValue.
        /// Entries stay after a row is removed, so a row that is added again shows its last value.
        /// </summary>
        private Dictionary<string, double> new_values_ = new Dictionary<string, double>();
        /// <summary>
        /// Tracker names in the same order as the picker items, so a picker index maps to a name
        /// here.
        /// </summary>
        private List<string> picker_trackers_ = new List<string>();
        /// <summary>
        /// Trackers whose rows were removed by the user; Save ignores these.
        /// </summary>
        private List<string> unpicked_types_ = null;
        private ImageCache image_cache_ = new ImageCache();
        /// <summary>
        /// Running sum for one tracker. LastDate and LastVal remember the last overlay reading, so
        /// several overlay readings at the same start time count once, at their largest value.
        /// </summary>
        private class ValueBox
        {
            public double Value { get; set; }
            public DateTime? LastDate { get; set; }
            public double LastVal { get; set; }
        }
        /// <summary>
        /// Totals over all events, protected or not.
        /// </summary>
        Dictionary<string, ValueBox> counted_totals_ = new Dictionary<string, ValueBox>();
        /// <summary>
        /// Totals over protected events only. They are the lower bound in SetValue and are
        /// subtracted in Save, because those events are kept.
        /// </summary>
        Dictionary<string, ValueBox> counted_protected_totals_ = new Dictionary<string, ValueBox>();

        /// <summary>
        /// Date of the edited readings; used in the title and as both start and end of the saved
        /// event.
        /// </summary>
        private DateTime start_date_;
        public CountedEventsEditor(SortedEventItems events, DateTime date)
        {
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();
            start_date_ = date;

            var types = new HashSet<string>();

            foreach (var ev in events)
            {
                // An event counts as protected if Protection says so for its source and keys, or
                // if it comes from an overlay source and carries any overlay type.
                bool protect = Protection.IsProtected(ev.Source, ev.NumericItems.Keys);
                bool overlay = Protection.IsOverlaySource(ev.Source);
                if (!protect)
                {
                    foreach (var kv in ev.NumericItems)
                    {
                        if (Protection.IsOverlayType(kv.Key) && overlay)
                        {
                            protect = true;
                            break;
                        }
                    }
                }
                if (!protect)
                {
                    replace_events_.Add(ev.Guid);
                }

                foreach (var kv in ev.NumericItems)
                {
                    var metadata = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(kv.Key);
                    // Only real, editable, bulk, non-continuous trackers are totalled and get a
                    // row. Other items are ignored here, though their event's guid may still be in
                    // replace_events_.
                    if (metadata != null && metadata.HasEditor && !metadata.IsPseudoTracker && !metadata.IsContinuous && metadata.IsBulk)
                    {
                        ValueBox value;
                        if (!counted_totals_.TryGetValue(kv.Key, out value))
                        {
                            value = new ValueBox();
                            counted_totals_.Add(kv.Key, value);
                        }
                        // Overlay readings at the same start date are merged by keeping the
                        // largest. Values 3 then 5 at one date give 3, then 3 - 3 + 5 = 5; a later
                        // 4 at that date leaves 5; a 2 at a new date makes 7.
                        if (Protection.IsOverlayType(kv.Key) && overlay)
                        {
                            if (value.LastDate != null && value.LastDate == ev.StartDate)
                            {
                                if (kv.Value > value.LastVal)
                                {
                                    value.Value = value.Value - value.LastVal + kv.Value;
                                    value.LastVal = kv.Value;
                                }
                            }
                            else
                            {
                                value.Value += kv.Value;
                                value.LastDate = ev.StartDate;
                                value.LastVal = kv.Value;
                            }
                        }
                        else
                        {
                            // Non-overlay values simply add. Clearing LastDate makes the next
                            // overlay reading add rather than merge with an earlier one.
                            value.Value += kv.Value;
                            value.LastDate = null;
                        }
                        // The same merge rules run again on a separate box, so protected events
                        // build their own totals.
                        if (protect)
                        {
                            if (!counted_protected_totals_.TryGetValue(kv.Key, out value))
                            {
                                value = new ValueBox();
                                counted_protected_totals_.Add(kv.Key, value);
                            }
                            if (Protection.IsOverlayType(kv.Key) && overlay)
                            {
                                if (value.LastDate != null && value.LastDate == ev.StartDate)
                                {
                                    if (kv.Value > value.LastVal)
                                    {
                                        value.Value = value.Value - value.LastVal + kv.Value;
                                        value.LastVal = kv.Value;
                                    }
                                }
                                else
                                {
                                    value.Value += kv.Value;
                                    value.LastDate = ev.StartDate;
                                    value.LastVal = kv.Value;
                                }
                            }
                            else
                            {
                                value.Value += kv.Value;
                                value.LastDate = null;
                            }
                        }
                        types.Add(kv.Key);
                    }
                }
            }

            // The warning lists each protected total with its label. It is shown only when at
            // least one of those trackers has metadata.
            _warning.IsVisible = false;
            if (counted_protected_totals_.Count > 0)
            {
                bool found = false;
                var builder = new System.Text.StringBuilder();
                builder.AppendFormat(Catalog.GetString("This data includes"));
                foreach (var protect in counted_protected_totals_)
                {
                    var metadata = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(protect.Key);
                    if (metadata != null)
                    {
                        builder.AppendFormat(" {0} {1},", metadata.ToHumanString(protect.Value.Value), metadata.Label);
                        found = true;
                    }
                }
                if (found)
                {
                    builder.AppendFormat(Catalog.GetString(" which are protected and cannot be edited.  You can increase these values but not reduce them below these limits."));
                    _warning.IsVisible = true;
                    _warning.Text = builder.ToString();
                }
            }

            foreach(var type in types)
            {
                // Each tracker starts at its full total, protected part included; Save later
                // subtracts that part.
                new_values_.Add(type, counted_totals_[type].Value);
            }

            // Starts empty because every tracker found already has a row, so the picker only ever
            // offers rows the user removed.
            unpicked_types_ = new List<string>();

            _done.Clicked += Save;
            _add.OnClickEvent += AddPicked;
            foreach (var type in types)
            {
                Add(type);
            }
            _title.Text = string.Format(Catalog.GetString("This will replace the data in these readings from {0:d}."), start_date_);
            // With nothing unpicked yet, this hides the picker and add button.
            UpdatePicker();
        }

        public string Title
        {
            get
            {
                return Catalog.GetString("Edit Data");
            }
        }

        private void UpdatePicker()
        {
            // With nothing unpicked, the picker, add button and container are hidden, and the
            // lists are left as they were.
            if (unpicked_types_.Count == 0)
            {
                _tracker.IsVisible = false;
                _add.IsVisible = false;
                _tracker_container.IsVisible = false;
                return;
            }

            _tracker.Items.Clear();
            picker_trackers_.Clear();
            // Only trackers with metadata and an editor are offered. picker_trackers_ is rebuilt
            // alongside the items so their indexes match.
            foreach (var name in unpicked_types_)
            {
                var data = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(name);
                if(data != null && data.HasEditor)
                {
                    picker_trackers_.Add(name);
                    _tracker.Items.Add(Catalog.GetString(data.Label));
                }
            }

            _tracker_container.IsVisible = true;
            _tracker.SelectedIndex = 0;
            _tracker.IsVisible = true;
            _add.IsVisible = true;
        }

        /// <summary>
        /// Returns the edited value, or def when the tracker has no entry.
        /// </summary>
        public double? GetValue(string tracker, double? def)
        {
            double v = 0;
            if (!new_values_.TryGetValue(tracker, out v))
            {
                return def;
            }
            return v;
        }

        public double SetValue(string tracker, double value)
        {
            ValueBox counted = null;
            // Protected trackers cannot go below their protected total: with a total of 10, asking
            // for 4 stores and returns 10.
            if (counted_protected_totals_.TryGetValue(tracker, out counted) && value < counted.Value)
            {
                value = counted.Value;
            }
            // Remove then Add overwrites any existing entry for the tracker.
            new_values_.Remove(tracker);
            new_values_.Add(tracker, value);
            return value;
        }

        /// <summary>
        /// Moves the selected tracker out of the unpicked list and gives it a row again; its
        /// earlier value in new_values_ is reused.
        /// </summary>
        public void AddPicked(object sender, EventArgs args)
        {
            int selected = _tracker.SelectedIndex;
            if (selected >= 0 && selected < picker_trackers_.Count)
            {
                var picked = picker_trackers_[selected];
                unpicked_types_.RemoveAt(selected);
                Add(picked);
            }
            UpdatePicker();
        }

        public void Save(object sender, EventArgs args)
        {
            Dictionary<string, object> changes = new Dictionary<string, object>();
            foreach (var kvp in new_values_)
            {
                // Removed rows are skipped, so they produce no change.
                if (!unpicked_types_.Contains(kvp.Key))
                {
                    double value = kvp.Value;
                    ValueBox protect = null;
                    if (counted_protected_totals_.TryGetValue(kvp.Key, out protect))
                    {
                        // Protected events stay in place, so only the amount above them is
                        // written: a protected total of 10 edited to 15 gives 5.
                        value -= protect.Value;
                    }
                    // Zero amounts are dropped, so a protected tracker left at its minimum adds
                    // nothing.
                    if (value != 0)
                    {
                        changes.Add(kvp.Key, value);
                    }
                }
            }

            // With no unprotected events nothing is replaced, and a new event is written only when
            // there is a change.
            if (replace_events_ == null || replace_events_.Count == 0)
            {
                if (changes.Count > 0)
                {
                    CommonApp.CurrentCommonApp.getDataModel().SetData(SourceName.Application, Guid.NewGuid(), start_date_, start_date_, null, changes, true);
                }
            }
            else
            {
                // With one unprotected event, its guid goes to SetData, where the other branches
                // pass null.
                if (replace_events_.Count == 1)
                {
                    CommonApp.CurrentCommonApp.getDataModel().SetData(SourceName.Application, Guid.NewGuid(), start_date_, start_date_, replace_events_[0], changes, true);
                }
                else
                {
                    // Several unprotected events are deleted first, then one new event holds all
                    // the changes.
                    CommonApp.CurrentCommonApp.getDataModel().DeleteEvents(replace_events_);
                    CommonApp.CurrentCommonApp.getDataModel().SetData(SourceName.Application, Guid.NewGuid(), start_date_, start_date_, null, changes, true);
                }
            }
            CommonApp.CurrentCommonApp.Pop();
        }

        /// <summary>
        /// Builds one tracker row: an icon, a label, a Remove link and the tracker's own editor
        /// bound through a Delegate. Metadata is used without a null check; callers pass only
        /// trackers whose metadata was found earlier.
        /// </summary>
        private void Add(string tracker)
        {
            var metadata = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(tracker);
            GenericEditor editor = metadata.Editor();
            editor.CustomBGColor = Theme.GetTheme().InputBoxBGColor;
            editor.CustomTextColor = Theme.GetTheme().InputBoxTextColor;
            editor.SetDelegate(new Delegate(this, tracker), true);


            var label = new Label()
            {
                Text = Catalog.GetString(metadata.Label),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = Theme.GetTheme().PageTextColor,
                FontSize = 16,
                Margin = new Thickness(0, 15, 0, 0),
                HeightRequest = 32,
                VerticalTextAlignment = TextAlignment.Center
            };
            var remove_label = new Activ8ClickableLabel()
            {
                Text = Catalog.GetString("Remove"),
                HorizontalOptions = LayoutOptions.End,
                TextColor = Theme.GetTheme().PageHeaderTextColor,
                FontSize = 16,
                Margin = new Thickness(0, 15, 0, 0),
                HeightRequest = 32,
                VerticalTextAlignment = TextAlignment.Center
            };
            var image = new Image()
            {
                Source = image_cache_.GetImageSource(metadata),
                HeightRequest = 32,
                VerticalOptions = LayoutOptions.End
            };
            var block = new StackLayout() { HorizontalOptions = LayoutOptions.FillAndExpand };
            var top = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            top.Children.Add(image);
            top.Children.Add(label);
            top.Children.Add(remove_label);
            block.Children.Add(top);
            block.Children.Add(editor);
            // Removing puts the tracker at the front of the unpicked list, drops the row and
            // refreshes the picker. Its value in new_values_ is kept.
            remove_label.OnClickEvent += delegate (object s, EventArgs e)
            {
                unpicked_types_.Insert(0, tracker);
                _data.Children.Remove(block);
                UpdatePicker();
            };
            _data.Children.Add(block);
        }
    }
}

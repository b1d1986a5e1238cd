/*
 * Builds an editing panel for one event's numeric tracker values and writes the edited set back as
 * a replacement of that event. The constructor splits the source values into hidden ones, which
 * are kept unchanged, and editable ones, which each get an editor block through Add. Each editor
 * reads and writes its value through a per-tracker Delegate into new_values_. The picker offers
 * the remaining available types, and a block's Remove link sends its type back to the picker. Save
 * merges the hidden values with the non-zero values of shown trackers, while Delete asks for
 * confirmation before removing the event.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Vernacular;
using SelviTro;

using Debug = System.Diagnostics.Debug;

namespace Miberio
{
	public partial class SingleEventEditor : StackLayout
	{
		// The source event to edit
		EventItem source_event_;

		/// <summary>
		/// Types with no editor block on screen; Save leaves out any key still listed here, even if
		/// new_values_ holds a value for it.
		/// </summary>
		List<string> unpicked_types_;
		/// <summary>
		/// Parallel to _tracker.Items: picker row i maps to picker_trackers_[i]. Types without
		/// editor metadata are skipped, so indices can differ from unpicked_types_.
		/// </summary>
		List<string> picker_trackers_ = new List<string>();

		/// <summary>
		/// Current values of editable trackers, keyed by tracker name; written by the editors'
		/// delegates.
		/// </summary>
		Dictionary<string, double> new_values_ = new Dictionary<string, double>();
		/// <summary>
		/// Values the user cannot edit here; Save copies them back unchanged.
		/// </summary>
		Dictionary<string, double> hidden_values_ = new Dictionary<string, double> ();

		ImageCache image_cache_ = new ImageCache();

		public SingleEventEditor(EventItem source, IList<string> available_types)
		{
			// I don't know why this is needed..
			Resources = Theme.GetResourceDictionary();

			InitializeComponent();
			source_event_ = source;
			unpicked_types_ = new List<string>(available_types);

			var new_types = new List<string> ();
			// Remove table entries we won't handle
			foreach (var kvp in source_event_.NumericItems)
			{
				MetaData meta_type = CommonApp.CurrentCommonApp.getDataModel ().FindMetadata (kvp.Key, -1);
				// A value is hidden if it has no metadata, has no editor, is a pseudo tracker, or
				// is bulk and not continuous.
				if (meta_type == null || !meta_type.HasEditor || meta_type.IsPseudoTracker ||
					// Non point-data is stuff that was uploaded from elsewhere. The user doesn't
					// have a way to update these trackers on the phone.
				    ((!meta_type.IsContinuous) && meta_type.IsBulk))
				{
					hidden_values_.Add (kvp.Key, kvp.Value);
				}
				else
				{
					new_types.Add (kvp.Key);
					new_values_.Add (kvp.Key, kvp.Value);
					if (unpicked_types_.Contains (kvp.Key))
						unpicked_types_.Remove (kvp.Key);
				}
			}

			_done.Clicked += Save;
			_delete.Clicked += Delete;
			_add.OnClickEvent += AddPicked;

			// Blocks are built only after new_values_ is filled, so each editor's delegate reads
			// the existing value.
			foreach (var t in new_types)
				Add (t);

			_title.Text = string.Format (Catalog.GetString ("This will replace the data in this reading from {0:d}."), source.StartDate.ToLocalTime().Date);
			UpdatePicker ();
		}

	    ~SingleEventEditor()
	    {            
            Debug.WriteLine("SingleEventEditor! destructor!  Whee!");
	    }

        public string Title
        {
            get
            {
                return Catalog.GetString("Edit Data");
            }
        }

		void UpdatePicker()
		{
			// With nothing left to add, the picker, its Add button and their container are hidden.
			if (unpicked_types_.Count == 0)
			{
				_tracker.IsVisible = false;
				_add.IsVisible = false;
				_tracker_container.IsVisible = false;
			}
			else
			{
				_tracker.Items.Clear ();
				picker_trackers_.Clear ();
				foreach (var t in unpicked_types_)
				{
					MetaData meta_type = CommonApp.CurrentCommonApp.getDataModel ().FindMetadata (t, -1);
					if (meta_type != null && meta_type.HasEditor)
					{
						picker_trackers_.Add (t);
						_tracker.Items.Add (Catalog.GetString (meta_type.Label));
					}
				}
				_tracker_container.IsVisible = true;
				// Selects the first row. If every unpicked type lacked an editor, the list is
				// empty, and the bounds check in AddPicked makes Add do nothing.
				_tracker.SelectedIndex = 0;
				_tracker.IsVisible = true;
				_add.IsVisible = true;
			}
		}

		public double? GetValue(string tracker, double? def)
		{
			double val;
			if (!new_values_.TryGetValue (tracker, out val))
				return def;
			else
				return val;
		}

		/// <summary>
		/// Overwrites any earlier value for the tracker and returns the stored value to the calling
		/// editor.
		/// </summary>
		public double SetValue(string tracker, double value)
		{
			new_values_.Remove (tracker);
			new_values_.Add (tracker, value);
			return value;
		}

		public void AddPicked(object sender, EventArgs args)
		{
			var sel = _tracker.SelectedIndex;
			// Guards against no selection (-1) or an index past the current picker list.
			if (sel >= 0 && sel < picker_trackers_.Count)
			{
				var t = picker_trackers_ [sel];
				unpicked_types_.Remove (t);
				Add (t);
			}

			UpdatePicker ();
		}

		public void Save(object sender, EventArgs args)
		{
			// create dictionary of values.
			var dict = new Dictionary<string, object>();
			// copy hidden values first
			foreach (var kvp in hidden_values_)
				dict.Add (kvp.Key, kvp.Value);
			// Add values that will (hopefully) be picker-selected dynamically in the future
			foreach (var kvp in new_values_)
			{
				// For example, with new_values_ {A:3, B:0, C:5} and C removed back to the picker,
				// only A:3 is added beside the hidden values. B is dropped as zero and C as
				// unpicked.
				if (!unpicked_types_.Contains (kvp.Key))
				{
					var val = kvp.Value;
					if (val != 0d)
						dict.Add (kvp.Key, val);
				}
			}

			// Make a replacement version of the source object
			CommonApp.CurrentCommonApp.getDataModel().SetData(SourceName.Application, Guid.NewGuid(),
				source_event_.StartDate, source_event_.EndDate, source_event_.Guid, dict);
		
			// But we're not done with this editor, so pull it manually instead of using the convenience function
			CommonApp.CurrentCommonApp.Pop();
		}

		public void Delete(object sender, EventArgs args)
		{
			// Disabled so a second tap cannot open another prompt; it is re-enabled only if the
			// user cancels.
			_delete.IsEnabled = false;
			// Confirm with the user that they really want to delete this event
			Device.BeginInvokeOnMainThread (async () => {
				if (!await CommonApp.CurrentCommonApp.DisplayAlert2 (Catalog.GetString ("Delete Reading"), 
						Catalog.GetString ("Are you sure you wish to delete this data?\n\nProtected values will not be deleted."), 
						Catalog.GetString ("Delete"), Catalog.GetString("Cancel")))
				{
					_delete.IsEnabled = true;
				}
				else
				{
					CommonApp.CurrentCommonApp.getDataModel ().DeleteEvent (source_event_.Guid, -1, null);
					CommonApp.CurrentCommonApp.PopDirect ();
				}
			});
		}

		/// <summary>
		/// Links one GenericEditor to one tracker key. It holds the editor page only weakly, so
		/// when the page is gone reads return the default and writes return the value unchanged.
		/// </summary>
		class Delegate : IEditorDelegate
		{
			WeakReference<SingleEventEditor> editor_;
			string tracker_;

			public Delegate(SingleEventEditor editor, string tracker)
			{
				editor_ = new WeakReference<SingleEventEditor> (editor);
				tracker_ = tracker;
			}

			public double? GetValue(GenericEditor context, double? def)
			{
				SingleEventEditor editor;
				if (editor_.TryGetTarget (out editor))
				{
					return editor.GetValue (tracker_, def);
				}
				else
					return def;
			}

			public double SetValue(GenericEditor context, double value)
			{
				SingleEventEditor editor;
				if (editor_.TryGetTarget (out editor))
				{
					return editor.SetValue (tracker_, value);
				}
				else
					return value;
			}

			public void Shutdown()
			{}
		}

		void Add(string tracker)
		{
			var meta_type = CommonApp.CurrentCommonApp.getDataModel ().FindMetadata (tracker, -1);
			var editor = meta_type.Editor ();
			editor.CustomBGColor = Theme.GetTheme ().PageLabelBGColor;
			editor.CustomTextColor = Theme.GetTheme ().PageTextColor;
			editor.SetDelegate (new Delegate (this, tracker), true);

			var label = new Label {
				Text = Catalog.GetString(meta_type.Label),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				TextColor = Theme.GetTheme().PageTextColor,
				FontSize = 16,
				Margin = new Thickness(0, 15, 0, 0),
				HeightRequest = 32,
				VerticalTextAlignment = TextAlignment.Center
			};

			var remove = new Activ8ClickableLabel{ 
				Text = Catalog.GetString("Remove"),
				HorizontalOptions = LayoutOptions.End,
				TextColor = Theme.GetTheme().PageHeaderTextColor,
				FontSize = 16,
				Margin = new Thickness(0, 15, 0, 0),
				HeightRequest = 32,
				VerticalTextAlignment = TextAlignment.Center
			};

			var icon = new Image {
				Source = image_cache_.GetImageSource(meta_type),
				HeightRequest = 32,
				VerticalOptions = LayoutOptions.End
			};

			var block = new StackLayout {
				Children = { new StackLayout {
						Orientation = StackOrientation.Horizontal,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = { icon, label, remove }
					},
					editor,
				},
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			// Puts the type first in the picker and removes its block. Its value stays in
			// new_values_, so adding the type back restores it, but Save skips it while it is
			// unpicked.
			remove.OnClickEvent += (object s, EventArgs e) => {
				unpicked_types_.Insert(0, tracker);
				_data.Children.Remove(block);
				UpdatePicker ();
			};

			_data.Children.Add (block);
		}
	}
}

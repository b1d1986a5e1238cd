/*
 * Builds a form for entering one new event record with values for several trackers at a chosen
 * date and time. The constructor sorts the allowed tracker types by their metadata into editors
 * shown at once and types offered in a picker. Adding from the picker or pressing Remove moves a
 * type between those two groups and rebuilds the picker. Each editor reads and writes its number
 * through a Delegate into new_values_. Save writes the nonzero values of the trackers still shown
 * as a single record, then closes the page on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace Miberio
{
	public partial class EventCreator : StackLayout
	{
		/// <summary>
		/// Tracker types offered in the picker rather than shown as editors; its order matches
		/// tracker_keys_ because both only hold types with metadata and an editor.
		/// </summary>
		List<string> unpicked_types_;

		/// <summary>
		/// Values typed so far, keyed by tracker type and boxed as double; entries stay here after
		/// their editor is removed.
		/// </summary>
		private Dictionary<string, object> new_values_ = new Dictionary<string, object>();
		/// <summary>
		/// Tracker type for each picker item, at the same index.
		/// </summary>
		private List<string> tracker_keys_ = new List<string>();
		private ImageCache image_cache_ = new ImageCache();

		public EventCreator(IList<string> allowed_typesx, DateTime? target_date = null)
		{
			Resources = Theme.GetResourceDictionary();
			InitializeComponent();

			DateTime target = target_date ?? DateTime.Now;

			List<string> alloweds = new List<string>();
			unpicked_types_ = new List <string>();

			// Types without metadata, without an editor, or marked as pseudo trackers are dropped.
			// Each remaining type's IsNotEditedByDefault is rewritten here on the shared metadata
			// object. For example, with ["Height", "Steps"] where both labels match their names:
			// Height is shown, and Steps then goes to the picker because "Height" is already
			// shown.
			foreach (var tracker_type in allowed_typesx)
			{
				MetaData metadata = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(tracker_type);
				if ( metadata != null && metadata.HasEditor && ! metadata.IsPseudoTracker )
				{
					bool s = false;

					// Types that view height data go to the picker once "Weight" is already shown,
					// which sets s.
					if ( metadata.viewingHeightData )
					{
						if ( alloweds.Contains("Weight") )
						{
							metadata.IsNotEditedByDefault = true;
							s = true;
						}
						else
						{
							metadata.IsNotEditedByDefault = false;
						}
					}

					if ( ! alloweds.Contains("Height") && metadata.Label == "Height" && ! s )
					{
						metadata.IsNotEditedByDefault = false;
					}

					if ( alloweds.Contains("Height") && metadata.Label != "Height" )
					{
						if ( ! s )
						{
							metadata.IsNotEditedByDefault = true;
						}
						else
						{
							metadata.IsNotEditedByDefault = false;
						}
					}

					if ( ! alloweds.Contains("Height") && metadata.Label != "Height" )
					{
						metadata.IsNotEditedByDefault = false;
					}

					// The flag decides where the type goes: the picker or an editor shown at once.
					if ( metadata.IsNotEditedByDefault )
					{
						unpicked_types_.Add(tracker_type);
					}
					else
					{
						alloweds.Add(tracker_type);
					}
				}
			}

			// Setting the maximum to now keeps the date picker from choosing a future day.
			_date.MaximumDate = DateTime.Now;
			_date.Date = target.Date;
			_time.Time = target.TimeOfDay;
			_date.Format = Vernacular.Catalog.GetString("dd-MMM-yy", "Event Creator Date Format");

			_done.Clicked += this.Save;
			_add.OnClickEvent += this.AddPicked;

			foreach (var tracker in alloweds)
			{
				Add(tracker);
			}

			UpdatePicker();
		}

		~EventCreator()
		{
		}

		private void UpdatePicker()
		{
			// With nothing left to offer, the picker and its add button are hidden instead of
			// being rebuilt.
			if ( unpicked_types_.Count == 0 )
			{
				_tracker.IsVisible = false;
				_add.IsVisible = false;
				return;
			}

			_tracker.Items.Clear();
			tracker_keys_.Clear();

			foreach (var unpicked_type in unpicked_types_)
			{
				MetaData metadata = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(unpicked_type);
				if ( metadata != null && metadata.HasEditor )
				{
					tracker_keys_.Add(unpicked_type);
					_tracker.Items.Add(Vernacular.Catalog.GetString(metadata.Label));
				}
			}

			// Preselects the first entry so that AddPicked has a valid index.
			_tracker.SelectedIndex = 0;
			_tracker.IsVisible = true;
			_add.IsVisible = true;
		}

		// delegates

		public double? GetValue(string tracker, double? def)
		{
			object v;
			if ( ! new_values_.TryGetValue(tracker, out v) )
			{
				return def;
			}

			// Values are only stored by SetValue as double, so the cast recovers them.
			return (double?) v;
		}

		public double SetValue(string tracker, double value)
		{
			// Removing first lets a repeated value replace the old one rather than throw on a
			// duplicate key.
			new_values_.Remove(tracker);
			new_values_.Add(tracker, value);
			return value;
		}

		// handlers

		class Delegate : IEditorDelegate
		{
			/// <summary>
			/// A weak reference, so an editor holding this delegate does not keep the creator
			/// alive.
			/// </summary>
			private WeakReference<EventCreator> editor_;
			private string tracker_;

			public Delegate(EventCreator editor, string tracker)
			{
				editor_ = new WeakReference<EventCreator>(editor);
				tracker_ = tracker;
			}

			public double? GetValue(GenericEditor context, double? def)
			{
				EventCreator editor;
				if ( editor_.TryGetTarget(out editor) )
				{
					return editor.GetValue(tracker_, def);
				}

				// Once the creator is gone, 0.0 is returned rather than def.
				return 0.0;
			}

			public double SetValue(GenericEditor context, double value)
			{
				EventCreator editor;
				if ( editor_.TryGetTarget(out editor) )
				{
					return editor.SetValue(tracker_, value);
				}

				return value;
			}

			public void Shutdown() {}
		}

		public void AddPicked(object sender, EventArgs args)
		{
			var i = _tracker.SelectedIndex;
			if ( i >= 0 && i < tracker_keys_.Count )
			{
				string tracker = tracker_keys_[i];
				// The same index selects the key and the entry removed from unpicked_types_.
				unpicked_types_.RemoveAt(i);
				Add(tracker);
			}

			UpdatePicker();
		}

		public void Save(object sender, EventArgs args)
		{
			// Returns while a confirmation is already showing, which stops a second record from
			// being saved.
			if ( _done.IsConfirming )
				return; // already saving

			Dictionary<string, object> saved_values = new Dictionary<string, object>();

			foreach (KeyValuePair<string, object> kvp in new_values_)
			{
				// Skips zero values and trackers moved back to the picker, because their old
				// values remain in new_values_.
				if ( (double)kvp.Value != 0 && ! unpicked_types_.Contains(kvp.Key) )
				{
					saved_values.Add(kvp.Key, kvp.Value);
				}
			}

			// Combines the chosen day with the chosen time of day.
			DateTime date = _date.Date.Add(_time.Time);

			// The record gets a new Guid, and its start and end are both the chosen moment.
			CommonApp.CurrentCommonApp.getDataModel().SetData(SelviTro.SourceName.Application, Guid.NewGuid(),
			    date, date, null, saved_values, true);

			_done.ShowConfirmation(Pop());
		}

		private void Add(string tracker)
		{
			// Only called with types whose metadata was found and has an editor, so md is not
			// checked for null.
			MetaData md = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(tracker);

			var editor = md.Editor();
			editor.CustomBGColor = Theme.GetTheme().InputBoxBGColor;
			editor.CustomTextColor = Theme.GetTheme().InputBoxTextColor;
			editor.SetDelegate(new Delegate(this, tracker), true);

			Label name = new Label {
				Text = Vernacular.Catalog.GetString(md.Label),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				TextColor = Theme.GetTheme().PageTextColor,
				FontSize = 16,
				Margin = new Thickness(0, 15, 0, 0),
				HeightRequest = 32,
				VerticalTextAlignment = TextAlignment.Center
			};

			Activ8ClickableLabel remove = new Activ8ClickableLabel {
				Text = Vernacular.Catalog.GetString("Remove"),
				HorizontalOptions = LayoutOptions.End,
				TextColor = Theme.GetTheme().PageHeaderTextColor,
				FontSize = 16,
				Margin = new Thickness(0, 15, 0, 0),
				HeightRequest = 32,
				VerticalTextAlignment = TextAlignment.Center
			};

			Image icon = new Image {
				Source = image_cache_.GetImageSource(md),
				HeightRequest = 32,
				VerticalOptions = LayoutOptions.End,
			};

			StackLayout block = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = {
					new StackLayout {
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Orientation = StackOrientation.Horizontal,
						Children = { icon, name, remove }
					},
					editor
				}
			};

			remove.OnClickEvent += delegate {
				// Inserting at index 0 lists the removed tracker first in the picker.
				unpicked_types_.Insert(0, tracker);
				_data.Children.Remove(block);
				UpdatePicker();
			};

			_data.Children.Add(block);
		}

		private Action Pop()
		{
			// The returned action is passed to ShowConfirmation. It queues the page pop on the
			// main thread, so it can run from any thread.
			return new Action(() => {
				Device.BeginInvokeOnMainThread(() => {
					CommonApp.CurrentCommonApp.Pop();
				});
			});
		}
	}
}

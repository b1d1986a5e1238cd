/*
 * Shows one row per custom, non-hidden tracker with its icon, label and the value for the chosen
 * day, coloured by the tracker's ragColor. The constructor wires the date picker and prev/next
 * buttons, records which trackers to watch, subscribes for data changes and then calls Update.
 * Update runs on construction, on any date change and on matching DataUpdated notices. After a
 * fixed delay it rebuilds every row on the main thread. Tapping a row pushes that tracker's editor
 * for the selected date.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime;
using Vernacular;
using NGraphics;
using SelviTro;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace Miberio
{
	/// <summary>
	/// 
	/// Display a summary of today's input for all custom trackers with a 'Summary' flag set.
	/// 
	/// </summary>
	public partial class CustomSummary : StackLayout, IDataSubscriber
	{
		DataModel model_;

		/// <summary>
		/// Filled once in the constructor with the same filter Update uses. DataUpdated tests
		/// change sets against it, so trackers that become visible later are not in it.
		/// </summary>
		private HashSet<string> tracker_list_ = new HashSet<string>();

		public CustomSummary(DateTime? target_date = null) : base()
		{
			Resources = Theme.GetResourceDictionary ();

			InitializeComponent();

			model_ = CommonApp.CurrentCommonApp.getDataModel();

			_date.Date = target_date ?? DateTime.Today;
			_date.Format = Catalog.GetString("D");
			_date.HorizontalAlignment = TextAlignment.Center;
			// The picker itself cannot choose a day after today.
			_date.MaximumDate = DateTime.Today;
			_prev.OnClickEvent += delegate {
				_date.Date = _date.Date.AddDays(-1);
			};
			_next.OnClickEvent += delegate {
				_date.Date = _date.Date.AddDays(1);
			};
			// Both buttons only change _date.Date and rely on this handler for the refresh.
			_date.DateSelected += (sender, e) => {
				Update ();
			};


			foreach (var md in CommonApp.CurrentCommonApp.getDataModel().GetMetadata()) {
				if (md.Value.IsCustom && !md.Value.IsHidden) {
					tracker_list_.Add (md.Value.Tracker);
				}
			}

			// This subscription is only released through RemoveAction.
			MessageCenterUtils.DataUpdated (this);
			Update ();
		}

		// DataSubscriber
		public void DataUpdated(ISet<string> changes, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// Null changes means an unknown change set, so the view always refreshes.
			if (changes == null || changes.Overlaps(tracker_list_)) { // or any of the custom ones ...
				Update ();
			}
		}


		/// <summary>
		/// Returns a callback for the owner to run when the view is discarded, so that it stops
		/// receiving notifications.
		/// </summary>
		public System.Action RemoveAction
		{
			get {
				return () => {
					MessageCenterUtils.Unsubscribe(this);
				};
			}
		}

		~CustomSummary()
		{
		}

		private void Update()
		{
			/* We need the subscription lists to be updated, and we need the data model to have been updated. 
			 * No easy way to check to see if that has been done (plus subscription additions are at the end of construction ...
			 * Short of knowing the order in which things are done, a delay is added. 
			 * 
			 */
			Task.Delay ((int)AnimateDelays.TOTALDELAY).ContinueWith (t => {
				// Each run clears and rebuilds the whole list. If runs overlap, the last one to
				// reach the main thread decides what is shown.
				Device.BeginInvokeOnMainThread (() => {
					_content.Children.Clear ();

					foreach (KeyValuePair<string, MetaData> kvp in CommonApp.CurrentCommonApp.getDataModel().GetMetadata()) {
						MetaData meta_ = kvp.Value;

						if (meta_.IsCustom && !meta_.IsHidden) {

							// The window runs from midnight of the selected day to now if that day
							// is today, else to the next midnight. For example, the 3rd gives 3rd
							// 00:00 to 4th 00:00.
							DateTime time_min = _date.Date.Date;
							DateTime time_max = PrettyDate.IsToday (time_min) ? DateTime.Now : time_min.AddDays(1); 

							Activ8ClickableStackLayout stack = new Activ8ClickableStackLayout { 
								Orientation = StackOrientation.Horizontal, 
								Padding = new Thickness(0.0,5,10,5)
							};
							StackLayout sl = new StackLayout ();

							// meta_ is declared inside the loop, so each handler keeps its own
							// tracker. The date is read when the row is tapped.
							stack.OnClickEvent += delegate(object sender, EventArgs e) {
								View new_view = EditorFactory.CreateEditorFor(meta_.Tracker, _date.Date);
								CommonApp.CurrentCommonApp.Push (new_view, Direction.RightToLeft);
							};

							Label label = new Label {
								Text = meta_.Label,
								FontSize = 16.0,
								TextColor = Theme.GetTheme().PageTextColor,
								HorizontalOptions = LayoutOptions.Center,
								HorizontalTextAlignment = TextAlignment.Center
							};

							Image image = new Image { 
								Source = ImageCache.GetImageSourceNoCache(meta_), 
								HeightRequest = 46, 
								HorizontalOptions = LayoutOptions.CenterAndExpand,
							};

							sl.Children.Add (image);
							sl.Children.Add (label);

							// The "--" placeholder stays when a continuous tracker has no item.
							Label data = new Label {
								FontSize = 32.0,
								TextColor = Theme.GetTheme().PageHeaderTextColor,
								Text = "--",
								HorizontalOptions = LayoutOptions.EndAndExpand
							};

							stack.Children.Add (sl);
							stack.Children.Add (data);

							// Non-continuous trackers show the sum over the window. Continuous
							// ones show the latest item the model returns for time_max.
							if (!meta_.IsContinuous) {
								double value = model_.SummedNumericDataForTracker(meta_.Tracker, time_min, time_max);
								data.Text = meta_.ToHumanString (value);
								data.TextColor = meta_.ragColor(value, Theme.GetTheme().PageHeaderTextColor.ToNGraphics()).ToForms();
				
							} else {
								NumericItem latest = model_.GetLatestNumericItemForType (meta_.Tracker, time_max);
								if (latest != null) {
									data.Text = meta_.ToHumanString (latest.Value);
									data.TextColor = meta_.ragColor(latest.Value, Theme.GetTheme().PageHeaderTextColor.ToNGraphics()).ToForms();
								}
							}

							string accessibilitylabel = string.Format (Catalog.GetString ("{0} today. {1}", "Accessibility text"), meta_.Label, data.Text);
							AccessibilityEffect.SetAccessibilityLabel (stack, accessibilitylabel);

							_content.Children.Add (stack);
							// A one-unit divider follows every row.
							_content.Children.Add (new BoxView { Color = Theme.GetTheme().DividingBarColor, HeightRequest = 1 });
						}
					}
                });
			});
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SelviTro;

namespace Miberio
{
	/// <summary>
	/// Manual data entry: lists the trackers open to manual entry (all of them, or those of one
	/// tracker group such as "biomarkers") and opens the EventCreator for the one picked with the
	/// others of its group, as the data page's Add Data does, so that a pair such as blood
	/// pressure is stored as one reading.
	/// </summary>
	public class ManualData : StackLayout, IDataSubscriber
	{
		private Action<IList<string>, string> on_measure_;
		private DateTime? target_date_;
		private ImageCache image_cache_ = new ImageCache();

		public ManualData(DateTime? target_date, string activity) : this(null, activity, target_date)
		{
		}

		public ManualData(Action<IList<string>, string> on_measure, string activity, DateTime? target_date = null)
		{
			Resources = Theme.GetResourceDictionary();
			on_measure_ = on_measure;
			target_date_ = target_date;
			Padding = 5;
			BackgroundColor = Theme.GetTheme().PageBGColor;

			var list = new StackLayout();
			foreach (var tracker in ManualTrackers(activity))
			{
				list.Children.Add(MakeRow(tracker));
			}

			Children.Add(new Label {
				Text = Vernacular.Catalog.GetString("Choose the reading you want to enter."),
				TextColor = Theme.GetTheme().PageHeaderTextColor,
				Margin = new Thickness(10, 10, 0, 10)
			});
			Children.Add(new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = list });

			MessageCenterUtils.DataUpdated(this);
		}

		public string Title
		{
			get { return Vernacular.Catalog.GetString("Manual Data"); }
		}

		public Action RemoveAction { get { return () => MessageCenterUtils.Unsubscribe(this); } }

		/// <summary>
		/// Trackers with an editor that are not pseudo, hidden or kept out of manual entry; with an
		/// activity, only those of its group in Mapping order.
		/// </summary>
		private static List<MetaData> ManualTrackers(string activity)
		{
			var data_model = CommonApp.CurrentCommonApp.getDataModel();
			IEnumerable<string> names = String.IsNullOrEmpty(activity) ?
				data_model.AllMetadataTypes() : TrackerGroups.CreateTrackerListForActivity(activity).Distinct();

			var results = new List<MetaData>();
			foreach (var name in names)
			{
				MetaData md = data_model.FindMetadata(name);
				if (md != null && md.HasEditor && !md.IsPseudoTracker && !md.IsHidden && !md.IsNotInManualDataEntry)
				{
					results.Add(md);
				}
			}
			return results;
		}

		private View MakeRow(MetaData md)
		{
			var row = new Activ8ClickableStackLayout {
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(0, 5),
				Children = {
					new Image { Source = image_cache_.GetImageSource(md), HeightRequest = 32, VerticalOptions = LayoutOptions.Center },
					new Label {
						Text = Vernacular.Catalog.GetString(md.Label),
						TextColor = Theme.GetTheme().PageTextColor,
						FontSize = 18,
						VerticalTextAlignment = TextAlignment.Center
					}
				}
			};
			row.OnClickEvent += (object sender, EventArgs e) => {
				CommonApp.CurrentCommonApp.Push(new EventCreator(TrackerGroups.CreateTrackerListForTracker(md.Tracker), target_date_ ?? DateTime.Now), Direction.RightToLeft);
			};
			return row;
		}

		/// <summary>
		/// Readings saved by the app while this page is open are passed on to the caller's callback
		/// (the dashboard link), with the trackers they hold and their source.
		/// </summary>
		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			if (on_measure_ != null && names != null && sources != null && sources.Contains(SourceName.Application))
			{
				on_measure_(names.ToList(), SourceName.Application);
			}
		}
	}
}

/*
 * Builds a collapsible group of tracker rows for one category. The constructor stores the view
 * model and tracker list and caches the header, title label, row container and disclosure image.
 * AddTrackers then creates one TrackerEntryView per tracker, and OnDoneAddingTrackers appends a
 * grey divider after them. Tapping the header switches between Expand and Collapse, which store
 * the state under Key through Settings and swap the disclosure image.
 */
using System.Collections.Generic;
using System.Linq;
using Miberio.Controls;
using Miberio.Helpers;
using Miberio.Model.Entities;
using Miberio.ViewModels;
using Autofac;
using Xamarin.Forms;


namespace Miberio
{
	public partial class TrackerCategoryView : StackLayout
	{
		private List<CustomTracker> _trackersList;
		private ManualDataViewModel _vm;
		private string _title;
		/// <summary>
		/// Changed only by Expand and Collapse; it starts false, so the first header tap collapses
		/// the group unless one of them has already run.
		/// </summary>
		private bool _collapsed;
		private ManualDataView _parent;
		private Controls.Activ8ClickableStackLayout header;
		private Activ8Label titleLabel;
		private StackLayout trackers;
		private Activ8Image disclosure;
		private List<TrackerEntryView> _entryViews;

		public TrackerCategoryView(ManualDataViewModel vm, List<CustomTracker> trackersList)
		{
			_vm = vm;
			_trackersList = trackersList;
			InitializeComponent();
			header = this.FindByName<Controls.Activ8ClickableStackLayout>("_header");
			titleLabel = this.FindByName<Activ8Label>("_categoryTitle");
			trackers = this.FindByName<StackLayout>("_trackers");
			disclosure = this.FindByName<Activ8Image>("_disclosure");
			header.ClickAction = OnClickAction;
		}

		public void OnClickAction(string action, string[] args)
		{
			if (_collapsed)
			{
				Expand();
			}
			else
			{
				Collapse();
			}
		}

		public string Key { get; set; }
		public string Title
		{
			get { return _title; }
			set
			{
				titleLabel.Text = value;
				_title = value;
			}
		}

		public void AddTrackers()
		{
			// Each row gets its own item view model, which wraps the shared screen view model and
			// one tracker.
			_entryViews = _trackersList.Select(x => new TrackerEntryView()
			{
				BindingContext = new ManualDataItemViewModel(_vm, x)

			}).ToList();

			foreach (var view in _entryViews)
			{
				trackers.Children.Add(view);
			}
		}

		public void OnDoneAddingTrackers()
		{
			// add a divider to the end (BUT DON'T BIND IT!)
			var divider = new BoxView();
			divider.HorizontalOptions = LayoutOptions.FillAndExpand;
			divider.VerticalOptions = LayoutOptions.Start;
			divider.HeightRequest = UI.Scale(2);
			divider.BackgroundColor = UI.ColorMidGrey;
			trackers.Children.Add(divider);
		}

		public void Expand()
		{
			// Key should be set before Expand or Collapse runs, since it names the stored setting.
			Settings.SetTrackerCollapsed(Key, false);
			disclosure.RawSource = "disclosure_on.png";
			trackers.IsVisible = true;
			_collapsed = false;
		}
		public void Collapse()
		{
			Settings.SetTrackerCollapsed(Key, true);
			disclosure.RawSource = "disclosure_off.png";
			trackers.IsVisible = false;
			_collapsed = true;
		}
	}
}

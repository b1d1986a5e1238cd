/*
 * Builds the help menu from the view model's grouped help items the first time the page appears. A
 * background task creates one category view per group and one entry view per item, chooses a PDF
 * or video icon from the item type, and draws the top line only on the first entry of each group.
 * On the main thread it then hides the activity indicator and puts the finished stack in place of
 * the container's contents. The page also shows an alert when the view model reports that email is
 * unavailable.
 */
using System;
using System.Threading.Tasks;
using System.Linq;


using Xamarin.Forms;

using Miberio.Controls;
using Miberio.ViewModels;
using Miberio.Core.Interfaces;

namespace Miberio
{
	public partial class HelpMenuView : Activ8ContentPage
	{
		readonly INavigator _navigator;
		HelpMenuViewModel _helpMenuVM;
		bool _hasAppeared;
		
		public HelpMenuView (INavigator navigator)
		{
			InitializeComponent ();
			_navigator = navigator;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
            _helpMenuVM = this.BindingContext as HelpMenuViewModel;

            // Only a change to false raises the alert, and the view model's bug report command is
            // what sets that value.
            _helpMenuVM.PropertyChanged += (sender, e) =>
			{
				if(e.PropertyName == "EmailAvailable" && _helpMenuVM.EmailAvailable == false)
					DisplayAlert("Email Not Available", "Unable to email bug report, please configure an email account", "OK");
			};

			var itemGroups = _helpMenuVM.ItemGroups;
			var container = this.FindByName<StackLayout>("_helpCategoriesStack");
			var subContainer = new StackLayout();

			// _hasAppeared is set only at the end of the background task, so once the build has
			// finished, later appearances skip it.
			if (!_hasAppeared)
			{

				Task.Run(() =>
				{
					foreach (var itemGroup in itemGroups)
					{
						var catView = new HelpMenuCategoryView ();
						catView.CategoryTitleStr = itemGroup.Key;
						var stack = catView.FindByName<StackLayout> ("_helpItemStack");
						var items = itemGroup.ToList();
						var i = 0;
						foreach (var item in items)
						{
							var helpEntryView = new HelpMenuEntryView (_navigator);
							helpEntryView.CategoryEntryTitleStr = item.Title;
							helpEntryView.CategoryEntrySubTitleStr = item.SubTitle;
							helpEntryView.CategoryEntryHelpItem = item;
							// Example: a group of three items gets true, false, false, because i
							// restarts at zero for each group.
							helpEntryView.CategoryEntryTopLineShown = (i == 0);	
							// Any type other than exactly "Manual" gets the video list icon.
							if (item.Type == "Manual")
							{
								helpEntryView.CategoryEntryIconStr = "icon_pdf.png";
							} 
							else {
								helpEntryView.CategoryEntryIconStr = "icon_videolist.png";
							}
							stack.Children.Add(helpEntryView);
							i += 1;
						}

						subContainer.Children.Add (catView);
					}

					Device.BeginInvokeOnMainThread (() =>
					{
						_activity.IsVisible = false;
						container.Children.Clear ();
						container.Children.Add (subContainer);
					});
					_hasAppeared = true;
				});
			}
		}
	}
}

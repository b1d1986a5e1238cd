/*
 * A help-menu row that shows a title, a subtitle, an optional top divider and an icon, and opens
 * its HelpItem when tapped. The constructor points the XAML clickable stack's ClickAction at
 * OnClickAction, which calls HelpMenuItemClicked. That method branches on the item's Type: "Video"
 * pushes HelpDetailViewModel with the item, "Manual" opens VID as a URI, and anything else pushes
 * HelpSlideViewModel. The property setters write straight into named XAML elements and keep the
 * value for the getter, and CategoryEntryHelpItem has to be set before the first tap.
 */
using System;
using Miberio.Controls;
using Miberio.Core.Interfaces;
using Miberio.Entities;
using Miberio.Helpers;
using Miberio.ViewModels;
using Xamarin.Forms;

namespace Miberio
{
	public partial class HelpMenuEntryView : StackLayout
    {
        /// <summary>
        /// The clickable container from the XAML; its ClickAction is replaced in the constructor so
        /// taps reach this view.
        /// </summary>
        Controls.Activ8ClickableStackLayout _clickableStackLayout;

        private INavigator _navigator;

        private string _categoryEntryTitleStr;
        private string _categoryEntrySubTitleStr;
        private bool _categoryEntryTopLineShown;
        private string _categoryEntryIconStr;

        private HelpItem _categoryEntryHelpItem;


		public HelpMenuEntryView(INavigator navigator)
        {
            // Must run before any FindByName call, because the named elements exist only once the
            // XAML has been loaded.
            InitializeComponent();

            _navigator = navigator;
            _clickableStackLayout = this.FindByName<Controls.Activ8ClickableStackLayout>("_categoryEntryClickableStack");
            _clickableStackLayout.ClickAction = this.OnClickAction;
		}


        /// <summary>
        /// Matches the ClickAction signature; the action name and arguments are ignored, so every
        /// tap takes the same route.
        /// </summary>
        public void OnClickAction(string action, string[] args)
        {
            HelpMenuItemClicked();
        }

		/// <summary>
		/// Being async void, any exception thrown after an await here never reaches OnClickAction
		/// or the click control.
		/// </summary>
		async void HelpMenuItemClicked()
		{
			// String.Equals is ordinal and case-sensitive, so a Type of "video" falls through to
			// the slide branch.
			if (CategoryEntryHelpItem.Type.Equals("Video"))
			{
				await _navigator.PushAsync<HelpDetailViewModel>(vm =>
				{
					vm.CurrentItem = CategoryEntryHelpItem;
				});
			}
			else if (CategoryEntryHelpItem.Type.Equals("Manual"))
			{
				// For manuals the VID field is used as the address; new Uri throws
				// UriFormatException unless it is an absolute URI.
				string url = CategoryEntryHelpItem.VID;
				Device.OpenUri(new Uri(url));
			}
			else
			{
				await _navigator.PushAsync<HelpSlideViewModel>();
			}
		}

        public string CategoryEntryTitleStr
        {
            get { return _categoryEntryTitleStr; }
            set
            {
                // The label is looked up by name on every set instead of being held in a field.
                Activ8Label CategoryEntryTitle = this.FindByName<Activ8Label>("_categoryEntryTitle");
                CategoryEntryTitle.Text = value;
                _categoryEntryTitleStr = value;
            }

        }


        public string CategoryEntrySubTitleStr
        {
            get { return _categoryEntrySubTitleStr; }
            set
            {
                Activ8Label CategoryEntrySubTitle = this.FindByName<Activ8Label>("_categoryEntrySubTitle");
                CategoryEntrySubTitle.Text = value;
                _categoryEntrySubTitleStr = value;
            }

        }

        public bool CategoryEntryTopLineShown
        {
            get { return _categoryEntryTopLineShown; }
            set
            {
                BoxView categoryEntryTopLine = this.FindByName<BoxView>("_categoryEntryTopLine");
                categoryEntryTopLine.IsVisible = value;
                _categoryEntryTopLineShown = value;
            }

        }

        public string CategoryEntryIconStr
        {
            get { return _categoryEntryIconStr; }
            set
            {
                // Unlike the other setters, this uses the generated _categoryEntryIcon field
                // directly rather than FindByName.
                _categoryEntryIcon.RawSource = value;
                _categoryEntryIconStr = value;
            }

        }

        public HelpItem CategoryEntryHelpItem
        {
            get { return _categoryEntryHelpItem; }
            set
            {
                _categoryEntryHelpItem = value;
            }

        }





		
	}
}

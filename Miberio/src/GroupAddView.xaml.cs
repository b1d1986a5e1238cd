/*
 * Page code for creating or editing a group. The constructor looks up named XAML elements, and the
 * binding context decides which of them are shown. Both action buttons run one handler that checks
 * the view model before saving. Click handlers are attached on appearing and removed on
 * disappearing, so each visible period has one subscription per button.
 */
namespace Miberio
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Miberio.Entities;
    using Miberio.Interfaces;
    using Miberio.ViewModels;
    using Miberio.Helpers;
    using Miberio.Model.Entities;
    using Miberio.Controls;

    public partial class GroupAddView : Activ8ContentPage 
	{		
        GroupAddViewModel _vm;
        Label _myAdminHeader;
        StackLayout _myCreateGroupContainer;
        Grid _myCancelUpdateContainer;
        Activ8Button _update;
        Activ8Button _create;

		public GroupAddView ()
		{
			InitializeComponent();

            // These lookups need the element tree built by InitializeComponent, so they must
            // follow it. An element that is missing or has another type fails the cast here.
            _myCreateGroupContainer = (StackLayout)Content.FindByName("_createGroupContainer");
            _myCancelUpdateContainer = (Grid)Content.FindByName("_cancelUpdateContainer");
            _myAdminHeader = (Label)Content.FindByName("_adminHeader");
            _update = (Activ8Button)Content.FindByName("_updateButton");
            _create = (Activ8Button)Content.FindByName("_createGroup");
		}

        protected override void OnAppearing()
        {
            _update.Clicked += OnUpdateClicked;
            // Create and update share one handler. Which of the two is visible depends on
            // IsEditGroup.
            _create.Clicked += OnUpdateClicked;
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            _update.Clicked -= OnUpdateClicked;
            _create.Clicked -= OnUpdateClicked;
            base.OnDisappearing();
        }

        void OnUpdateClicked(object sender,EventArgs e)
        {
            // Exceptions thrown by validation or by running the save command are caught and
            // dropped, so they never leave the click handler.
            try
            {
                // Input that fails IsValid never reaches SaveGroupCommand. The alert text is built
                // from ValidationErrors and the lead-in phrase by the formatting helper.
                if (_vm.IsValid())
                {
                    _vm.SaveGroupCommand.Execute(null);
                }
                else
                {
                    DisplayAlert("Error", Formatting.FormatErrorsAsFriendlyString(_vm.ValidationErrors, "Please provide a valid"), "OK");
                }
            }
            catch (Exception)
            {
            }
        }

        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A binding context of any other type leaves _vm null and the controls as they were.
            _vm = BindingContext as GroupAddViewModel;
            if (_vm == null)
            {
                return;
            }

            // Edit mode shows the cancel and update buttons and an admin header built from the
            // group name; create mode hides both.
            if (_vm.IsEditGroup)
            {
                _myCreateGroupContainer.IsVisible = false;
                _myCancelUpdateContainer.IsVisible = true;
                _myAdminHeader.IsVisible = true;
                _myAdminHeader.Text = _vm.GroupName + " group administration";
            }
            else
            {
                _myCreateGroupContainer.IsVisible = true;
                _myCancelUpdateContainer.IsVisible = false;
                _myAdminHeader.IsVisible = false;
            }
        }
    }
}

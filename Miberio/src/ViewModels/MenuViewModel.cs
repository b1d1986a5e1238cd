/*
 * View model for the menu. It holds the menu list supplied by the menu service and reloads it,
 * raising change notifications for the bound properties, whenever the authentication service
 * reports a user-context or user-settings change. It tracks whether uploads are in progress from
 * uploader messages. It turns a selected item's Route into a navigation call. Logout is not
 * navigated from selection; the page confirms it first and then calls DoLogLout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Miberio.Entities;
using Miberio.Interfaces;
using Miberio.Core.Interfaces;
using Miberio.Core.ViewModels;
using MenuItem = Miberio.Entities.MenuItem;

namespace Miberio.ViewModels
{
    public class MenuViewModel : ViewModelBase
    {
        /// <summary>
        /// Cached menu list, replaced only in the constructor and in the two authentication message
        /// handlers.
        /// </summary>
        IEnumerable<MenuItem> _menu;
        IMenuService _menuService;
        IAuthenticationService _authenticationService;
        readonly INavigator _navigator;
        IUploaderService _uploadService;
        bool _uploadInProgress;

        public MenuViewModel(IMenuService menuService, IAuthenticationService authenticationService, INavigator navigator, IUploaderService uploadService)
        {
            _menuService = menuService;

            _authenticationService = authenticationService;
            _navigator = navigator;

            // Initial menu, based on whoever is logged in when the view model is created.
            _menu = _menuService.GetCurrentMenu();

            _uploadService = uploadService;
            // This handler and the settings handler below do identical work: reload the menu, then
            // notify the four properties that depend on the current user.
            MessagingCenter.Subscribe<IAuthenticationService> (this, Messages.UserContextChangedMessage, (sender) => {
                _menu = _menuService.GetCurrentMenu();
                OnPropertyChanged("CurrentMenu");
                OnPropertyChanged("IsLoggedIn");
                OnPropertyChanged("Username");
                OnPropertyChanged("MenuIcon");
            });

            MessagingCenter.Subscribe<IAuthenticationService> (this, Messages.UserSettingsChangedMessage, (sender) => {
                _menu = _menuService.GetCurrentMenu();
                OnPropertyChanged("CurrentMenu");
                OnPropertyChanged("IsLoggedIn");
                OnPropertyChanged("Username");
                OnPropertyChanged("MenuIcon");
            });


            OnPropertyChanged("CurrentMenu");
            LogoutCommand = new Command(DoLogLout);
            ShowUploadStatusCommand = new Command(ShowUploadStatus);

            // UploadInProgress becomes true when the count is above zero. For example, a count of
            // 2 gives true and a count of 0 gives false.
            MessagingCenter.Subscribe<IUploaderService> (this, Messages.UploadStatusContextChangedMessage,
                (sender) => {
                    UploadInProgress = _uploadService.CurrentUploadCount() > 0;
            });

        }

        public ICommand ShowUploadStatusCommand { get; set; }
        public ICommand LogoutCommand { get; set; }

        void ShowUploadStatus()
        {
            _navigator.PushToRootAsync<UploadStatusViewModel>();
        }

        /// <summary>
        /// Logs out before navigating, so the login screen appears with no user context.
        /// </summary>
        public void DoLogLout()
        {
            _authenticationService.Logout ();
            _navigator.PushToRootAsync<LoginViewModel>();
        }

        public IEnumerable<MenuItem> CurrentMenu
        {
            get { return _menu; }
        }
        public bool IsLoggedIn
        {
            get
            {
                return _authenticationService.IsLoggedin ();
            }
        }

        /// <summary>
        /// The getter always returns null, so after the change notification in the setter, any
        /// two-way binding reads null back and the selection clears, letting the same item be
        /// chosen again.
        /// </summary>
        public MenuItem ItemSelected
        {
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                {
                    var item = (MenuItem)value;

                    // Sent before any navigation, so subscribers hear about the change before the
                    // new page is pushed.
                    MessagingCenter.Send(this, Messages.MenuSelectionChangingMessage);

                    // Routes must match these strings exactly. "Logout" deliberately does nothing
                    // here, and any unrecognised route, such as a misspelled one, opens
                    // AddFoodDrinkViewModel.
                    switch(item.Route)
                    {
                        case "Login":
                            _navigator.PushToRootAsync<LoginViewModel>();
                            break;
                        case "FoodDiary":
                            _navigator.PushToRootAsync<FoodDiaryViewModel>();
                            break;
                        case "HealthData":
                            _navigator.PushToRootAsync<HealthDataViewModel>();
                            break;
                        case "Shop":
                            _navigator.PushToRootAsync<ShopViewModel>();
                            break;
                        case "ManualDataEntry":
                            _navigator.PushToRootAsync<ManualDataViewModel>();
                            break;
                        case "Messages":
                            _navigator.PushToRootAsync<MessagesViewModel>();
                            break;
                        case "Post":
                            _navigator.PushToRootAsync<PostPicturesMessagesViewModel>();
                            break;
                        case "Groups":
                            _navigator.PushToRootAsync<GroupsViewModel>();
                            break;
                        case "Adventures":
                            _navigator.PushToRootAsync<AdventuresViewModel>();
                            break;
                        case "UploadDevices":
                            _navigator.PushToRootAsync<UploadDevicesViewModel>();
                            break;
                        case "Rewards":
                            _navigator.PushToRootAsync<RewardsViewModel>();
                            break;
                        case "AboutMe":
                            _navigator.PushToRootAsync<AboutMeViewModel>();
                            break;
                        case "Help":
                            _navigator.PushToRootAsync<HelpMenuViewModel>();
                            break;
                        case "Logout":
                            break;
                        case "HealthKit":
                            _navigator.PushToRootAsync<HealthKitViewModel>();
                            break;
                        case "Upgrade":
                            _navigator.PushToRootAsync<UpgradeViewModel>();
                            break;
                        default:
                            _navigator.PushToRootAsync<AddFoodDrinkViewModel>();
                            break;

                    }
                }

                // Raised even when value is null, so the binding is always reset.
                OnPropertyChanged ("ItemSelected");
                OnIsBusyChanged ();
            }
        }

        public string Username
        {
            get
            {
                return _authenticationService.CurrentUserName ();
            }
        }
        
        public string MenuIcon
        {
            get
            {
                // When logged in, the icon is chosen by the user's ismale setting; otherwise the
                // neutral icon is used.
                if(_authenticationService.IsLoggedin())
                {
                    if (_authenticationService.CurrentUserSettings.ismale)
                    {
                        return "menu_icon_topleft_m.png";
                    }
                    else
                    {
                        return "menu_icon_topleft_f.png";
                    }
                }
                return "menu_icon_topleft.png";
            }
        }

        public bool UploadInProgress {
            get
            {
                return _uploadInProgress;
            }
            set
            {
                // Notifications fire only on a real change, so repeated upload messages reporting
                // the same state raise nothing.
                if(_uploadInProgress != value)
                {
                    _uploadInProgress = value;
                    OnPropertyChanged("UploadInProgress");
                    OnIsBusyChanged ();
                }
            }
        }

    }
}

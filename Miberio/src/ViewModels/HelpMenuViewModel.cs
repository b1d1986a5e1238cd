/*
 * Loads help items through the help service and groups them by section into keyed observable
 * groups for the menu page. It also exposes the build number text and a bug report command. Init
 * starts the load, and GetItems keeps IsBusy true while it fetches and groups the items. The bug
 * report command asks the platform email service whether it can send, publishes the answer as
 * EmailAvailable and opens a draft to the support address when sending is possible. It then resets
 * the backing field to true without a notification, so a later failure raises the change again.
 */
using Miberio.Interfaces;

using Miberio.Core.ViewModels;
using Miberio.Core.Interfaces;
using System.Collections.Generic;
using Miberio.Entities;
using System;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;


namespace Miberio.ViewModels
{
	public class HelpMenuViewModel : ViewModelBase
	{
		IHelpService _helpService;
		List<HelpItem> _helpItems = new List<HelpItem>();
		ObservableCollection<Grouping<string, HelpItem>> _itemGroups;
		string _buildNumber;
		bool _emailAvailable;
		public HelpMenuViewModel (IHelpService helpService, INavigator navigator, IAppVersion appVersion)
		{
			_helpService = helpService;
			_emailAvailable = true;

			// Example: a build number of 42 gives "Version: 42".
			BuildNumber = "Version: " + appVersion.GetBuildNumber();

			BugReportCommand = new Command (() =>
				{
					List<string> attachments = null;
					var emailService = DependencyService.Get<IEmailService>();
					// A missing email service counts as unable to send.
					EmailAvailable = emailService != null ? emailService.CanSend : false;
					if (EmailAvailable)
					{
						emailService.ShowDraft("Miberio Bug Report", Globals.AppSupportEmailContent
												, false, Globals.AppSupportEmail
												, attachments);
					}
					_emailAvailable = true;
				});
		}

		public ICommand BugReportCommand{get;set;}

        /// <summary>
        /// Because Init is async void, it returns before loading ends, and ItemGroups stays null
        /// until GetItems completes.
        /// </summary>
        public override async void Init()
        {
            base.Init();

            await GetItems();
        }
        public List<HelpItem> HelpItems
        {
            get
            {
                return _helpItems;
            }
            set
            {
                if (_helpItems != value)
                {
                    _helpItems = value;
                    OnPropertyChanged("Items");
                     
                    OnIsBusyChanged();
                }
            }
        }

        public ObservableCollection<Grouping<string, HelpItem>> ItemGroups
        {
            get
            {
                return _itemGroups;
            }
            set
            {
                if (_itemGroups != value)
                {
                    _itemGroups = value;
                    OnPropertyChanged("ItemGroups");
                }
            }
        }

        public async Task GetItems()
        {
            IsBusy = true;

            HelpItems = await _helpService.GetHelpItemsAsync();

            // Groups follow the order in which each section first appears, and items keep their
            // list order inside a group. Example: sections A, B, A give group A with two items,
            // then group B with one.
            var itemGroups = from item in HelpItems
                             group item by item.Section into itemGroup
                             select new Grouping<string, HelpItem>(itemGroup.Key, itemGroup);
            
            // A new collection replaces the old one, so bindings see a single ItemGroups change
            // rather than one update per item.
            ItemGroups = new ObservableCollection<Grouping<string, HelpItem>>(itemGroups);
            IsBusy = false;
        }

        public string BuildNumber
        {
            get { return _buildNumber; }
            set
            {
                if (value != _buildNumber)
                {
                    _buildNumber = value;
                    OnPropertyChanged("BuildNumber");
                }
            }
        }

        public bool EmailAvailable
        {
            get { return _emailAvailable; }
            set
            {
                if (value != _emailAvailable)
                {
                    _emailAvailable = value;
                    OnPropertyChanged("EmailAvailable");
                }
            }
        }

		/// <summary>
		/// An observable collection that carries a group key. Its constructor copies the given
		/// items in order.
		/// </summary>
		public class Grouping<K,T> : ObservableCollection<T>
		{
			public K Key {get; private set;}

			public Grouping(K key, IEnumerable<T> items)
			{
				Key = key;
				// Adding to the inner Items list raises no collection-changed events, which suits
				// filling the group before anything listens to it.
				foreach (var item in items)
					this.Items.Add(item);
			}
		}
	}

}

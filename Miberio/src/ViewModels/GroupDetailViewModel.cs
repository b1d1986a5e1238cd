/*
 * Backs one group's page, and CurrentGroup must be set before Init, because Init loads the group's
 * messages from the last 21 days through the groups service. The commands either reload messages
 * from further back, push another view model seeded with the current group, or leave the group and
 * close the page. Picking a message pushes its detail view, and the seeding callback then clears
 * the selection.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Miberio.Core.Interfaces;
using Miberio.Core.ViewModels;
using Miberio.Entities;
using Miberio.Interfaces;
using Miberio.Model.Entities;
using Xamarin.Forms;

namespace Miberio.ViewModels
{
	/// <summary>
	/// One group: its details and messages, and the ways to post, invite, administer or leave it.
	/// </summary>
	public class GroupDetailViewModel : ViewModelBase
	{
		private IGroupsService _groupService;
		private IAuthenticationService _authenticationService;
		private readonly INavigator _navigator;

		private Group _currentGroup;
		private Message _currentMessage;
		private List<Message> _messages = new List<Message>();

		/// <summary>
		/// Messages are asked for since this date; each request for more reaches
		/// _default_sinceDays further back.
		/// </summary>
		int _default_sinceDays = 21;
		DateTime _sinceDate;
		string _groupName = string.Empty;
		string _tagLine = string.Empty;
		string _description = string.Empty;

		public GroupDetailViewModel(IGroupsService groupService,
			 IAuthenticationService authenticationService,
			 INavigator navigator)
		{
			_groupService = groupService;
			_authenticationService = authenticationService;
			_navigator = navigator;

			// The first load, from Init, fetches from this date.
			_sinceDate = DateTime.Now.AddDays(-_default_sinceDays);

			MoreMessageCommand = new Command(async () =>
			{
				// Each press widens the window by another 21 days. It then refetches the whole
				// list from the new date, and that list replaces Messages rather than being added
				// to it.
				_sinceDate = _sinceDate.AddDays(-_default_sinceDays);
				await GetMessages();
			});

			PostMessageCommand = new Command(async () =>
			{
				await _navigator.PushAsync<PostMessageViewModel>(viewModel =>
				{
					// Only the group's ID and name go to the post view.
					viewModel.MessageGroupId = CurrentGroup.ID;
					viewModel.MessageGroupName = CurrentGroup.GroupName;
				});
			});

			// The group is left on the server first; only then is the page closed.
			LeaveGroupCommand = new Command(async () =>
			{
				IsBusy = true;
				// IsBusy covers only this awaited call. If it returns false, the page stays open
				// and nothing else happens.
				var left = await _groupService.LeaveGroupAsync(CurrentGroup.ID, _authenticationService.CurrentUserSettings.uid);
				IsBusy = false;
				if (left)
				{
					// Subscribers to GroupContextChangedMessage are told before the page is
					// popped.
					MessagingCenter.Send<GroupDetailViewModel>(this, Miberio.Messages.GroupContextChangedMessage);
					await _navigator.PopAsync();
				}
			});

			AdminGroupCommand = new Command(async () =>
			{
				// The add view model is pushed for administering too, seeded with the existing
				// group.
				await _navigator.PushAsync<GroupAddViewModel>(viewModel => viewModel.CurrentGroup = CurrentGroup);
			});

			InviteGroupCommand = new Command(async () =>
			{
				await _navigator.PushAsync<GroupInviteViewModel>(viewModel => viewModel.CurrentGroup = CurrentGroup);
			});
		}

		public ICommand MoreMessageCommand { get; set; }

		public ICommand PostMessageCommand { get; set; }

		public ICommand LeaveGroupCommand { get; set; }

		public ICommand AdminGroupCommand { get; set; }

		public ICommand InviteGroupCommand { get; set; }

		public Group CurrentGroup
		{
			get { return _currentGroup; }
			set
			{
				if (_currentGroup != value)
				{
					_currentGroup = value;
					// A null group clears the field but leaves the shown name, tag line and
					// description as they were.
					if (_currentGroup != null)
					{
						GroupName = _currentGroup.GroupName;
						TagLine = _currentGroup.TagLine;
						Description = _currentGroup.Description;
					}
				}
			}
		}

		/// <summary>
		/// Setting a message opens it; the selection is then cleared so the same message can be
		/// opened again.
		/// </summary>
		public Message CurrentMessage
		{
			get { return _currentMessage; }
			set
			{
				if (_currentMessage != value)
				{
					_currentMessage = value;
					OnPropertyChanged("CurrentMessage");
					if (_currentMessage != null)
					{
						ShowMessageDetail();
					}
				}
			}
		}

		public List<Message> Messages
		{
			get { return _messages; }
			set
			{
				if (_messages != value)
				{
					_messages = value;
					OnPropertyChanged("Messages");
					OnIsBusyChanged();
				}
			}
		}

		public string GroupName
		{
			get { return _groupName; }
			set { SetProperty(ref _groupName, value); }
		}

		public string TagLine
		{
			get { return _tagLine; }
			set { SetProperty(ref _tagLine, value); }
		}

		public string Description
		{
			get { return _description; }
			set { SetProperty(ref _description, value); }
		}

		public override async void Init()
		{
			base.Init();

			// Init is async void, so no caller can await this first load. GetMessages reads
			// CurrentGroup.ID, so the group has to be set before Init runs.
			await GetMessages();
		}

		private async Task GetMessages()
		{
			IsBusy = true;
			// Fetches the current group's messages from _sinceDate onward. The result replaces the
			// list as a whole.
			Messages = await _groupService.GetGroupMessagesAsync(CurrentGroup.ID, _sinceDate);
			IsBusy = false;
		}

		private async void ShowMessageDetail()
		{
			await _navigator.PushAsync<MessageDetailViewModel>(viewModel =>
			{
				viewModel.CurrentMessage = CurrentMessage;
				// The message is handed over first. Setting null then goes through the setter,
				// which raises the change but, because the value is null, pushes no further page.
				CurrentMessage = null;
			});
		}
	}
}

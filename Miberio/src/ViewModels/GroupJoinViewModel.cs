/*
 * View model for the join-group screen. Assigning CurrentGroup copies the group's name, tagline,
 * description, owner, privacy rating and member count into bindable properties. The join command
 * then asks the groups service to add the signed-in user to that group. On success it broadcasts
 * GroupContextChangedMessage through MessagingCenter and pops the page. CurrentGroup must be set
 * before the command runs, because the command reads CurrentGroup.ID.
 */
using System;
using System.Windows.Input;
using Miberio.Core.Interfaces;
using Miberio.Core.ViewModels;
using Miberio.Entities;
using Miberio.Interfaces;
using Xamarin.Forms;

namespace Miberio.ViewModels
{
	public class GroupJoinViewModel : ViewModelBase
	{
		private IGroupsService _groupService;
		private IAuthenticationService _authenticationService;
		private readonly INavigator _navigator;
		private Group _currentGroup;

		private string _groupName = string.Empty;
		private string _tagLine = string.Empty;
		private string _description = string.Empty;
		/// <summary>
		/// The -1 values stay until a group is assigned; the text fields start as empty strings.
		/// </summary>
		private int _owner = -1;
		private int _privacyRating = -1;
		private int _memberCount = -1;

		public GroupJoinViewModel(IGroupsService groupService,
			 IAuthenticationService authenticationService,
			 INavigator navigator)
		{
			_groupService = groupService;
			_authenticationService = authenticationService;
			_navigator = navigator;

			JoinGroupCommand = new Command(async () =>
			{
				// IsBusy is true only for the length of the service call. If the call throws, the
				// line that resets it is skipped.
				this.IsBusy = true;
				var joined = await _groupService.JoinGroupAsync(CurrentGroup.ID, _authenticationService.CurrentUserSettings.uid);
				this.IsBusy = false;
				if (joined)
				{
					// Sent only after a successful join, so subscribers elsewhere can react to the
					// change in the user's groups before this page is popped.
					MessagingCenter.Send<GroupJoinViewModel>(this, Messages.GroupContextChangedMessage);
					await _navigator.PopAsync();
				}
			});
		}

		public ICommand JoinGroupCommand { get; set; }

		public Group CurrentGroup
		{
			get { return _currentGroup; }
			set
			{
				if (_currentGroup != value)
				{
					// Only a non-null group copies its fields. Setting null keeps the values shown
					// from the previous group.
					_currentGroup = value;
					if (_currentGroup != null)
					{
						GroupName = _currentGroup.GroupName;
						TagLine = _currentGroup.TagLine;
						Description = _currentGroup.Description;
						Owner = _currentGroup.Owner;
						PrivacyRating = _currentGroup.PrivacyRating;
						MemberCount = _currentGroup.MemberCount;
					}
				}
			}
		}

		public string GroupName
		{
			get { return _groupName; }
			set
			{
				if (_groupName != value)
				{
					_groupName = value;
					OnPropertyChanged("GroupName");
					OnIsBusyChanged();
				}
			}
		}

		public string TagLine
		{
			get { return _tagLine; }
			set
			{
				if (_tagLine != value)
				{
					_tagLine = value;
					OnPropertyChanged("TagLine");
					OnIsBusyChanged();
				}
			}
		}

		public string Description
		{
			get { return _description; }
			set
			{
				if (_description != value)
				{
					_description = value;
					OnPropertyChanged("Description");
					OnIsBusyChanged();
				}
			}
		}

		public int Owner
		{
			get { return _owner; }
			set
			{
				// Same pattern as the other setters: it does nothing when the value is unchanged.
				// Otherwise it raises PropertyChanged and then calls OnIsBusyChanged.
				if (_owner != value)
				{
					_owner = value;
					OnPropertyChanged("Owner");
					OnIsBusyChanged();
				}
			}
		}

		public int PrivacyRating
		{
			get { return _privacyRating; }
			set
			{
				if (_privacyRating != value)
				{
					_privacyRating = value;
					OnPropertyChanged("PrivacyRating");
					OnIsBusyChanged();
				}
			}
		}

		public int MemberCount
		{
			get { return _memberCount; }
			set
			{
				if (_memberCount != value)
				{
					_memberCount = value;
					OnPropertyChanged("MemberCount");
					OnIsBusyChanged();
				}
			}
		}
	}
}

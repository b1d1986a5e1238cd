/*
 * Backs the group invite page. It holds the target group and the friend's name and email,
 * validates them, and sends the invite. Setting CurrentGroup copies the group's name into
 * GroupName, and each text setter raises PropertyChanged only when the value actually changes.
 * GroupInviteCommand sets IsBusy while InviteGroupAsync runs with the group's ID and the email,
 * then navigates back only when the service reports success.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Miberio.Entities;
using Miberio.Interfaces;
using Miberio.Helpers;
using Miberio.Services;
using Miberio.Core.ViewModels;
using Miberio.Core.Interfaces;

namespace Miberio.ViewModels
{
	public class GroupInviteViewModel : ViewModelBase
	{
		IGroupsService _groupService;
		IAuthenticationService _authenticationService;
		private readonly INavigator _navigator;

		Group _currentGroup;

		int _default_sinceDays = 21;
		DateTime _sinceDate = DateTime.Now;
		string _groupName = string.Empty;
		string _friendName = string.Empty;
		string _friendEmail = string.Empty;

		public GroupInviteViewModel(
			IGroupsService groupService, 
			IAuthenticationService authenticationService,
			INavigator navigator)
		{
			_groupService = groupService;
			_authenticationService = authenticationService;

			_navigator = navigator;

			// CurrentGroup must be set before this runs, because its ID is read. IsBusy is cleared
			// whether the call returns true or false, and on false the page stays open.
			GroupInviteCommand = new Command(async () =>
			{
				IsBusy = true;

				bool result = await _groupService.InviteGroupAsync(this.CurrentGroup.ID,this.FriendEmail);

				IsBusy = false;
				if (result)
				{
					await _navigator.PopAsync();

				}
			});
		}



		public ICommand GroupInviteCommand { get; set; }

		public Group CurrentGroup
		{
			set
			{
				// Compared by reference. Assigning null clears the group but leaves GroupName
				// holding its previous value.
				if (_currentGroup != value)
				{
					_currentGroup = value;
					if (_currentGroup != null)
					{
						this.GroupName = _currentGroup.GroupName;
					}
				}
			}
			get
			{
				return _currentGroup;
			}
		}

		public string GroupName
		{
			set
			{
				if (_groupName != value)
				{
					_groupName = value;
					OnPropertyChanged("GroupName");
					OnIsBusyChanged();
				}
			}
			get
			{
				return _groupName;
			}
		}

		public string FriendName
		{
			set
			{
				if (_friendName != value)
				{
					_friendName = value;
					OnPropertyChanged("FriendName");
					OnIsBusyChanged();
				}
			}
			get
			{
				return _friendName;
			}
		}

		public string FriendEmail
		{
			set
			{
				if (_friendEmail != value)
				{
					_friendEmail = value;
					OnPropertyChanged("FriendEmail");
					OnIsBusyChanged();
				}
			}
			get
			{
				return _friendEmail;
			}
		}

		/// <summary>
		/// ValidationErrors is cleared on every call, so it reflects only this check. With all
		/// three fields empty, it lists "Friend's name", "Friend's email" and "Group" in that
		/// order.
		/// </summary>
		public override bool IsValid()
		{
			this.ValidationErrors.Clear();

			if (string.IsNullOrEmpty(_friendName))
			{
				this.ValidationErrors.Add("Friend's name");
			}

			if (string.IsNullOrEmpty(_friendEmail))
			{
				this.ValidationErrors.Add("Friend's email");
			}

			if (string.IsNullOrEmpty(_groupName))
			{
				this.ValidationErrors.Add("Group");
			}

			return this.ValidationErrors.Count == 0;
		}

	}
}

/*
 * View model for finding groups. Two commands fill Groups from the groups service: one lists
 * groups for the signed-in user, and one searches by the Search text. Selecting a group through
 * CurrentGroup pushes the join page and passes the selected group to it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Miberio.Core.Interfaces;
using Miberio.Core.ViewModels;
using Miberio.Entities;
using Miberio.Interfaces;
using Xamarin.Forms;

namespace Miberio.ViewModels
{
	public class GroupFindViewModel : ViewModelBase
	{
		private IGroupsService _groupService;
		private IAuthenticationService _authenticationService;
		private readonly INavigator _navigator;
		private Group _currentGroup;
		private string _search;

		private List<Group> _groups = new List<Group>();

		public GroupFindViewModel(IGroupsService groupService,
			 IAuthenticationService authenticationService,
			 INavigator navigator)
		{
			_groupService = groupService;
			_authenticationService = authenticationService;
			_navigator = navigator;

			ShowAllCommand = new Command(async () =>
			{
				// Calls with the current user's uid, an empty search string and true.
				Groups = await _groupService.GetGroupsAsync(_authenticationService.CurrentUserSettings.uid, string.Empty, true);
			});

			SearchCommand = new Command(async () =>
			{
				// Calls with user 0, the typed Search text (which may be null, since _search has
				// no initial value) and false.
				Groups = await _groupService.GetGroupsAsync(0, Search, false);
			});
		}

		public ICommand ShowAllCommand { get; set; }

		public ICommand SearchCommand { get; set; }

		public List<Group> Groups
		{
			get { return _groups; }
			set
			{
				// Compares references, so any new list returned by the service raises the change
				// even if its contents match.
				if (_groups != value)
				{
					_groups = value;
					OnPropertyChanged("Groups");
					OnIsBusyChanged();
				}
			}
		}

		public Group CurrentGroup
		{
			get { return _currentGroup; }
			set
			{
				// Selecting the group that is already current does not navigate again, because the
				// value is unchanged. Clearing the selection to null does not navigate either.
				if (_currentGroup != value)
				{
					_currentGroup = value;
					if (_currentGroup != null)
					{
						ShowGroupJoin();
					}
				}
			}
		}

		public string Search
		{
			get { return _search; }
			set
			{
				if (_search != value)
				{
					_search = value;
					OnPropertyChanged("Search");
				}
			}
		}

		private async void ShowGroupJoin()
		{
			await _navigator.PushAsync<GroupJoinViewModel>(
				 (viewModel) =>
				 {
					 // The initializer hands the selected group to the new join view model, which
					 // fills its display fields in its own CurrentGroup setter.
					 viewModel.CurrentGroup = CurrentGroup;
				 });
		}
	}
}

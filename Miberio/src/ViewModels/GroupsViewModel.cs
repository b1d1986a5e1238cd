using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Miberio.Core.Exceptions;
using Miberio.Core.Interfaces;
using Miberio.Core.ViewModels;
using Miberio.Entities;
using Miberio.Interfaces;
using Xamarin.Forms;

namespace Miberio.ViewModels
{
	/// <summary>
	/// Lists the groups the current user belongs to, opens the selected one and leads to finding
	/// or creating a group.
	/// </summary>
	public class GroupsViewModel : ViewModelBase
	{
		private IGroupsService _groupService;
		private readonly INavigator _navigator;
		private Group _currentGroup;

		private List<Group> _groups = new List<Group>();

		public GroupsViewModel(IGroupsService groupService, INavigator navigator)
		{
			_groupService = groupService;
			_navigator = navigator;

			FindGroupCommand = new Command(async () =>
			{
				await _navigator.PushAsync<GroupFindViewModel>();
			});

			AddGroupCommand = new Command(async () =>
			{
				await _navigator.PushAsync<GroupAddViewModel>();
			});

			// A group joined or left elsewhere changes the list.
			MessagingCenter.Subscribe<GroupJoinViewModel>(this, Messages.GroupContextChangedMessage, async (sender) => await GetGroups());
			MessagingCenter.Subscribe<GroupDetailViewModel>(this, Messages.GroupContextChangedMessage, async (sender) => await GetGroups());
		}

		public ICommand FindGroupCommand { get; set; }

		public ICommand AddGroupCommand { get; set; }

		public List<Group> Groups
		{
			get { return _groups; }
			set
			{
				if (_groups != value)
				{
					_groups = value;
					OnPropertyChanged("Groups");
					OnIsBusyChanged();
				}
			}
		}

		/// <summary>
		/// Selecting a group opens it; the selection is then cleared so the same group can be
		/// opened again.
		/// </summary>
		public Group CurrentGroup
		{
			get { return _currentGroup; }
			set
			{
				if (_currentGroup != value)
				{
					_currentGroup = value;
					OnPropertyChanged("CurrentGroup");
					if (_currentGroup != null)
					{
						ShowGroupDetail();
					}
				}
			}
		}

		public override async void Init()
		{
			base.Init();

			await GetGroups();
		}

		/// <summary>
		/// A failure the user should see is queued in Exceptions and announced with
		/// AlertUserMessage.
		/// </summary>
		private async Task GetGroups()
		{
			IsBusy = true;
			try
			{
				Groups = await _groupService.GetGroupsAsync();
			}
			catch (Activ8NoNetworkException ex)
			{
				Exceptions.Add(ex.Friendly);
				MessagingCenter.Send(this, Messages.AlertUserMessage);
			}
			IsBusy = false;
		}

		private async void ShowGroupDetail()
		{
			await _navigator.PushAsync<GroupDetailViewModel>(viewModel =>
			{
				viewModel.CurrentGroup = CurrentGroup;
				CurrentGroup = null;
			});
		}
	}
}

/*
 * View model for the create/edit group screen. Assigning CurrentGroup copies an existing group
 * into the bindable fields and switches the screen to update mode when that group has a non-zero
 * ID. The save command builds a new Group from those fields and sends it with the signed-in user's
 * uid. After a successful save, both the save and cancel commands pop the page off the navigator.
 * IsValid reports which required text fields are empty, using ValidationErrors on the base class.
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
	public class GroupAddViewModel : ViewModelBase
	{
		private IGroupsService _groupService;
		private IAuthenticationService _authenticationService;
		private readonly INavigator _navigator;
		private Group _currentGroup;

		private bool _isEditGroup;
		/// <summary>
		/// Stays 0 for a new group, so a save without a loaded group sends ID 0, which is the same
		/// value the CurrentGroup setter uses to stay in create mode.
		/// </summary>
		private int _groupID = 0;
		private string _groupName = string.Empty;
		private string _tagLine = string.Empty;
		private string _description = string.Empty;
		private int _privacyRating = 1;
		/// <summary>
		/// Button text shown until CurrentGroup loads a group with a non-zero ID, which changes it
		/// to "Update Group".
		/// </summary>
		private string _groupActionTitle = "Create Group";

		public GroupAddViewModel(IGroupsService groupService,
			 IAuthenticationService authenticationService,
			 INavigator navigator)
		{
			_groupService = groupService;
			_authenticationService = authenticationService;
			_navigator = navigator;

			// Reads the current property values when the command runs, not when it is created. If
			// SaveGroupAsync returns false, the page stays open with the user's input intact.
			SaveGroupCommand = new Command(async (x) =>
			{
				Group group = new Group();
				group.GroupName = GroupName;
				group.TagLine = TagLine;
				group.Description = Description;
				group.PrivacyRating = PrivacyRating;
				group.ID = GroupID;
				bool saved = await _groupService.SaveGroupAsync(_authenticationService.CurrentUserSettings.uid, group);
				if (saved)
				{
					await _navigator.PopAsync();
				}
			});

			CancelCommand = new Command(async () =>
			{
				await _navigator.PopAsync();
			});
		}

		public ICommand SaveGroupCommand { get; set; }

		public ICommand CancelCommand { get; set; }

		public override bool IsValid()
		{
			// Cleared first, so errors from an earlier call do not pile up. For example, with
			// GroupName "", TagLine "x" and Description "", two labels are added and the method
			// returns false. PrivacyRating is not checked.
			base.ValidationErrors.Clear();

			if (string.IsNullOrEmpty(GroupName))
				base.ValidationErrors.Add("Group name");

			if (string.IsNullOrEmpty(TagLine))
				base.ValidationErrors.Add("tagline");

			if (string.IsNullOrEmpty(Description))
				base.ValidationErrors.Add("description");

			return (base.ValidationErrors.Count == 0);
		}

		public Group CurrentGroup
		{
			get { return _currentGroup; }
			set
			{
				// The reference check means assigning the same object again does not copy its
				// fields a second time. Assigning null keeps whatever values were loaded before.
				if (_currentGroup != value)
				{
					_currentGroup = value;
					if (_currentGroup != null)
					{
						GroupName = _currentGroup.GroupName;
						TagLine = _currentGroup.TagLine;
						Description = _currentGroup.Description;
						GroupID = _currentGroup.ID;
						PrivacyRating = _currentGroup.PrivacyRating;
						// Only a non-zero ID turns on edit mode. Nothing in this class sets
						// IsEditGroup back to false or restores "Create Group".
						if (_currentGroup.ID != 0)
						{
							IsEditGroup = true;
							GroupActionTitle = "Update Group";
						}
						
					}
				}
			}
		}

		public bool IsEditGroup
		{
			get { return _isEditGroup; }
			set
			{
				// Like the other setters below, it does nothing when the value is unchanged.
				// Otherwise it raises PropertyChanged and then calls the base class's
				// OnIsBusyChanged.
				if (_isEditGroup != value)
				{
					_isEditGroup = value;
					OnPropertyChanged("IsEditGroup");
					OnIsBusyChanged();
				}
			}
		}

		public int GroupID
		{
			get { return _groupID; }
			set
			{
				if (_groupID != value)
				{
					_groupID = value;
					OnPropertyChanged("GroupID");
					OnIsBusyChanged();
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

		public string GroupActionTitle
		{
			get { return _groupActionTitle; }
			set
			{
				if (_groupActionTitle != value)
				{
					_groupActionTitle = value;
					OnPropertyChanged("GroupActionTitle");
					OnIsBusyChanged();
				}
			}
		}
	}
}

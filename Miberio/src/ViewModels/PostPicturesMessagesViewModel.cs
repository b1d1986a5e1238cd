/*
 * View model for posting one message to several groups, extending PostMessageViewModel. Init loads
 * the groups through the groups service into Groups, whose change notification lets the page build
 * its checkboxes. The add and remove commands keep a dictionary of chosen groups keyed by group
 * ID. The post command runs the base single-message post once for each entry, then navigates back
 * to the messages root.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Miberio.Core.Interfaces;
using Miberio.Entities;
using Xamarin.Forms;
using Miberio.ViewModels;
using Xamarin.Forms.Internals;
using Miberio.Helpers;
using Miberio.Interfaces;

namespace Miberio.ViewModels
{
    public class PostPicturesMessagesViewModel : PostMessageViewModel
    {
        IGroupsService _groupService;
        /// <summary>
        /// Static, so one lock object guards the selected-group dictionary across every instance of
        /// this view model.
        /// </summary>
        static object _lock = new object();
       /// <summary>
       /// Keyed by the group ID as a string, so a group toggled on twice is stored only once.
       /// </summary>
       private Dictionary<string, Group> _selectedGroups = new Dictionary<string, Group>();
        private List<Group> _groups = new List<Group>();

        public PostPicturesMessagesViewModel(IGroupsService groupService, IMessagesService messageService, IAuthenticationService authenticationService, INavigator navigator)
            : base (messageService, authenticationService, navigator)
        {
            _groupService = groupService;

        
            HelpKey = "help_postpicturesmsgs";

            PostMultipleMessagesCommand = new Command(async () =>
            {
             IsBusy = true;
               
                    // For each selected group, the base message properties are set to that group
                    // with ParentMessageId 0 and then the base PostMessageCommand runs, so three
                    // selected groups give three post executions.
                    foreach (var groupKey in _selectedGroups.Keys)
                    {

                        var group = _selectedGroups[groupKey];

                        MessageGroupId = group.ID;
                        MessageGroupName = group.GroupName;
                        ParentMessageId = 0;

                        PostMessageCommand.Execute(null);
                    }

            
                IsBusy = false;
                // After the loop the app navigates back to the root with MessagesViewModel.
                await Navigator.PushToRootAsync<MessagesViewModel>();
            });

            GroupAddCommand = new Command<object>(async (group) =>
            {
                        var g = group as Group;

                        lock (PostPicturesMessagesViewModel._lock)
                        {
                            // An ID that is already present is skipped, so Dictionary.Add never
                            // sees a duplicate key.
                            if (!_selectedGroups.ContainsKey(g.ID.ToString()))
                            {
                                _selectedGroups.Add(g.ID.ToString(), g);
                            }
                        }
            });

            GroupRemoveCommand = new Command<object>(async (group) =>
            {
                        var g = group as Group;

                        lock (PostPicturesMessagesViewModel._lock)
                        {
                            // Removing an ID that is not present just returns false.
                            _selectedGroups.Remove(g.ID.ToString());
                        }
            });


        }





       

        #region Commands

        public ICommand PostMultipleMessagesCommand
        {
            get;
            set;
        }

        public ICommand GroupAddCommand
        {
            get;
            set;
        }

        public ICommand GroupRemoveCommand
        {
            get;
            set;
        }

        #endregion

        #region Methods

        public async override void Init()
        {
            base.Init();

            await GetGroups();

        }
            

        public async Task GetGroups()
        {
            Groups = await _groupService.GetGroupsAsync();
        }

        #endregion
        #region Properties

        public List<Group> Groups 
        { 
            get
            {
                return _groups;
            }
            set
            {
                // Compares references: assigning the same list instance raises nothing, while any
                // new list raises Groups and the busy-state notification.
                if (_groups != value)
                {
                    _groups = value;
                    OnPropertyChanged("Groups");
                    OnIsBusyChanged();
                }
            }
        }

        public int GetSelectedGroupsTotal()
        {
            // The page refuses to post when this count is zero.
            return _selectedGroups.Count;
        }

#endregion
    }
}

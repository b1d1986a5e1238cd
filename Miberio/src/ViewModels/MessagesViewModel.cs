/*
 * View model for a messages list. Init and the refresh command both run GetMessages, which loads
 * groups and fetches recent messages alongside one fetch per group. It then keeps up to 100 recent
 * messages from those groups in Messages. _newestMessage holds the first shown message's timestamp
 * and decides whether the list is rebuilt. Setting CurrentMessage pushes the detail page, which
 * clears it again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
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
    public partial class MessagesViewModel : ViewModelBase
    {
        private IMessagesService _messagesService;
        private IGroupsService _groupsService;
        private readonly INavigator _navigator;

        private const int _messageLimit = 100;
        private Message _currentMessage;
        /// <summary>
        /// Passed to every per-group fetch and compared against the first loaded message; it starts
        /// at the current time and moves only when the list is rebuilt.
        /// </summary>
        private DateTime _newestMessage = DateTime.Now;

        private ObservableCollection<Message> _messages = new ObservableCollection<Message>();

        public MessagesViewModel(IAuthenticationService authenticationService, IMessagesService messagesService, IGroupsService groupsService, INavigator navigator)
        {
            _messagesService = messagesService;
            _groupsService = groupsService;
            _navigator = navigator;

            // A non-empty HelpKey makes the hosting Activ8ContentPage show a Help toolbar button.
            HelpKey = "help_mymessages";

            RefreshCommand = new Command(async (x) => await Refresh());
        }

        public ICommand RefreshCommand { get; set; }

        public ObservableCollection<Message> Messages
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

        /// <summary>
        /// Called once by the hosting page when this becomes its binding context; being async void,
        /// the caller does not wait for the load.
        /// </summary>
        public override async void Init()
        {
            base.Init();

            await GetMessages();
        }

        public async Task GetMessages()
        {
            // Only the first 20 groups are used; their IDs both drive the per-group fetches and
            // filter the combined message list.
            List<Group> groups = (await _groupsService.GetGroupsAsync()).Take(20).ToList();

            List<int> groupIds = groups.Select(x => x.ID).ToList();

            IsBusy = true;

            //get messages, extract 100
            Task<List<Message>> recentMessagesTask = _messagesService.GetMessagesAsync();
            IEnumerable<Task> runningTasks = new Task[] { recentMessagesTask }.Union(GetMessageTasks(groupIds));
            await Task.WhenAll(runningTasks);

            // The continuation runs on the captured synchronization context, so Messages, which
            // the UI binds to, is replaced there.
            await recentMessagesTask.ContinueWith(x =>
                             {
                                 List<Message> messages = x.Result;
                                 // Example: 300 recent messages, of which 150 belong to the kept
                                 // groups, leaves the first 100 of those 150.
                                 messages = messages.Where(m => groupIds.Contains(m.GroupId)).Take(_messageLimit).ToList();

                                 // set the binding to nothing and then back to collection
                                 // this fixes a bug where Android's ListView is not updated when the async call completes.

                                 if (messages.Count != Messages.Count || (messages.Count > 0 && messages[0].Timestamp != _newestMessage))
                                 {
                                     // Rebuilt only when the count differs or the first timestamp
                                     // moved; 100 messages before and after with the same first
                                     // timestamp keeps the existing collection.
                                     Messages = null;
                                     Messages = new ObservableCollection<Message>(messages);

                                     //reset newestmessage on this page
                                     if (Messages.Count > 0)
                                     {
                                         _newestMessage = Messages[0].Timestamp;
                                     }
                                 }
                                 else
                                 {
                                     messages = null;
                                 }
                             }, TaskScheduler.FromCurrentSynchronizationContext());

            // Cleared only after the continuation has finished updating Messages.
            IsBusy = false;
        }

        /// <summary>
        /// Pull to refresh lists the messages again.
        /// </summary>
        public Task Refresh()
        {
            return GetMessages();
        }

        private List<Task> GetMessageTasks(List<int> groupIds)
        {
            List<Task> messageTasks = new List<Task>();

            foreach (int id in groupIds)
            {
                messageTasks.Add(_messagesService.GetGroupMessagesAsync(id, _newestMessage));
            }
            return messageTasks;
        }

        private async void ShowMessageDetail()
        {
            var vm =
                await
                    _navigator.PushAsync<MessageDetailViewModel>(viewModel =>
                    {
                        viewModel.CurrentMessage = CurrentMessage;
                        // Clearing the selection inside the push callback lets the same message be
                        // chosen again later, and the null assignment does not navigate.
                        CurrentMessage = null;
                    });
        }
    }
}

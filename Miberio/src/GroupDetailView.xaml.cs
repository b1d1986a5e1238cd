/*
 * Shows a group's messages one page of five at a time and passes button taps on to view-model
 * commands. _messageIndex is the offset into the view model's Messages list of the first shown
 * message. Earlier raises it by a page, Later lowers it toward zero, and AddMessages redraws the
 * page from that offset. When Earlier would reach past the loaded messages, MoreMessageCommand
 * runs instead. The redraw then waits for the Messages property change, which also clamps the
 * offset to the last full page.
 */
namespace Miberio
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Miberio.Entities;
    using Miberio.Interfaces;
    using Miberio.ViewModels;
    using Miberio.Helpers;
    using Miberio.Model.Entities;
    using Miberio.Controls;

    public partial class GroupDetailView : Activ8ContentPage 
	{
        GroupDetailViewModel _binding;
        GroupDetailViewModel _vmBase;

		public GroupDetailView ()
		{
			InitializeComponent();

            _postMessageButton = (Activ8Button)Content.FindByName("_postMessage");
            _postMessageButton.Clicked += OnPostMessage;

            _myPageFooter = (PageHeaderView)Content.FindByName("_footer");
            // The footer, the earlier and later labels, and the invite and admin panels all take
            // ClickActionDelgate callbacks with an action name and arguments rather than events.
            _myPageFooter.ClickAction = new PageHeaderView.ClickActionDelgate(OnLeaveGroup);

            _myMessagesContainer = (StackLayout)Content.FindByName("_messagesContainer");

            // The buffer is sized by the field initializer, which runs before this constructor
            // body, so it holds five slots.
            _messages = new Message[_nDisplayedMessages];
            _myEarlierButton = (Controls.Activ8ClickableLabel)Content.FindByName("_earlierButton");
            _myEarlierButton.ClickAction = new Controls.Activ8ClickableLabel.ClickActionDelgate(OnClickAction);

            _myLaterButton = (Controls.Activ8ClickableLabel)Content.FindByName("_laterButton");
            _myLaterButton.ClickAction = new Controls.Activ8ClickableLabel.ClickActionDelgate(OnClickAction);
            // Paging starts at offset zero, where there is nothing later to show.
            _myLaterButton.IsVisible = false;

            _myInviteButton = (Controls.Activ8ClickableStackLayout)Content.FindByName("_inviteButton");
            _myInviteButton.ClickAction = new Controls.Activ8ClickableStackLayout.ClickActionDelgate(OnInviteGroup);       

            _myAdminButton = (Controls.Activ8ClickableStackLayout)Content.FindByName("_adminButton");
            _myAdminButton.ClickAction = new Controls.Activ8ClickableStackLayout.ClickActionDelgate(OnAdminGroup);       

		}

        /// <summary>
        /// Hands the message to the view model as its CurrentMessage.
        /// </summary>
        public void ShowMessage(Message message)
        {
            _binding.CurrentMessage = message;
        }

        /// <summary>
        /// Only the two paging actions are handled; any other action name is ignored.
        /// </summary>
        public void OnClickAction(string action, string[] args)
        {
            switch (action)
            {
                case "ShowEarlierMessages":
                    ShowEarlierMessages();
                    break;
                case "ShowLaterMessages":
                    ShowLaterMessages();
                    break;
            }
        }

        void ShowLaterMessages()
        {
            // Example: offset 7 becomes 2, showing messages 2 to 6. A second tap gives -3, which
            // is clamped to 0 and hides Later.
            if (_messageIndex != 0)
            {
                _messageIndex -= _nDisplayedMessages;

                if (_messageIndex <= 0)
                {
                    _messageIndex = 0;
                    _myLaterButton.IsVisible = false;
                }

                _myEarlierButton.IsVisible = true;
                AddMessages();
            }
        }

        void ShowEarlierMessages()
        {
            _messageIndex += _nDisplayedMessages;

            _myLaterButton.IsVisible = true;

            // Example with 12 messages: offset 0 becomes 5, and 10 < 12, so messages 5 to 9 are
            // drawn. The next tap gives 10, and 15 >= 12, so more messages are requested and
            // nothing is redrawn here.
            if (_messageIndex + _nDisplayedMessages >= _binding.Messages.Count)
            {
                _binding.MoreMessageCommand.Execute(null);
            }
            else
            {
                AddMessages();
            }
        }

        protected override void OnBindingContextChanged()
        {
            _binding = BindingContext as GroupDetailViewModel;
            _binding.PropertyChanged +=HandlePropertyChanged;

            _vmBase = this.BindingContext as GroupDetailViewModel;

            base.OnBindingContextChanged();
        }

        void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // If the current page would run past the end, the offset snaps to the last full
                // page and Earlier is hidden. With 12 messages and offset 10 it becomes 7, showing
                // messages 7 to 11. With 3 messages it would be -2, so it becomes 0 and Later is
                // hidden too.
                case "Messages":
                    if (_messageIndex + _nDisplayedMessages >= _binding.Messages.Count)
                    {
                        _messageIndex = _binding.Messages.Count - _nDisplayedMessages;

                        if (_messageIndex < 0)
                        {
                            _messageIndex = 0;
                            _myLaterButton.IsVisible = false;
                        }

                        _myEarlierButton.IsVisible = false;
                    }

                    AddMessages();
                    break;
            }
        }

        void AddMessages()
        {
            int count = _binding.Messages.Count;

            // With no messages, the container keeps whatever it showed last.
            if (count == 0)
            {
                return;
            }

            _myMessagesContainer.Children.Clear();
            // Copies at most one page; near the end only count minus index items are copied. Slots
            // past that are left null, since the array is cleared first.
            Array.Clear(_messages, 0, _messages.Length);
            _binding.Messages.CopyTo(_messageIndex, _messages, 0, (_messageIndex + _nDisplayedMessages > count)
                ? (count - _messageIndex)
                : _nDisplayedMessages);

            // Null slots appear when fewer than a page of messages remain, so they are skipped.
            foreach (Message message in _messages)
            {
                if (message == null)
                {
                    continue;
                }

                var summaryView = new MessageSummaryView(this, message);
                summaryView.StyleId = "Groups_DetailMessage_TestID";
                _myMessagesContainer.Children.Add(summaryView);
            }
        }

        /// <summary>
        /// Post, leave, admin and invite each run the matching view-model command with a null
        /// parameter.
        /// </summary>
        public void OnPostMessage(object sender, EventArgs e)
        {
            _binding.PostMessageCommand.Execute(null);
        }

        public void OnLeaveGroup(string action, string[] args)
        {
            _binding.LeaveGroupCommand.Execute(null);
        }

        public void OnAdminGroup(string action, string[] args)
        {
            _binding.AdminGroupCommand.Execute(null);
        }

        public void OnInviteGroup(string action, string[] args)
        {
            _binding.InviteGroupCommand.Execute(null);
        }

        Activ8Button _postMessageButton;
        int _messageIndex;
        int _nDisplayedMessages = 5;
        Message[] _messages;
        PageHeaderView _myPageFooter;
        StackLayout _myMessagesContainer;
        Controls.Activ8ClickableLabel _myEarlierButton;
        Controls.Activ8ClickableLabel _myLaterButton;
        Controls.Activ8ClickableStackLayout _myAdminButton;
        Controls.Activ8ClickableStackLayout _myInviteButton;
    }
}

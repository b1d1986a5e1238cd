/*
 * View model for a single message's detail page. Setting CurrentMessage copies its fields into
 * separate bindable properties, and each of these raises its own change notification plus an
 * IsBusy notification. Init then loads the comments asynchronously and assigns them, which raises
 * "Comments" for the view. PostMessageCommand opens a post page preset to reply to the current
 * message. CurrentMessage must be set before Init runs or the command executes.
 */
using System;
using System.Windows.Input;
using Miberio.Core.ViewModels;
using Miberio.Model.Entities;
using Xamarin.Forms;
using System.Collections.Generic;
using Miberio.Core.Interfaces;

namespace Miberio.ViewModels
{
	public class MessageDetailViewModel : ViewModelBase
	{
		private Interfaces.IMessagesService _messagesService;
		private Interfaces.IAuthenticationService _authenticationService;
		readonly INavigator _navigator;

		private Message _currentMessage;
		public Message CurrentMessage
		{
			get { return _currentMessage; }
			set
			{
				if (_currentMessage != value)
				{
					_currentMessage = value;

					// Setting null stores the null but leaves the previously copied text and URL
					// values in place.
					if (_currentMessage != null)
					{
						this.MessageText = _currentMessage.MessageText;
						this.GroupName = _currentMessage.GroupName;
						this.MessageTimestamp = _currentMessage.TimestampText;
						this.Nickname = _currentMessage.Nickname;
						this.PhotoImageUrl = _currentMessage.PhotoImageUrl;
					}
				}
			}
		}

		private string _photoImageUrl = string.Empty;
		public string PhotoImageUrl
		{
			get { return _photoImageUrl; }
			set
			{
				if (_photoImageUrl != value)
				{
					_photoImageUrl = value;
					OnPropertyChanged("PhotoImageUrl");
					OnIsBusyChanged();
				}
			}
		}

		private string _shortMessageText = string.Empty;
		public string ShortMessageText
		{
			get { return _shortMessageText; }
			set
			{
				if (_shortMessageText != value)
				{
					_shortMessageText = value;
					OnPropertyChanged("ShortMessageText");
					OnIsBusyChanged ();
				}
			}
		}

		private string _messageText = string.Empty;
		public string MessageText
		{
			get { return _messageText; }
			set
			{
				if (_messageText != value)
				{
					_messageText = value;
					OnPropertyChanged("MessageText");
					// PaddedMessageText is derived from _messageText, so it is notified together
					// with it.
					OnPropertyChanged("PaddedMessageText");
					OnIsBusyChanged();
				}
			}
		}

		public string PaddedMessageText
		{
			// Appends two newlines, so "Hi" becomes "Hi\n\n".
			get { return _messageText + "\n\n" ; }
		}

		private string _messageTimestamp = string.Empty;
		public string MessageTimestamp
		{
			get { return _messageTimestamp; }
			set
			{
				if (_messageTimestamp != value)
				{
					_messageTimestamp = value;
					OnPropertyChanged("MessageTimestamp");
					OnIsBusyChanged();
				}
			}
		}

		private string _nickname = string.Empty;
		public string Nickname
		{
			get { return _nickname; }
			set
			{
				if (_nickname != value)
				{
					_nickname = value;
					OnPropertyChanged("Nickname");
					OnIsBusyChanged();
				}
			}
		}

		private string _groupname = string.Empty;
		public string GroupName
		{
			get { return _groupname; }
			set
			{
				if (_groupname != value)
				{
					_groupname = value;
					OnPropertyChanged("GroupName");
					OnIsBusyChanged();
				}
			}
		}

		private List<Message> _comments = new List<Message>();
		public List<Message> Comments
		{
			get { return _comments; }
			set
			{
				// This is a reference comparison: assigning the same list instance again raises no
				// notification, so the view rebuilds only when a different list is assigned.
				if (_comments != value)
				{
					_comments = value;
					OnPropertyChanged("Comments");
					OnIsBusyChanged();
				}
			}
		}

		public MessageDetailViewModel(Interfaces.IMessagesService messagesService,INavigator navigator)
		{
			_messagesService = messagesService;
			_navigator = navigator;

			// Sets up a comment reply: the new page gets the current message's Id as parent, its
			// group id, the "Comment" mode and the parent text. CurrentMessage is read when the
			// command runs, not when it is created.
			PostMessageCommand = new Command (async (x) => {
				await _navigator.PushAsync<PostMessageViewModel>(viewModel => {
					viewModel.ParentMessageId = CurrentMessage.Id;
					viewModel.MessageGroupId = CurrentMessage.GroupId;
					viewModel.MessageOrComment = "Comment";
					viewModel.ParentMessageText = CurrentMessage.MessageText;
				});
			});
		}

		public ICommand PostMessageCommand  { get; set; }

		/// <summary>
		/// Because the method is async void, callers can't await it, and base.Init runs only after
		/// the comments have arrived and been assigned.
		/// </summary>
		public async override void Init()
		{
			this.Comments = await _messagesService.GetMessageCommentsAsync (this.CurrentMessage.Id);
			base.Init ();
		}
	}
}

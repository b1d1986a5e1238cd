/*
 * View model for posting a message or comment. It collects an optional picture from the gallery or
 * camera through a platform IMediaPicker. It holds the message text, the group and the parent
 * message ids. PostMessageCommand copies these into a Message, base64-encodes any picture, passes
 * both to the messages service, and then pops navigation back to the root. The picture commands
 * store the chosen MediaFile and set SelectedImage, and that change notification lets the page
 * show the preview. MessageOrComment drives the header, footer, placeholder and parent-visibility
 * properties, so its setter raises a change for each one.
 */
using Miberio.Core.ViewModels;
using System;
using Xamarin.Forms;
using System.Windows.Input;
using Miberio.Model.Entities;
using Miberio.Interfaces;
using System.Threading.Tasks;
using Miberio.Core.Services.Media;
using Miberio.Core.Extensions;
using Miberio.Core.Interfaces;

namespace Miberio.ViewModels
{
	public class PostMessageViewModel : ViewModelBase
	{


        private IMessagesService _messageService;
        private Interfaces.IAuthenticationService _authenticationService;

        private readonly INavigator _navigator;

         /// <summary>
         /// FromCurrentSynchronizationContext needs a current context, so the constructor must run
         /// on a thread that has one. The camera continuation runs on this scheduler, which is
         /// where SelectedImage and Status are set.
         /// </summary>
         private readonly TaskScheduler _scheduler;

        //required to get the picture(s)
        IMediaPicker _mediaPicker;
        /// <summary>
        /// This is the file to upload, and null means no picture. The gallery and camera commands
        /// set it, and RemoveCommand clears it.
        /// </summary>
        private MediaFile _selectedMediaFile = null;        
        private string _status;

        public ICommand PhotoGalleryCommand { get; set; }
        public ICommand TakePictureCommand { get; set; }
        public ICommand PostMessageCommand { get; set; }
        public ICommand RemoveCommand { get; set; }

        private bool _cameraIsAvailable;
		private int _MessageGroupId;        
        private string _MessageGroupName;        
        private int _parentMessageId;
        private string _parentMessageText;
        private ImageSource _selectedImage;
		private string _messageText;
		private string _photoImageUrl;
		private string _messageOrComment;

        public PostMessageViewModel(IMessagesService messageService, IAuthenticationService authenticationService, INavigator navigator)
		{
			
            //required for filtering on the MessagesView - which messagegroup/community are we connecting to (set in the MessagesGroupViewModel).
            _scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            // These start as empty strings because their setters call Equals on the old value,
            // which would throw if it were null.
            _MessageGroupName = string.Empty;                  
            _parentMessageText = string.Empty;
            _messageText = string.Empty;

            // The default is "Message", so the header reads "Post a Message" and the parent
            // message stays hidden until parent text is set.
            _messageOrComment = "Message";

            _messageService = messageService;
            _authenticationService = authenticationService;

            _navigator = navigator;

            //device setups
            Setup();

            RemoveCommand = new Command (() => {
                _selectedMediaFile = null;
                SelectedImage = null;
            });

			PhotoGalleryCommand = new Command (async () => {

				// SelectPicture returns null on failure, and in that case the file chosen earlier
				// is kept.
				var selectedFile = await SelectPicture ();
				if (selectedFile != null)
					_selectedMediaFile = selectedFile;

            });

            //this is where the work must be done - get the photo from the camera, resize it and present the photo on the view
            TakePictureCommand = new Command(async () => {
                var takenFile = await TakePicture();
                if (takenFile != null)
                    _selectedMediaFile = takenFile;
                
            });

            PostMessageCommand = new Command(async () => {

                IsBusy = true;

                Message messageItem = new Message();
                messageItem.GroupId = this.MessageGroupId;
                messageItem.GroupName = this.MessageGroupName;
                messageItem.ParentID = this.ParentMessageId;
                messageItem.MessageText = this.MessageText;
                messageItem.Nickname = _authenticationService.CurrentUserName();
                messageItem.Timestamp = DateTime.Now;
                messageItem.TimestampText = "Just Now";
                                
                var imageString = string.Empty;

                // The image is encoded only when one was chosen; otherwise an empty string is
                // sent.
                if (_selectedMediaFile != null){
                    var arr = _selectedMediaFile.Source.ToByteArray();
                    imageString = Convert.ToBase64String(arr);
                }

                _messageService.UpdatePostMessageItems(messageItem, this._authenticationService.CurrentUserSettings.uid, imageString);
                
                imageString = null;
                IsBusy = false;

                // Once the message has been handed to the service, navigation returns to the root
                // page.
                await _navigator.PopToRootAsync();
            }); 
		}

        void Setup()
        {
            // The guard makes repeated calls keep the picker that was already resolved.
            if (_mediaPicker != null)
                return;

            // DependencyService resolves the platform's registered IMediaPicker. CameraIsAvailable
            // is then set from it and raises its change notification.
            _mediaPicker = DependencyService.Get<IMediaPicker>();            
            CameraIsAvailable = _mediaPicker.IsCameraAvailable;
            
        }

        public INavigator Navigator { get {
                return _navigator;
            } 
        }

        public bool CameraIsAvailable
        {
            get { return _cameraIsAvailable; }
            set
            {
                if (_cameraIsAvailable != value)
                {
                    _cameraIsAvailable = value;
                    OnPropertyChanged("CameraIsAvailable");
                }
            }
        }

         private async Task<MediaFile> TakePicture()
        {
            
            return await _mediaPicker.TakePhotoAsync(new CameraMediaStorageOptions
            {                
                DefaultCamera = CameraDevice.Rear,
                MaxPixelDimension = 400
            }).ContinueWith (t => {
                if (t.IsFaulted)
					Status = t.Exception.InnerException.ToString ();
                else if (t.IsCanceled)
                    Status = "Canceled";
                else
                {
                    var mediaFile = t.Result;                    

                    // The stream factory returns the same mediaFile.Source each time the image
                    // source asks for it.
                    SelectedImage = ImageSource.FromStream(() => mediaFile.Source);
                                       
                    return mediaFile;
                }

                return null;
            }, _scheduler);
        }

        // picture from photo library
        private async Task<MediaFile> SelectPicture()
        {
            try
            {
                MediaFile mediaFile = await _mediaPicker.SelectPhotoAsync(new CameraMediaStorageOptions
                {
                    
                    DefaultCamera = CameraDevice.Front,
                    MaxPixelDimension = 400,
                });

                SelectedImage = ImageSource.FromStream(() => mediaFile.Source);
                
                return mediaFile;
            }
            catch (Exception ex)
            {
                // Any exception, including one raised on cancel, is reported through Status, and
                // the method returns null.
                Status = ex.Message;
            }

            return null;
        }

        public Int32 MessageGroupId {
            get
            {
                return _MessageGroupId;
            }
            set
            {
                // No change notification is raised, so bindings on this value do not refresh when
                // it changes.
                if (_MessageGroupId != value)
                {
                    _MessageGroupId = value;
                }
            }
        }

        public string MessageGroupName
        {
            get
            {
                return _MessageGroupName;
            }
            set
            {
                // String.Compare is culture-sensitive and accepts null on either side.
                if (String.Compare(value, _MessageGroupName) != 0)
                {
                    _MessageGroupName = value;
                }
            }
        }


        public Int32 ParentMessageId{            
            get
            {
                return _parentMessageId;
            }
            set
            {
                if (_parentMessageId != value)
                {
                    _parentMessageId = value;
                }
            }            
		}

        public string ParentMessageText {
            get{
                return _parentMessageText;
            }
            set{
                if(!_parentMessageText.Equals(value)){
                    _parentMessageText = value;
                    OnPropertyChanged("ParentMessageText");
                    // ParentMessageVisible depends on this text, so its change is raised as well.
                    OnPropertyChanged("ParentMessageVisible");
                }
            }
        }

        public string Status
        {
            get
            {
                return _status;
            }
            private set
            {
                SetProperty(ref _status, value);
            }
        }

        
        public ImageSource SelectedImage
        {
            get
            {
                return _selectedImage;
            }
            set
            {
                // This is a reference comparison, so assigning a new ImageSource always notifies,
                // even if it shows the same picture.
                if (_selectedImage != value)
                {
                    _selectedImage = value;
                    OnPropertyChanged("SelectedImage");

                }
            }
        }

		public string MessageText {
			get {
				return _messageText;
			}
			set {
				if (!_messageText.Equals (value)) {
                    _messageText = value;
                    OnPropertyChanged("MessageText");
				}
			}
		}

		public string PhotoImageUrl {
			get {
				return _photoImageUrl;
			}
			set {
				// The static string.Equals accepts null on both sides, so this field can start out
				// null.
				if (!string.Equals (_photoImageUrl, value)) {
					_photoImageUrl = value;
                    OnPropertyChanged("PhotoImageUrl");
				}
			}
		}

		public bool ParentMessageVisible {
			
			get {				
				
				// For example, "Comment" with empty parent text gives true, while "Message" with
				// empty parent text gives false.
				if (!String.IsNullOrEmpty (_parentMessageText) || _messageOrComment.Equals("Comment"))
					return true;
				
				return false;				
			}		
		}

		public string MessageOrComment {
			get {
				return _messageOrComment;
			}
			set {
				if (!_messageOrComment.Equals (value)) {
					_messageOrComment = value;
                    OnPropertyChanged("MessageOrComment");
                    OnPropertyChanged("HeaderText");
                    OnPropertyChanged("FooterText");
                    OnPropertyChanged("PlaceholderText");
                    OnPropertyChanged("ParentMessageVisible");
				}
			}
		}

		public string HeaderText {
			get {
				// With MessageOrComment set to "Comment" this reads "Post a Comment"; the footer
				// and placeholder follow the same pattern.
				return "Post a " + MessageOrComment;
			}			
		}

		public string FooterText {
			get {
				return "Post " + MessageOrComment;
			}			
		}

		public string PlaceholderText {
			get {
				return "Type Your " + MessageOrComment;
			}			
		}
	}
}

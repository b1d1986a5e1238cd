/*
 * Lets the user add a food or drink photo, either taken with the camera or picked from the
 * gallery, and then opens GoodBadViewModel with the chosen file and the selected meal type. The
 * command stores the meal type from its parameter and dispatches on MediaTypeSelected. That
 * property starts as Gallery and is switched by SelectGallery and SelectPhoto. The media picker is
 * fetched from the dependency service once and reused, and failures and cancellation are reported
 * through Status.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Miberio.Core.Interfaces;
using Miberio.Core.Services.Media;
using Miberio.Core.ViewModels;
using Miberio.Entities;
using Xamarin.Forms;
using Miberio.Model.Enums;


namespace Miberio.ViewModels
{
	public class AddFoodDrinkViewModel : ViewModelBase
    {
        private readonly INavigator _navigator;
        private IMediaPicker _mediaPicker;
        /// <summary>
        /// Captured when the object is built, so it must be constructed on a thread with a
        /// synchronization context, such as the UI thread; otherwise this call throws.
        /// TakePicture's continuation runs on this scheduler.
        /// </summary>
        private readonly TaskScheduler _scheduler = TaskScheduler.FromCurrentSynchronizationContext();
        public AddFoodDrinkViewModel(INavigator navigator)
		{
            Setup();
            _navigator = navigator;
            HelpKey = "help_addfooddrink";
            AddFoodDrinkImageCommand = new Command<string>((key) =>
                {
                    // The parameter is a numeric string cast to MealTypes, so "2" becomes
                    // (MealTypes)2; a non-numeric key makes Convert.ToInt16 throw a
                    // FormatException.
                    _selectedMealType = (MealTypes)Convert.ToInt16(key);
                    SelectMediaPicker();
                });

            SelectGallery();
        }

        public ICommand AddFoodDrinkImageCommand { get; set;}
        private string _status;

        private bool _cameraIsAvailable;

        private MealTypes _selectedMealType;
        private MediaPickerTypes _mediaTypeSelected;

        private void Setup()
        {
            if (_mediaPicker != null)
                return;

            _mediaPicker =
                DependencyService.Get<IMediaPicker>();

            CameraIsAvailable = _mediaPicker.IsCameraAvailable;
        }

        private async void SelectMediaPicker()
        {
            // Camera mode does nothing when no camera is available.
            if (MediaTypeSelected == MediaPickerTypes.Camera && CameraIsAvailable)
                await TakePicture();
            else if (MediaTypeSelected == MediaPickerTypes.Gallery)
                await SelectPicture();
        }

        private async Task<MediaFile> TakePicture()
        {
            // Setup returns at once after its first call, because the picker is kept.
            Setup();
            return await  _mediaPicker.TakePhotoAsync(new CameraMediaStorageOptions
            {
                DefaultCamera = CameraDevice.Rear,
                MaxPixelDimension = 400
            }).ContinueWith((t) =>
            {
                // A fault shows the inner exception's full text and a cancellation shows
                // "Canceled"; both give a null result and skip navigation.
                if (t.IsFaulted)
                {
                    Status = t.Exception.InnerException.ToString();
                }
                else if (t.IsCanceled)
                {
                    Status = "Canceled";
                }
                else
                {
                    var mediaFile = t.Result;

                    // Navigation is started but not awaited inside the continuation, which returns
                    // the file right away.
                    _navigator.PushAsync<GoodBadViewModel>(viewModel =>
                    {
                        viewModel.MediaFile = mediaFile;
                        viewModel.MealType = _selectedMealType;
                    });

                    return mediaFile;
                }

                return null;
            }, _scheduler);
        }

        public MediaPickerTypes MediaTypeSelected
        {
            get{ return _mediaTypeSelected; }
            set {
                if (_mediaTypeSelected != value) {
                    _mediaTypeSelected = value;
                    OnPropertyChanged("MediaTypeSelected");
                }
            }
        }

        public bool CameraIsAvailable
        {
            get { return _cameraIsAvailable; }
            set {
                if (_cameraIsAvailable != value) {
                    _cameraIsAvailable = value;
                    OnPropertyChanged("CameraIsAvailable");
                }
            }
        }



        private async Task SelectPicture()
        {
            Setup();

            try
            {
                var mediaFile = await _mediaPicker.SelectPhotoAsync(new CameraMediaStorageOptions
                {
                    DefaultCamera = CameraDevice.Front,
                    MaxPixelDimension = 400
                });

                await _navigator.PushAsync<GoodBadViewModel>(viewModel =>
                {
                    viewModel.MediaFile = mediaFile;
                    viewModel.MealType = _selectedMealType;

                });
            }
            catch (System.Exception exception)
            {
                // Unlike TakePicture, errors here, including any from navigation, are caught, and
                // only the message is shown.
                Status = exception.Message;
            }
        }

        public string Status
        {
            get { return _status; }
            private set { SetProperty(ref _status, value); }
        }

        public void SelectGallery()
        {
            MediaTypeSelected = MediaPickerTypes.Gallery;
        }

        public void SelectPhoto()
        {
            MediaTypeSelected = MediaPickerTypes.Camera;
		}


    }

}

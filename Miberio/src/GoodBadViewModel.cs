/*
 * Lets the user label a captured meal photo as a good or a bad choice. Both commands lead into
 * CommitChoice, which reads the photo stream from MediaFile and encodes it as Base64. It then
 * passes the image, the chosen type and MealType to the health data service, and pops the current
 * page through the navigator. MediaFile must be set before ImageSource is read or either command
 * runs, because both use its Source.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Miberio.Core.ViewModels;
using Miberio.Core.Interfaces;
using Miberio.Model.Entities;
using Miberio.Interfaces;
using Miberio.Model.Enums;
using Miberio.Core.Services.Media;
using Miberio.Core.Extensions;

namespace Miberio
{
    public class GoodBadViewModel : Miberio.Core.ViewModels.ViewModelBase
    {
        private IHealthDataService _healthDataService;
        private Miberio.Interfaces.IAuthenticationService _authenticationService;
        private readonly INavigator _navigator;

        public GoodBadViewModel(Miberio.Interfaces.IAuthenticationService authenticationService, IHealthDataService healthDataService, INavigator navigator)
        {
            _authenticationService = authenticationService;
            _healthDataService = healthDataService;
            _navigator = navigator;
            GoodChoiceCommand = new Command(GoodChoiceMade);
            BadChoiceCommand = new Command(BadChoiceMade);
        }

        public ICommand GoodChoiceCommand { get; set; }

        public ICommand BadChoiceCommand { get; set; }

        private ImageSource _imageSource;

        private MediaFile _mediaFile;

        public MediaFile MediaFile
        {
            get
            {
                return _mediaFile;
            }
            set
            {
                SetProperty(ref _mediaFile, value);
            }
        }

        private MealTypes _mealType;
        public MealTypes MealType
        {
            get { return _mealType; }
            set { SetProperty(ref _mealType, value); }
        }

        /// <summary>
        /// Each read builds a new stream-backed source and overwrites _imageSource. The factory
        /// lambda reads MediaFile.Source only when the image control requests the stream.
        /// </summary>
        public ImageSource ImageSource => _imageSource = ImageSource.FromStream(() => MediaFile.Source);

        public void GoodChoiceMade()
        {
            CommitChoice(ChoiceTypes.Good);
        }

        public void BadChoiceMade()
        {
            CommitChoice(ChoiceTypes.Bad);
        }

        /// <summary>
        /// Good and Bad differ only in the ChoiceTypes value passed here, so any change to how a
        /// choice is stored belongs in this one method.
        /// </summary>
        private async void CommitChoice(ChoiceTypes choiceType)
        {
            var bytes = _mediaFile.Source.ToByteArray();
            var base64 = Convert.ToBase64String(bytes);
            _healthDataService.UpdateFoodDiaryItems(choiceType, MealType, base64);
            base64 = null;
            bytes = null;
            // The page is popped only after the diary update call has returned, so the user goes
            // back to the previous page.
            await _navigator.PopAsync();
        }
    }

}

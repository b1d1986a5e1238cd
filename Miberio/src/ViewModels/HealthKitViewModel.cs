/*
 * View model for the Apple Health page. It sets the page's help key and exposes IsBusy, which
 * raises a property change on every set so bound views update.
 */
using Xamarin.Forms;
using Miberio.Core.ViewModels;

namespace Miberio.ViewModels
{
    public class HealthKitViewModel : ViewModelBase
    {
        bool _isBusy;

        public HealthKitViewModel()
        {
            HelpKey = "help_applehealth";
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; OnPropertyChanged("IsBusy"); }
        }
    }
}

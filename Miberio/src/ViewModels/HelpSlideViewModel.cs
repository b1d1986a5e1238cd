/*
 * Empty view model for the help slide page that adds nothing to ViewModelBase.
 */
using Miberio.Core.ViewModels;

namespace Miberio.ViewModels
{
    public class HelpSlideViewModel : ViewModelBase
    {
		public HelpSlideViewModel ()
        {
        }

    }
}

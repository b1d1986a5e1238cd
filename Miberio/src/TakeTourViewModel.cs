/*
 * An empty view model adding nothing to what ViewModelBase provides.
 */
using Miberio.Core;
using Miberio.Core.ViewModels;

namespace Miberio
{
    public class TakeTourViewModel : ViewModelBase
    {
        public TakeTourViewModel()
        {

        }
    }

}

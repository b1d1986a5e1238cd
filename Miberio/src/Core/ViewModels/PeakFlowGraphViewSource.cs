/*
 * A graph data source that gives two current readings and their two maximums as doubles, and
 * raises property-change notifications.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Miberio.Core.ViewModels
{
    public interface PeakFlowGraphViewSource : INotifyPropertyChanged
    {
        double GetPEF();

        double GetFev1();

        double GetMaxPEF();

        double GetMaxFev1();

    }

}

/*
 * A graph data source with three single readings and an indexed series of samples whose length
 * getPlethCount reports, plus change notification.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Miberio.Core.ViewModels
{
    public interface PulseOxGraphViewSource : INotifyPropertyChanged
    {
        int getSpo2();

        int getPulse();

        float getPerf();

        double getPleth(uint offset);

        uint getPlethCount();
    }

}

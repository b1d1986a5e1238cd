using Miberio;
using Newtonsoft.Json;
using Vernacular;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Asthma
{
    public partial class CarerSettings : ScrollView, IDataSubscriber, IParamSubscriber, IThemeChangedSubscriber
    {
        
    }
}

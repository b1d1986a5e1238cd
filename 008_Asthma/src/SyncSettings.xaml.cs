using Miberio;
using Newtonsoft.Json;
using Vernacular;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Asthma
{
    [XamlFilePath("Pages/CarerSettings.xaml")]
    public partial class CarerSettings : ScrollView, IDataSubscriber, IParamSubscriber, IThemeChangedSubscriber
    {
        
    }
}

using Xamarin.Forms;

namespace Asthma
{
    public partial class Subscribe : AbsoluteLayout, Miberio.ISubscriptionItemUpdateSubscriber
    {
    }
}

/*
 * Builds the slide's XAML layout and binds the slide and its Settings element to
 * BuddyBandSettingsViewModel instances resolved from the Autofac container.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Autofac;

namespace Miberio
{
    public partial class BuddySettingsSlide : StackLayout
    {
        public BuddySettingsSlide(IComponentContext container)
        {
            InitializeComponent();

            BindingContext = container.Resolve<BuddyBandSettingsViewModel>();
            Settings.BindingContext = container.Resolve<BuddyBandSettingsViewModel>();
        }
    }
}

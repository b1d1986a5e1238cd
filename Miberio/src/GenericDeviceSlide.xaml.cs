/*
 * Code-behind for a StackLayout slide whose constructor only loads its XAML-defined layout.
 */
using Xamarin.Forms;
using Miberio.Controls;
using Miberio.Core.ViewModels;
using Miberio.Core.Services;
using Autofac;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class GenericDeviceSlide : StackLayout
    {
        public GenericDeviceSlide()
        {
            InitializeComponent();
        }       
    }
}

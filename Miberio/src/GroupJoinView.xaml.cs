/*
 * Code-behind for a page whose whole layout comes from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Miberio.Controls;

namespace Miberio
{
    public partial class GroupJoinView : Activ8ContentPage
    {
        public GroupJoinView()
        {
            // Loads the XAML; named controls stay null until this runs.
            InitializeComponent();
        }
    }
}

/*
 * Shows one HealthKitItem row, picking icons from its read and write flags and showing an
 * activation hint when writing is not granted.
 */
using Xamarin.Forms;
using Miberio.Controls;

namespace Miberio
{
    public partial class HealthKitItemView : StackLayout
    {
        public HealthKitItemView(HealthKitItem item)
        {
            BindingContext = item;
            InitializeComponent();

            ImgCanWrite.RawSource = item.CanWrite ? "AHIcons_AH_Write_Active.png" : "AHIcons_AH_Write_Off.png";

            // The icon is Active if either flag is set, so an Image of "x" with only CanRead gives
            // "x_Active.png".
            string imageSource = string.Format("{0}{1}.png",item.Image, (item.CanRead || item.CanWrite)? "_Active" : "_Off");
            ImgIcon.RawSource = imageSource;

            ActiveWrite.IsVisible = !item.CanWrite;

            if (ActiveWrite.IsVisible)
            {
                ActiveWrite.Text = "Activate in\nApple Health";
            }
        }
    }
}

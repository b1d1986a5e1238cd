/*
 * Scrollable notice page whose OK button stores the current UTC time as the last-read notification
 * time and then pops the page.
 */
using System;

using Xamarin.Forms;
using Vernacular.Xaml;
using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
    public partial class NotificationPage : ScrollView
    {
        public NotificationPage()
        {
            InitializeComponent();

            _ok.Clicked += _ok_Clicked;
        }

        void _ok_Clicked(object sender, EventArgs e)
        {
            DateTime now = DateTime.UtcNow;
            // The round-trip "o" format keeps the UTC kind and full precision.
            CommonApp.CurrentCommonApp.getDataModel().SetParameter("user-last-notification-read", now.ToString("o"), false, -1L, (WConnection)null);
            CommonApp.CurrentCommonApp.Pop();
        }
    }
}

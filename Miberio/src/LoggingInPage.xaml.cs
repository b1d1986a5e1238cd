/*
 * Shows progress while the data model loads initial data, then hands control to the app state
 * machine on success or authentication failure, or offers a retry on network error. AppearAction
 * starts a load on the main thread and DisappearAction cancels it through the interlock that each
 * load creates.
 */
using System;
using System.Text;

using Vernacular;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggingInPage : StackLayout
    {
        /// <summary>
        /// Cancel handle of the latest load; null until the first KickOff, so DisappearAction
        /// checks it.
        /// </summary>
        BackgroundInterlock interlock_;
        public LoggingInPage()
        {
            InitializeComponent();
            BindingContext = this;
            _retry.Clicked += _retry_Clicked;
        }

        private void _retry_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(KickOff);
        }

        void progress(int stage, int stages, String tracker)
        {
            CommonApp.CurrentCommonApp.Log("Login: {0}", tracker);
            var md = MetaData.find_builtin(tracker);
            if (md != null)
            {
                tracker = Catalog.GetString(md.Label);
            }
            // With a stage count the label shows a truncated percentage, e.g. stage 2 of 3 gives
            // 66.67 and then "66%"; otherwise it shows the tracker text, translated when it names
            // a built-in entry.
            if (stages > 0)
            {
                int N;
                int M;
                int.TryParse(Convert.ToString(stage), out N);
                int.TryParse(Convert.ToString(stages), out M);
                var a = Convert.ToString((int)((double)N / M * 100.0));
                _infolabel.Text = $"{a}%";
            }
            else
            {
                _infolabel.Text = tracker;
            }
        }

        async void KickOff()
        {
            _retry.IsVisible = false;
            _activity.IsVisible = true;

            // A fresh interlock per attempt means a retry replaces the earlier handle, and
            // DisappearAction cancels only the newest load.
            interlock_ = new BackgroundInterlock();
            var result = await CommonApp.CurrentCommonApp.getDataModel().LoadInitialData(progress, interlock_);

            if (result == LoadDataResult.FINISHED)
            {
                CommonApp.CurrentCommonApp.GetAppStateMachine().LoadFinished();
                return;
            }
            else if (result == LoadDataResult.NET_ERROR)
            {
                _infolabel.Text = "There was an error";
                _retry.IsVisible = true;
                _activity.IsVisible = false;
                return;
            }
            else if (result == LoadDataResult.AUTH_ERROR)
            {
                CommonApp.CurrentCommonApp.GetAppStateMachine().AuthenticationFailed();
            }
        }

        public Action AppearAction
        {
            get
            {
                return () =>
                    {
                        Device.BeginInvokeOnMainThread(KickOff);
                    };
            }
        }

        public Action DisappearAction
        {
            get
            {
                return () =>
                    {
                        if (interlock_ != null)
                            interlock_.Cancel();
                    };
            }
        }
    }
}

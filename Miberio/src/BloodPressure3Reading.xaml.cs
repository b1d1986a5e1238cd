/*
 * A Xamarin.Forms panel walks the user through a blood pressure reading and counts ticks from a
 * timer that calls OnTimer. StartTimeout sets the count to zero and shows the start instructions.
 * Each tick, run on the main thread, advances the count and, at set thresholds, swaps in the
 * transmit message and then shows the warning. StopTimeout sets the count to -1, so ticks are
 * ignored until the next start.
 */
using System;
using SelviTro;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Vernacular;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BloodPressure3Reading : StackLayout, SelviTro.Timer.Delegate
    {
        private SelviTro.Timer timer_;
        private Action abort_;
        private int instruction_ticks;
        private int warning_ticks_;
        private int timer_count_;

        public BloodPressure3Reading(int instruction_s, int warning_s, Action abort)
        {
            this.Resources = Theme.GetResourceDictionary();
            InitializeComponent();

            _abort_button.Clicked += _abort_button_Clicked;

            abort_ = abort;
            // Ceiling division by ten: 25 seconds gives 3 ticks and 30 gives 3. A value of 0 gives
            // 0, which turns the warning off in OnTimer.
            this.warning_ticks_ = (warning_s + 9) / 10;
            this.instruction_ticks = (instruction_s + 9) / 10;
            // -1 means counting is off, so timer ticks change nothing until StartTimeout is
            // called.
            this.timer_count_ = -1;
            HideWarning();

            this.timer_ = new SelviTro.Timer(CommonApp.CurrentCommonApp.getThreadService(), CommonApp.CurrentCommonApp.getLogger(),
                                    "'Waiting Message Updates", 10f, this);
            _instruction_container.LabelList = new string[] {Catalog.GetString("Press the Start/Stop button to begin.")};
        }

        private void _abort_button_Clicked(object sender, EventArgs e)
        {
            abort_();
        }

        void ShowWarning()
        {
            _warning_container.IsVisible = true;
            _instruction_container.IsVisible = false;
        }

        void ShowTransmit()
        {
            _instruction_container.LabelList = new string[] { Catalog.GetString("Your result will be transmitted.") };
            _instruction_container.AnimatedImage = "bloodpressure3_end";
            _instruction_container.StaticImage = "bloodpressure3_end_still";
        }

        void HideWarning()
        {
            _warning_container.IsVisible = false;
        }

        public void StartTimeout()
        {
            timer_count_ = 0;
            _instruction_container.IsVisible = true;
            _instruction_container.LabelList = new string[] { Catalog.GetString("Press the Start/Stop button to begin.") };
            _instruction_container.AnimatedImage = "bloodpressure3_start";
            _instruction_container.StaticImage = "bloodpressure3_start_still";
            HideWarning();
        }

        public void StopTimeout()
        {
            timer_count_ = -1;
        }

        public void OnTimer()
        {
            // The timer callback may arrive on another thread, so the count and the view change
            // only on the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (timer_count_ >= 0)
                {
                    timer_count_++;

                    // Equality means each change fires once per run, because the count keeps
                    // rising past the threshold.
                    if (instruction_ticks > 0 && timer_count_ == instruction_ticks)
                    {
                        ShowTransmit();
                    }
                    if (warning_ticks_ > 0 && timer_count_ == warning_ticks_)
                    {
                        ShowWarning();
                    }
                }
            });
        }

        /// <summary>
        /// Unlike ShowWarning, this also shows the detected-user warning.
        /// </summary>
        public void WrongUser()
        {
            _warning_container.IsVisible = true;
            _instruction_container.IsVisible = false;
            _detected_warning.IsVisible = true;
        }
    }
}

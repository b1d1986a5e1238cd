/*
 * Button that briefly shows a confirmation or failure message and then reverts to its action text.
 * ShowConfirmation and ShowFailure switch text and colours at once and wait Delay milliseconds on
 * a background task. They then restore the action look on the main thread, and IsConfirming is
 * true for that window. Subclasses choose the palette by overwriting the four protected colour
 * fields in their constructors.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Vernacular.Xaml;

namespace Miberio
{
    using static Theme;

    public class NeutralConfirmationButton : NeutralActionButton
    {
        protected string actionText;
        protected string confirmationText;
        protected string failureText;
        /// <summary>
        /// Milliseconds the message stays up. The setter ignores negative values, so setting -5
        /// keeps the previous value.
        /// </summary>
        int delay = 1000;

        private bool isConfirming = false;
        public bool IsConfirming
        {
            set => isConfirming = value;
            get => isConfirming;
        }
        /// <summary>
        /// Every text passes through Catalog.GetString before it is stored. Only ActionText is
        /// shown at once; the others wait for ShowConfirmation or ShowFailure.
        /// </summary>
        public string ActionText
        {
            set
            {
                actionText = Catalog.GetString(value);
                Text = actionText;
            }
            get => actionText;
        }
        public string ConfirmationText
        {
            set => confirmationText = Catalog.GetString(value);
            get => confirmationText;
        }
        public string FailureText
        {
            set => failureText = Catalog.GetString(value);
            get => failureText;
        }
        public int Delay
        {
            set => delay = value >= 0 ? value : delay;
            get => delay;
        }

        protected Color action_BGColor;
        protected Color action_TextColor;
        protected Color confirmation_BGColor;
        protected Color confirmation_TextColor;

        public NeutralConfirmationButton() : base()
        {
            action_BGColor = GetTheme().NeutralButtonBGColor;
            action_TextColor = GetTheme().NeutralButtonTextColor;
            confirmation_BGColor = GetTheme().PinkButtonBGColor;
            confirmation_TextColor = GetTheme().PinkButtonTextColor;
            // actionText is still null here, so the button shows no text until ActionText is set.
            Text = actionText;
            BackgroundColor = action_BGColor;
            TextColor = action_TextColor;
        }

        public void ShowConfirmation(System.Action complete_action = null)
        {
            IsConfirming = true;
            Text = confirmationText;
            BackgroundColor = confirmation_BGColor;
            TextColor = confirmation_TextColor;
            FontAttributes = FontAttributes.Bold;
            // ContinueWith runs off the UI thread, so the restore goes through
            // BeginInvokeOnMainThread before touching the view. Each call schedules its own
            // restore, so a second call made within Delay is reverted when the first timer ends.
            Task.Delay(Delay).ContinueWith(delay_task =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Text = actionText;
                    BackgroundColor = action_BGColor;
                    TextColor = action_TextColor;
                    FontAttributes = FontAttributes.Bold;
                    IsConfirming = false;
                    // complete_action runs only after the action look is back, on the main thread.
                    if (complete_action != null)
                        complete_action();
                });
            });
        }

        public void ShowFailure()
        {
            IsConfirming = true;
            Text = failureText;
            BackgroundColor = confirmation_BGColor;
            TextColor = confirmation_TextColor;
            FontAttributes = FontAttributes.Bold;
            Task.Delay(Delay).ContinueWith(delay_task =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Text = actionText;
                    BackgroundColor = action_BGColor;
                    TextColor = action_TextColor;
                    FontAttributes = FontAttributes.None;
                    IsConfirming = false;
                });
            });
        }

        /// <summary>
        /// Pressing shows the confirmation background and releasing restores the action background,
        /// instead of the neutral pressed colour.
        /// </summary>
        protected override void ChangeColorOnTap(object sender, EventArgs e)
        {
            BackgroundColor = confirmation_BGColor;
        }

        protected override void ChangeColorOnRelease(object sender, EventArgs e)
        {
            BackgroundColor = action_BGColor;
        }
    }
}

/*
 * Button styled with the theme's blue colours and bold text, switching to the pressed colour while
 * held and back on release. Setting isInactive swaps in the inactive colours and disables the
 * button, or restores the blue colours and enables it.
 */
using System;
using Xamarin.Forms;

namespace Miberio
{
	public class BlueButton : Button
	{
		public BlueButton() : base()
		{
			Resources = Theme.GetResourceDictionary();
			BackgroundColor = Theme.GetTheme().BlueButtonBGColor;
			FontAttributes = FontAttributes.Bold;
            TextColor = Theme.GetTheme().BlueButtonTextColor;
			// The release handler sets the normal blue colour without checking isInactive.
			Pressed += ChangeColorOnTap;
            Released += ChangeColorOnRelease;
		}
        private void ChangeColorOnTap(object sender, EventArgs e)
        {
            BackgroundColor = Theme.GetTheme().BlueButtonPressedBGColor;
        }
        private void ChangeColorOnRelease(object sender, EventArgs e)
        {
            BackgroundColor = Theme.GetTheme().BlueButtonBGColor;
        }

        private bool _isInactive;
        public bool isInactive
        {
            get { return _isInactive;  }
            set {
                _isInactive = value;
                // Reads the property just assigned, so this branches on the new value.
                if( isInactive)
                {
                    BackgroundColor = Theme.GetTheme().ButtonInactiveBGColor;
                    TextColor =Theme.GetTheme().ButtonInactiveTextColor;
                    IsEnabled = false;
                }
                else
                {
                    BackgroundColor = Theme.GetTheme().BlueButtonBGColor;
                    TextColor = Theme.GetTheme().BlueButtonTextColor;
                    IsEnabled = true;
                }

            }
        }
    }
}

/*
 * Bold neutral button that changes to the pressed background while held and returns to the normal
 * one on release. Both handlers are virtual, so subclasses can repaint the press with their own
 * colours.
 */
using System;
using Xamarin.Forms;

namespace Miberio
{
    using static Theme;

    public class NeutralActionButton : Button
    {
        public NeutralActionButton()
        {
            Resources = GetResourceDictionary(); 
            FontAttributes = FontAttributes.Bold;
            BackgroundColor = GetTheme().NeutralButtonBGColor;
            TextColor = GetTheme().NeutralButtonTextColor;
            FontSize = 18;
            Pressed += ChangeColorOnTap;
            Released += ChangeColorOnRelease;
        }

        protected virtual void ChangeColorOnTap(object sender, EventArgs e)
        {
            BackgroundColor = Theme.GetTheme().NeutralButtonPressedBGColor;
        }

        protected virtual void ChangeColorOnRelease(object sender, EventArgs e)
        {
            BackgroundColor = Theme.GetTheme().NeutralButtonBGColor;
        }
    }
}

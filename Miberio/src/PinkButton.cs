/*
 * A bold pink themed button that takes the pressed background colour while held and returns to
 * normal pink on release.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
  public class PinkButton : Button
  {
    public PinkButton() : base()
    {
      Resources = Theme.GetResourceDictionary ();

      FontAttributes = FontAttributes.Bold;
      BackgroundColor = Theme.GetTheme().PinkButtonBGColor;
      TextColor       = Theme.GetTheme().PinkButtonTextColor;

      // The Pressed and Released pair restores the colour after every tap.
      Pressed += ChangeColorOnTap;
      Released += ChangeColorOnRelease;
    }

    void ChangeColorOnTap(object sender, EventArgs e)
    {   
      BackgroundColor = Theme.GetTheme().PinkButtonPressedBGColor;
    }

    void ChangeColorOnRelease(object sender, EventArgs e)
    {
      BackgroundColor = Theme.GetTheme().PinkButtonBGColor;
    }
  }
}

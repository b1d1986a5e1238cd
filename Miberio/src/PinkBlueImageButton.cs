using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
  public class PinkBlueImageButton : ImageButton
  {
    private bool _on;
    public event EventHandler Toggled;
    public event EventHandler ToggledOn;
    

    public bool IsLatch { get; set; } //Use this property if you want the toggle to work like a latch, i.e. once it has been toggled it doesn't go back the other way
    public bool IsOn { 
      get { return _on; }
      set {
        // Events fire only on a real change, including changes made from code. ToggledOn fires
        // only when turning on. Pink means on, blue means off.
        if (value != _on) {
          _on = value;
          if (_on) {
            BackgroundColor = Theme.GetTheme().PinkButtonBGColor;
          } else {
            BackgroundColor = Theme.GetTheme().BlueButtonBGColor;
          }

          if (Toggled != null) Toggled(this, EventArgs.Empty);
          if (ToggledOn != null && _on) ToggledOn(this, EventArgs.Empty);
        }
      }
    }

    public PinkBlueImageButton() : base()
    {
      // Starts blue to match _on being false.
      BackgroundColor = Theme.GetTheme().BlueButtonBGColor;
      Clicked += OnClicked;
    }

    void OnClicked(object sender, EventArgs args) {
      // A latch ignores taps once on. Only code can turn it back off.
      if(IsLatch) {
        if(!IsOn)
          IsOn = true;
      } else {
        IsOn = !IsOn;
      }
    }
  }
}

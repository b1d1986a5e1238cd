using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
  public class PinkBlueButton : Button
  {
    private bool _on;
    public event EventHandler Toggled;
    public event EventHandler ToggledOn;
    

    /// <summary>
    /// A latch only turns itself on by click. Setting IsOn to false from code still turns it off.
    /// </summary>
    public bool IsLatch { get; set; } //Use this property if you want the toggle to work like a latch, i.e. once it has been toggled it doesn't go back the other way
    public bool IsOn { 
      get { return _on; }
      set {
        // Events fire only on a real change, including changes made from code. ToggledOn fires
        // only when turning on.
        if (value != _on) {
          _on = value;
          if (_on) {
            BackgroundColor = Theme.GetTheme().TabInactiveBGColor;
            TextColor       = Theme.GetTheme().TabInactiveTextColor;
          } else {
            BackgroundColor = Theme.GetTheme().TabActiveBGColor;
            TextColor       = Theme.GetTheme().TabActiveTextColor;
          }

          if (Toggled != null) Toggled(this, EventArgs.Empty);
          if (ToggledOn != null && _on) ToggledOn(this, EventArgs.Empty);
        }
      }
    }

    public PinkBlueButton() : base()
    {
      // Starts in the off colours to match _on being false.
      BackgroundColor = Theme.GetTheme().TabActiveBGColor;
      TextColor       = Theme.GetTheme().TabActiveTextColor;
      Clicked += OnClicked;
    }

    void OnClicked(object sender, EventArgs args) {
      if(IsLatch) {
        if(!IsOn)
          IsOn = true;
      } else {
        IsOn = !IsOn;
      }
    }
  }
}

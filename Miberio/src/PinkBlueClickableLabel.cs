/*
 * A clickable label that acts as a toggle and shows its state with theme tab colours: inactive-tab
 * colours when on, active-tab colours when off. A click flips the state, or with IsLatch set it
 * only ever switches it on. IsOn raises Toggled on every change and ToggledOn only when turning
 * on. IsOnNoSignal changes the same state and colours but raises no events.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
  public class PinkBlueClickableLabel : Activ8ClickableLabel
  {
    private bool _on;
    public event EventHandler Toggled;
    public event EventHandler ToggledOn;
    

    public bool IsLatch { get; set; } //Use this property if you want the toggle to work like a latch, i.e. once it has been toggled it doesn't go back the other way
    public bool IsOn { 
      get { return _on; }
      set {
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

    /// <summary>
    /// Same field and colours as IsOn, but neither event fires, so listeners are not triggered when
    /// the state is set from code.
    /// </summary>
    public bool IsOnNoSignal {
      get { return _on; }
      set {
        if (value != _on) {
          _on = value;
          if (_on) {
            BackgroundColor = Theme.GetTheme().TabInactiveBGColor;
            TextColor       = Theme.GetTheme().TabInactiveTextColor;
          } else {
            BackgroundColor = Theme.GetTheme().TabActiveBGColor;
            TextColor       = Theme.GetTheme().TabActiveTextColor;
          }
        }
      }
    }

    public PinkBlueClickableLabel() : base()
    {
      BackgroundColor = Theme.GetTheme().TabActiveBGColor;
      TextColor       = Theme.GetTheme().TabActiveTextColor;
      OnClickEvent += OnClicked;
    }

    /// <summary>
    /// In latch mode the first click turns the label on and raises both events. Later clicks do
    /// nothing.
    /// </summary>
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

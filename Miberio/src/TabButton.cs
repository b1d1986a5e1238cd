/*
 * Tab header button with the same on/off, latch and event logic as NeutralToggleButton but without
 * a display text to manage. Only the colours change: off uses the tab's active colours and on uses
 * its inactive ones. ToggleOn, ToggleOff and Toggle repaint without raising Toggled or ToggledOn.
 */
using System;
using Xamarin.Forms;

namespace Miberio
{
    public class TabButton : Button
    {
        private bool _on = false;
        public event EventHandler Toggled;
        public event EventHandler ToggledOn; // indicates toggled from off to on

        public bool IsLatch
        {
            get;
            set;
        }

        /// <summary>
        /// Events fire only on a real change, with ToggledOn after Toggled and only when moving to
        /// on.
        /// </summary>
        public bool IsOn
        {
            get => _on;
            set
            {
                if (value != _on)
                {
                    _on = value;
                    SetColors();
                    Toggled?.Invoke(this, EventArgs.Empty);
                    if (_on)
                        ToggledOn?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public TabButton() : base()
        {
            BackgroundColor = Theme.GetTheme().TabActiveBGColor;
            TextColor = Theme.GetTheme().TabActiveTextColor;
            FontSize = 18;
            FontAttributes = FontAttributes.Bold;
            Clicked += OnClicked;
            FontAttributes = FontAttributes.Bold;
        }

        void OnClicked(object sender, EventArgs args)
        {
            // A latched tab ignores clicks while on, so selecting it again never clears it.
            if (IsLatch)
            {
                if (!IsOn)
                    IsOn = true;
            }
            else
                IsOn = !IsOn; // on tap toggle 
        }

        /// <summary>
        /// On maps to the TabInactive colours and off to the TabActive colours, the same look the
        /// constructor gives a new, off button.
        /// </summary>
        private void SetColors()
        {
            if (_on)
            {
                BackgroundColor=Theme.GetTheme().TabInactiveBGColor;
                TextColor = Theme.GetTheme().TabInactiveTextColor;
            }
            else
            {
                BackgroundColor = Theme.GetTheme().TabActiveBGColor;
                TextColor = Theme.GetTheme().TabActiveTextColor;
            }
        }

        public void ToggleOff()
        {
            _on = false;
            SetColors();
        }

        public void ToggleOn()
        {
            _on = true;
            SetColors();
        }

        public void Toggle()
        {
            _on = !_on;
            SetColors();
        }
    }
}

/*
 * Button that flips between an off look and an on look when clicked, adding a check mark after
 * DisplayText while on. Clicks go through the IsOn setter, which repaints and raises Toggled, plus
 * ToggledOn for a change to on. ToggleOn, ToggleOff and Toggle change the state and repaint
 * without raising either event. With IsLatch set, clicks can only switch it on.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Miberio
{
    public class NeutralToggleButton : Button
    {
        public static readonly BindableProperty DisplayTextProperty =
            BindableProperty.Create("DisplayText", typeof(string), typeof(NeutralToggleButton), "");

        public string DisplayText
        {
            get => (string) GetValue(DisplayTextProperty);
            set
            {
                SetValue(DisplayTextProperty, value);
                OnPropertyChanged("DisplayText");
            }
        }

        private bool _on = false;
        public event EventHandler Toggled;
        public event EventHandler ToggledOn; // indicates toggled from off to on

        public bool IsLatch
        {
            get;
            set;
        }

        /// <summary>
        /// Only a real change repaints and raises events; setting the current value again does
        /// nothing.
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

        public NeutralToggleButton() : base()
        {
            BackgroundColor = Theme.GetTheme().NeutralToggleButtonBGColor;
            TextColor = Theme.GetTheme().NeutralToggleButtonTextColor;
            FontSize = 18;
            FontAttributes = FontAttributes.None;
            Clicked += OnClicked;
            Text = DisplayText;
        }

        /// <summary>
        /// A latched button ignores clicks while on, so it can only be cleared through IsOn or
        /// ToggleOff.
        /// </summary>
        void OnClicked(object sender, EventArgs args)
        {
            if (IsLatch)
            {
                if (!IsOn)
                    IsOn = true;
            }
            else
                IsOn = !IsOn; // on tap toggle 
        }

        private void SetColors()
        {
            if (_on)
            {
                BackgroundColor = Theme.GetTheme().NeutralToggleButtonPressedBGColor;
                TextColor = Theme.GetTheme().NeutralToggleButtonPressedTextColor;
                FontAttributes = FontAttributes.Bold;
                // For example, DisplayText "Morning" shows as "Morning ✓".
                Text = string.Format("{0} ✓", DisplayText);
            }
            else
            {
                BackgroundColor = Theme.GetTheme().NeutralToggleButtonBGColor;
                TextColor = Theme.GetTheme().NeutralToggleButtonTextColor;
                FontAttributes = FontAttributes.None;
                Text = DisplayText;
            }
        }

        /// <summary>
        /// These three write _on directly, so Toggled and ToggledOn are not raised even when the
        /// state changes.
        /// </summary>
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

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "DisplayText")
                Text = DisplayText;
        }
    }
}

/*
 * Builds a heading row with a help icon above a collapsible help frame, all driven by four
 * bindable properties. Each property setter stores its value and raises OnPropertyChanged. The
 * override copies the new value into the label, the frame or the icon's accessibility label.
 * Clicks on the row, the icon or the frame all end in HelpClicked, which either hands the click to
 * an outside subscriber or toggles the frame itself.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Miberio
{
    public class HelpLabelContainer : StackLayout
    {
        public static readonly BindableProperty HeadingTextProperty =
            BindableProperty.Create("HeadingText", typeof(string), typeof(HelpLabelContainer), "");

        public static readonly BindableProperty HelpTextProperty =
            BindableProperty.Create("HelpText", typeof(string), typeof(HelpLabelContainer), "");

        public static readonly BindableProperty AccessibilityHelpTextProperty =
            BindableProperty.Create("AccessibilityHelpText", typeof(string), typeof(HelpLabelContainer), "");

        public static readonly BindableProperty HelpVisibleProperty =
            BindableProperty.Create("HelpVisible", typeof(bool), typeof(HelpLabelContainer), false);

        public string HeadingText
        {
            get => (string) GetValue(HeadingTextProperty);
            set
            {
                SetValue(HeadingTextProperty, value);
                OnPropertyChanged("HeadingText");
            }
        }

        public string HelpText
        {
            get => (string) GetValue(HelpTextProperty);
            set
            {
                SetValue(HelpTextProperty, value);
                OnPropertyChanged("HelpText");
            }
        }

        public string AccessibilityHelpText
        {
            get => (string) GetValue(AccessibilityHelpTextProperty);
            set
            {
                SetValue(AccessibilityHelpTextProperty, value);
                OnPropertyChanged("AccessibilityHelpText");
            }
        }

        public bool HelpVisible
        {
            get => (bool) GetValue(HelpVisibleProperty);
            set
            {
                SetValue(HelpVisibleProperty, value);
                OnPropertyChanged("HelpVisible");
            }
        }

        /// <summary>
        /// Raised by HelpClicked in place of the built-in toggle whenever anything has subscribed.
        /// </summary>
        public event EventHandler OnClickEvent;

        private Activ8ClickableStackLayout inner_ = new Activ8ClickableStackLayout();
        private Label lbl_ = new Label();
        private Activ8ClickableHelpButton icon_ = new Activ8ClickableHelpButton();
        private Activ8HelpFrame frame_ = new Activ8HelpFrame();

        public HelpLabelContainer()
        {
            Spacing = 10.0;
            Margin = new Thickness(0, 0, 0, 10);
            inner_.Orientation = StackOrientation.Horizontal;
            inner_.OnClickEvent += HelpClicked;

            lbl_.HorizontalTextAlignment = TextAlignment.Start;
            lbl_.VerticalTextAlignment = TextAlignment.Start;
            lbl_.FontSize = 18.0;
            lbl_.FontAttributes = FontAttributes.Bold;
            lbl_.TextColor = Theme.GetTheme().PageTextColor;
            // HeadingText is still its empty default here; the real heading arrives later through
            // OnPropertyChanged.
            lbl_.Text = HeadingText;
            icon_.OnClickEvent += HelpClicked;
            // With the empty default heading, this label reads " help. Tap to expand" until
            // AccessibilityHelpText is set, which replaces it outright.
            AccessibilityEffect.SetAccessibilityLabel(icon_, HeadingText + " help. Tap to expand");

            inner_.Children.Add(lbl_);
            inner_.Children.Add(icon_);

            frame_.HelpText = HelpText;
            frame_.IsVisible = HelpVisible;
            frame_.OnClickEvent += HelpClicked;

            Children.Add(inner_);
            Children.Add(frame_);
        }

        /// <summary>
        /// An OnClickEvent subscriber takes over the click entirely and the frame is not toggled;
        /// the frame shows or hides only when there is no subscriber. Toggling here changes
        /// frame_.IsVisible only, so HelpVisible keeps its last set value.
        /// </summary>
        void HelpClicked(object sender, EventArgs e)
        {
            if (OnClickEvent != null)
            {
                OnClickEvent(this, e);
                return;
            }
            else
                frame_.IsVisible = !frame_.IsVisible;
        }

        /// <summary>
        /// Also reached when a binding changes one of these properties, because BindableObject
        /// raises it on value changes, so bound values and directly set values both reach the
        /// children.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "HeadingText")
                lbl_.Text = HeadingText;

            if (propertyName == "HelpText")
                frame_.HelpText = HelpText;

            if (propertyName == "HelpVisible")
                frame_.IsVisible = HelpVisible;

            if (propertyName == "AccessibilityHelpText")
                AccessibilityEffect.SetAccessibilityLabel(icon_, AccessibilityHelpText);
        }
    }
}

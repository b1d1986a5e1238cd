/*
 * Builds reusable Xamarin.Forms pieces that share colours from Theme.GetTheme(). They are a
 * fingerprint prompt overlay, a floating OK button that animates in on its own, three help frames,
 * and a hint row with bouncing arrows. The help frames and the hint mirror a bindable text
 * property into an inner Label from their OnPropertyChanged overrides. The OK button and the hint
 * build or animate their children through Device.BeginInvokeOnMainThread, so that work runs after
 * the constructor has returned.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Miberio
{
    public partial class Activ8FingerprintView : AbsoluteLayout
    {
        public delegate void DisplayScannerDelegate();
        public delegate void CancelActionDelegate();

        private Label status_;

        private bool cancelled_ = false;

        /// <summary>
        /// Prepares the overlay for a new scan: it resets the prompt text, shows the view and
        /// stores the caller's cancel action in OnCancel, replacing any action from an earlier
        /// call.
        /// </summary>
        public void ShowScanner(CancelActionDelegate cancelAction)
        {
            status_.Text = "Place your finger on the scanner";

            IsVisible = true;

            OnCancel = cancelAction;
        }

        /// <summary>
        /// Replaces the prompt text wholesale; call it on the UI thread, since it writes a Label
        /// directly.
        /// </summary>
        public void UpdateStatus(string msg)
        {
            status_.Text = msg;
        }

        /// <summary>
        /// Reports the cancelled_ flag, which starts false for each new instance.
        /// </summary>
        public bool UserCancelled()
        {
            return cancelled_;
        }
    }

    /// <summary>
    /// A round "OK" button, 50 by 50 with a corner radius of 25, centred in a layout that fills its
    /// parent; it starts invisible and plays an entrance animation.
    /// </summary>
    public class Activ8FloatingOKButton : StackLayout
    {
        public event EventHandler OnClickEvent;

        public Activ8FloatingOKButton()
        {
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            var inner = new Activ8ClickableFrame()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                CornerRadius = 25,
                HeightRequest = 50,
                WidthRequest = 50,
                BackgroundColor = Theme.GetTheme().BlueButtonBGColor,
                BorderColor = Theme.GetTheme().BlueButtonBGColor,
                HasShadow = true,
                Margin = 0,
                Content = new Label()
                {
                    Text = "OK",
                    FontSize = 26.0,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Theme.GetTheme().PinkButtonTextColor,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                },
                Opacity = 0
            };
            // The inner frame's click is routed through OnClick so that subscribers to
            // OnClickEvent see this outer button as the sender.
            inner.OnClickEvent += OnClick;
            Children.Add(inner);

            // Delay runs its continuation off the UI thread, so the animation is marshalled back
            // with BeginInvokeOnMainThread. The total sequence is a 1000 ms wait, then about 1000
            // ms of motion: 350 scale up, 3 × 100 wobble, 350 scale down.
            Task.Delay(1000).ContinueWith((t) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The fade-in is not awaited, so it runs alongside the first 350 ms scale-up
                    // instead of before it.
                    CommonApp.CurrentCommonApp.AsyncReport(inner.FadeTo(1.0, 350));
                    await inner.ScaleTo(1.25, 350);
                    await inner.RotateTo(-10, 100);
                    await inner.RotateTo(10, 100);
                    await inner.RotateTo(0, 100);
                    await inner.ScaleTo(1.0, 350);
                });
            });
        }


        /// <summary>
        /// Overrides that skip calling this base method stop OnClickEvent from firing.
        /// </summary>
        public virtual void OnClick(object o, EventArgs e)
        {
            OnClickEvent?.Invoke(this, e);
        }
    }

    /// <summary>
    /// Neutral help banner: an info icon beside wrapped text on an inner panel, inside a 4-unit
    /// border of the NeutralHighlight colour. The negative and positive variants differ only in
    /// colours and icon.
    /// </summary>
    public class Activ8HelpFrame : Activ8ClickableFrame
    {
        public static readonly BindableProperty HelpTextProperty =
            BindableProperty.Create(propertyName: "HelpText",
                                    returnType: typeof(string),
                                    declaringType: typeof(Activ8HelpFrame),
                                    defaultValue: "",
                                    defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Values set through a binding go straight to SetValue and skip this setter. The
        /// OnPropertyChanged override still sees the "HelpText" change, because BindableObject
        /// raises it from SetValue.
        /// </summary>
        public string HelpText
        {
            get { return (string)GetValue(HelpTextProperty); }
            set
            {
                SetValue(HelpTextProperty, value);
                // With no argument, CallerMemberName passes "HelpText", so the label is refreshed
                // again even when SetValue saw no change.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// These field initialisers run before the constructor body, so the children exist when
        /// they are styled and added below.
        /// </summary>
        StackLayout inner_ = new StackLayout();
        Image icon_ = new Image();
        Label lbl_ = new Label();

        public Activ8HelpFrame()
        {
            Margin = 0;

            Padding = 4;

            BackgroundColor = Theme.GetTheme().NeutralHighlight;
            BorderColor = Theme.GetTheme().NeutralHighlight;

            inner_.Orientation = StackOrientation.Horizontal;
            inner_.Spacing = 15;
            inner_.Padding = 15;
            inner_.BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor;

            icon_.Source = "help_icon_info";
            icon_.HeightRequest = 40;

            // At construction this copies the default empty string; later values arrive through
            // OnPropertyChanged.
            lbl_.Text = HelpText;
            lbl_.FontSize = 18;
            lbl_.TextColor = Theme.GetTheme().PageTextColor;
            lbl_.VerticalTextAlignment = TextAlignment.Center;

            inner_.Children.Add(icon_);
            inner_.Children.Add(lbl_);

            Content = inner_;
        }

        /// <summary>
        /// The name check keeps unrelated changes such as layout or colour from rewriting the
        /// label.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "HelpText")
                lbl_.Text = HelpText;
        }

    }

    /// <summary>
    /// Error-style help banner: same layout as Activ8HelpFrame, with NegativeHighlight as its
    /// border colour and the error icon.
    /// </summary>
    public class Activ8HelpNegativeFrame : Activ8ClickableFrame
    {
        public static readonly BindableProperty HelpTextProperty =
            BindableProperty.Create(propertyName: "HelpText",
                                    returnType: typeof(string),
                                    declaringType: typeof(Activ8HelpNegativeFrame),
                                    defaultValue: "",
                                    defaultBindingMode: BindingMode.TwoWay);

        public string HelpText
        {
            get { return (string)GetValue(HelpTextProperty); }
            set
            {
                SetValue(HelpTextProperty, value);
                OnPropertyChanged();
            }
        }

        StackLayout inner_ = new StackLayout();
        Image icon_ = new Image();
        Label lbl_ = new Label();

        /// <summary>
        /// The order matters: styling first, then adding the icon before the label so the icon sits
        /// on the left, then setting Content.
        /// </summary>
        public Activ8HelpNegativeFrame()
        {
            Margin = 0;

            Padding = 4;

            BackgroundColor = Theme.GetTheme().NegativeHighlight;
            BorderColor = Theme.GetTheme().NegativeHighlight;

            inner_.Orientation = StackOrientation.Horizontal;
            inner_.Spacing = 15;
            inner_.Padding = 15;
            inner_.BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor;

            icon_.Source = "help_icon_error";
            icon_.HeightRequest = 40;

            lbl_.Text = HelpText;
            lbl_.FontSize = 18;
            lbl_.TextColor = Theme.GetTheme().PageTextColor;
            lbl_.VerticalTextAlignment = TextAlignment.Center;

            inner_.Children.Add(icon_);
            inner_.Children.Add(lbl_);

            Content = inner_;
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "HelpText")
                lbl_.Text = HelpText;
        }

    }

    /// <summary>
    /// Success-style help banner: same layout as Activ8HelpFrame, with PositiveHighlight as its
    /// border colour and the tick icon.
    /// </summary>
    public class Activ8HelpPositiveFrame : Activ8ClickableFrame
    {
        public static readonly BindableProperty HelpTextProperty =
            BindableProperty.Create(propertyName: "HelpText",
                                    returnType: typeof(string),
                                    declaringType: typeof(Activ8HelpPositiveFrame),
                                    defaultValue: "",
                                    defaultBindingMode: BindingMode.TwoWay);

        public string HelpText
        {
            get { return (string)GetValue(HelpTextProperty); }
            set
            {
                SetValue(HelpTextProperty, value);
                OnPropertyChanged();
            }
        }

        StackLayout inner_ = new StackLayout();
        Image icon_ = new Image();
        Label lbl_ = new Label();

        public Activ8HelpPositiveFrame()
        {
            Margin = 0;

            Padding = 4;

            BackgroundColor = Theme.GetTheme().PositiveHighlight;
            BorderColor = Theme.GetTheme().PositiveHighlight;

            inner_.Orientation = StackOrientation.Horizontal;
            inner_.Spacing = 15;
            inner_.Padding = 15;
            inner_.BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor;

            icon_.Source = "help_icon_tick";
            icon_.HeightRequest = 40;

            lbl_.Text = HelpText;
            lbl_.FontSize = 18;
            lbl_.TextColor = Theme.GetTheme().PageTextColor;
            lbl_.VerticalTextAlignment = TextAlignment.Center;

            inner_.Children.Add(icon_);
            inner_.Children.Add(lbl_);

            Content = inner_;
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "HelpText")
                lbl_.Text = HelpText;
        }
    }


    /// <summary>
    /// A hint line flanked by two arrows that bounce while the hint is attached and visible. It
    /// starts hidden, and empty or whitespace HintText hides it again.
    /// </summary>
    public class Activ8Hint : Grid
    {
        /// <summary>
        /// These stay null until the deferred build in the constructor runs; StartHintAnimation and
        /// OnPropertyChanged check for that.
        /// </summary>
        Label hint_lbl;
        Label a1;
        Label a2;

        public static readonly BindableProperty HintTextProperty =
            BindableProperty.Create(propertyName: "HintText",
                                    returnType: typeof(string),
                                    declaringType: typeof(Activ8Hint),
                                    defaultValue: "",
                                    defaultBindingMode: BindingMode.TwoWay);

        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            set
            {
                SetValue(HintTextProperty, value);
                OnPropertyChanged();
            }
        }


        public static readonly BindableProperty HintArrowDownProperty =
            BindableProperty.Create(propertyName: "HintArrowDown",
                                    returnType: typeof(bool),
                                    declaringType: typeof(Activ8Hint),
                                    defaultValue: false,
                                    defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The arrow direction is read once, when the deferred build runs. After that the setter
        /// only stores the value, because OnPropertyChanged does not handle HintArrowDown.
        /// </summary>
        public bool HintArrowDown
        {
            get { return (bool)GetValue(HintArrowDownProperty); }
            set
            {
                SetValue(HintArrowDownProperty, value);
            }
        }


        public Activ8Hint()
        {
            // The view starts hidden. Setting non-empty HintText does not show it, so a caller
            // must set IsVisible.
            IsVisible = false;

            // The build is posted rather than done inline, so HintText and HintArrowDown values
            // set right after construction are already in place when the children are created.
            Device.BeginInvokeOnMainThread(() =>
            {
                // One row and three columns sized to content: arrow, text, arrow.
                RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(6, GridUnitType.Auto) });
                ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });

                var arr = "↑";
                if (HintArrowDown)
                    arr = "↓";

                hint_lbl = new Label()
                {
                    Text = String.IsNullOrWhiteSpace(HintText) ? "" : HintText,
                    TextColor = Theme.GetTheme().PageTextColor,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                };

                a1 = new Label()
                {
                    Text = arr,
                    FontSize = 30,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Theme.GetTheme().TabInactiveBGColor,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                };

                Children.Add(a1, 0, 0);
                Children.Add(hint_lbl, 1, 0);

                a2 = new Label()
                {
                    Text = arr,
                    FontSize = 30,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Theme.GetTheme().TabInactiveBGColor,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                };

                Children.Add(a2, 2, 0);

                // This call, OnParentSet and the IsVisible handler are all entry points; the guard
                // in StartHintAnimation keeps only one copy of the loop running.
                StartHintAnimation();
            });
        }

        /// <summary>
        /// Returns without doing anything before the arrows exist, while detached or hidden, or if
        /// the named animation is already running. Otherwise it commits the looping bounce.
        /// </summary>
        private void StartHintAnimation()
        {
            if (a1 == null || a2 == null || Parent == null || !IsVisible || this.AnimationIsRunning("hint animation"))
                return;

            // One parent animation drives both arrows with the same value, so they move in step: 0
            // → 5 over the first half, 5 → 0 over the second.
            Animation a = new Animation();
            a.Add(0, 0.5, new Animation((v) =>
            {
                a1.TranslationY = v;
                a2.TranslationY = v;

            }, 0, 5));
            a.Add(0.5, 1, new Animation((v) =>
            {
                a1.TranslationY = v;
                a2.TranslationY = v;
            }, 5, 0));

            // The repeat callback always returns true, so the arrow bounce loops while the hint
            // is attached and visible: a 1000 ms cycle at 16 ms per frame, moving down 5 units in
            // the first half and back to 0 in the second.
            a.Commit(this, "hint animation", 16, 1000, Easing.CubicInOut, null, () => true);
        }

        /// <summary>
        /// Detaching stops the endless loop so it does not keep running on a view that is off
        /// screen; reattaching restarts it, subject to the same guard.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent == null)
                this.AbortAnimation("hint animation");
            else
                StartHintAnimation();
        }

        /// <summary>
        /// Reapplies the current theme colours. Call it only after the deferred build has run, or
        /// the label fields are still null.
        /// </summary>
        public void UpdateTheme()
        {
            hint_lbl.TextColor = Theme.GetTheme().PageTextColor;
            a1.TextColor = Theme.GetTheme().TabInactiveBGColor;
            a2.TextColor = Theme.GetTheme().TabInactiveBGColor;
        }

        /// <summary>
        /// Both checks run on each change. Hiding the hint through empty text sets IsVisible to
        /// false, which re-enters this method and aborts the animation.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == IsVisibleProperty.PropertyName)
            {
                if (IsVisible)
                    StartHintAnimation();
                else
                    this.AbortAnimation("hint animation");
            }
            // Changes made before the deferred build are skipped here; the build reads HintText
            // itself.
            if (propertyName == "HintText" && hint_lbl != null)
            {
                if (string.IsNullOrWhiteSpace(HintText))
                {
                    hint_lbl.Text = "";
                    IsVisible = false;
                }
                else
                {
                    hint_lbl.Text = HintText;
                }
            }
        }
    }


}

/*
 * Builds the page in code: a full-size scroll view holding the intro help box, carer area, carees
 * list with its empty-state frame, and manage section, then two hidden overlay frames with
 * spinners.
 */
using Miberio;
using System;
using System.Linq;
using Vernacular;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Asthma
{
    public partial class CareeChoice : AbsoluteLayout, ICareeChangedSubscriber
    {
        // The views that InitializeComponent below builds in place of the missing XAML.
        Switch _help_switch;
        Activ8ClickableFrame _help_box;
        StackLayout _carer_outer;
        Label _carees_heading;
        Activ8ClickableFrame _no_carees;
        StackLayout _carees_outer;
        Label _manage_family_lbl;
        BlueButton _add_caree;
        Label _infolabel;
        Frame _infobox;
        Label _switching_infobox_lbl;
        Frame _switching_infobox;

        /// <summary>
        /// The overlays are added after the scroll view so they draw above it. Bounds (0.5, 0.05,
        /// 0.9, 0.3) center the download box horizontally, 5% down, 90% wide and 30% tall.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = ResourceColor("PageBGColor");

            var logoBar = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                Children =
                {
                    new Image { Source = "a_me_login", HeightRequest = 50 }
                }
            };

            var welcomeLabel = CreateIntroLabel("Welcome to Asthma⁺me");
            welcomeLabel.FontAttributes = FontAttributes.Bold;

            var makeActiveLabel = CreateIntroLabel(null);
            makeActiveLabel.FormattedText = new FormattedString
            {
                Spans =
                {
                    new Span { Text = "Once the data is downloaded, toggle " },
                    new Span { Text = "Make Active", FontSize = 14, FontAttributes = FontAttributes.Bold },
                    new Span { Text = " switch to start using the app as the selected user." }
                }
            };

            _help_switch = new Switch
            {
                StyleId = "_help_switch",
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            var introBody = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(15),
                Children =
                {
                    welcomeLabel,
                    CreateIntroLabel("You have successfully created an account to manage your own asthma."),
                    CreateIntroLabel("You can now optionally create additional accounts to manage the asthma of young people you care for."),
                    CreateIntroLabel("Once you have added a young person you care for, this page will allow you to view and manage their accounts, synchronise and manage their PUFFClickers and other data."),
                    CreateIntroLabel("Please note that you will need to download a portion of their data. This may take a while and is best performed while connected to a WiFi network."),
                    makeActiveLabel,
                    CreateIntroLabel("If you no longer need to access specific user's account, you can remove their data from the device. This will not affect their cloud stored data and they can continue using Asthma⁺me as they wish."),
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Margin = new Thickness(0, 5, 0, 0),
                        Children =
                        {
                            new Label
                            {
                                Text = "Do not show this message again",
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalTextAlignment = TextAlignment.Center,
                                FontSize = 14,
                                TextColor = ResourceColor("PageTextColor")
                            },
                            _help_switch
                        }
                    }
                }
            };

            _help_box = new Activ8ClickableFrame
            {
                StyleId = "_help_box",
                Margin = new Thickness(0),
                Content = new StackLayout
                {
                    Children = { logoBar, introBody }
                }
            };

            _carer_outer = new StackLayout
            {
                StyleId = "_carer_outer",
                Orientation = StackOrientation.Vertical
            };

            _carees_heading = new Label
            {
                StyleId = "_carees_heading",
                Text = "Carees",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Start,
                FontSize = 18,
                TextColor = ResourceColor("PageHeaderTextColor"),
                FontAttributes = FontAttributes.Bold
            };

            var addFirstCareeLabel = new Label
            {
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = ResourceColor("PageTextColor"),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Use the " },
                        new Span { Text = "Add first Caree", FontSize = 16, FontAttributes = FontAttributes.Bold },
                        new Span { Text = " button below to create an account for your first Caree" }
                    }
                }
            };

            _no_carees = new Activ8ClickableFrame
            {
                StyleId = "_no_carees",
                Padding = new Thickness(15),
                Margin = new Thickness(10, 5),
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 10,
                    Children =
                    {
                        new Label
                        {
                            Text = "You do not yet have any Carees",
                            FontSize = 16,
                            TextColor = ResourceColor("PageTextColor"),
                            HorizontalTextAlignment = TextAlignment.Center
                        },
                        addFirstCareeLabel
                    }
                }
            };

            _carees_outer = new StackLayout { StyleId = "_carees_outer" };

            var manageFamilyHeading = new Label
            {
                TextColor = ResourceColor("PageHeaderTextColor"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            };
            manageFamilyHeading.SetValue(Vernacular.Xaml.Catalog.MessageProperty, "Manage Family");

            _manage_family_lbl = new Label
            {
                StyleId = "_manage_family_lbl",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 16,
                TextColor = ResourceColor("PageTextColor")
            };
            _manage_family_lbl.SetValue(Vernacular.Xaml.Catalog.MessageProperty, "Add a new Caree to manage their condition via Asthma⁺me, or remove existing users that you no longer care for.");

            _add_caree = new BlueButton
            {
                StyleId = "_add_caree",
                Margin = new Thickness(0, 10, 0, 0)
            };
            _add_caree.SetValue(Vernacular.Xaml.Catalog.MessageProperty, "Add / Remove Caree");

            var manageSection = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Spacing = 10,
                Children =
                {
                    new Activ8DividingBar(),
                    manageFamilyHeading,
                    _manage_family_lbl,
                    _add_caree
                }
            };

            var scrollView = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = new Thickness(10),
                    Spacing = 10,
                    Children =
                    {
                        _help_box,
                        _carer_outer,
                        new Activ8DividingBar(),
                        _carees_heading,
                        _no_carees,
                        _carees_outer,
                        manageSection
                    }
                }
            };
            AbsoluteLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(scrollView, new Rectangle(1, 1, 1, 1));
            Children.Add(scrollView);

            var downloadingLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20,
                TextColor = ResourceColor("PageHeaderTextColor")
            };
            downloadingLabel.SetValue(Vernacular.Xaml.Catalog.MessageProperty, "Downloading Caree data...");

            _infolabel = new Label
            {
                StyleId = "_infolabel",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 16,
                TextColor = ResourceColor("PageTextColor")
            };

            _infobox = new Frame
            {
                StyleId = "_infobox",
                HasShadow = true,
                CornerRadius = 6f,
                BackgroundColor = ResourceColor("PageLabelBGColor"),
                OutlineColor = ResourceColor("DividingBarColor"),
                Padding = new Thickness(2),
                IsVisible = false,
                Content = new StackLayout
                {
                    BackgroundColor = ResourceColor("PageLabelBGColor"),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(10),
                    Children =
                    {
                        downloadingLabel,
                        new ActivityIndicator
                        {
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Color = Miberio.Colors.A8_PINK_X,
                            IsRunning = true,
                            Margin = new Thickness(0, 13, 0, 10)
                        },
                        _infolabel
                    }
                }
            };
            AbsoluteLayout.SetLayoutFlags(_infobox, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(_infobox, new Rectangle(0.5, 0.05, 0.9, 0.3));
            Children.Add(_infobox);

            _switching_infobox_lbl = new Label
            {
                StyleId = "_switching_infobox_lbl",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20,
                TextColor = ResourceColor("PageHeaderTextColor")
            };
            _switching_infobox_lbl.SetValue(Vernacular.Xaml.Catalog.MessageProperty, "Swithching back to primary...");

            _switching_infobox = new Frame
            {
                StyleId = "_switching_infobox",
                HasShadow = true,
                CornerRadius = 6f,
                BackgroundColor = ResourceColor("PageLabelBGColor"),
                OutlineColor = ResourceColor("DividingBarColor"),
                Padding = new Thickness(2),
                IsVisible = false,
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        _switching_infobox_lbl,
                        new ActivityIndicator
                        {
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Color = Miberio.Colors.A8_PINK_X,
                            IsRunning = true,
                            Margin = new Thickness(0, 0, 0, 10)
                        }
                    }
                }
            };
            AbsoluteLayout.SetLayoutFlags(_switching_infobox, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(_switching_infobox, new Rectangle(0.5, 0.05, 0.9, 0.2));
            Children.Add(_switching_infobox);
        }

        /// <summary>
        /// Null text is allowed for callers that set FormattedText afterwards.
        /// </summary>
        private static Label CreateIntroLabel(string text)
        {
            return new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                TextColor = ResourceColor("PageTextColor")
            };
        }

        private static Color ResourceColor(string key)
        {
            // The cast throws if the key's value is not a Color.
            return (Color)Application.Current.Resources[key];
        }
    }
}

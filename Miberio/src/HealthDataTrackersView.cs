// The XAML of the hand-written InitializeComponent below, found by its resource id as XamlG would record it.
[assembly: Xamarin.Forms.Xaml.XamlResourceId("Miberio.src.HealthDataTrackersView.xaml", "src/HealthDataTrackersView.xaml", typeof(Miberio.HealthDataTrackersView))]

namespace Miberio
{
    using System;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using Miberio.Controls;
    using Miberio.Helpers;
    using Miberio.Interfaces;
    using Miberio.Model.Entities;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public class HealthDataTrackersView : StackLayout, IActiv8Control
    {
        #region Member Variables

        private HealthDataView _parent;

        private Dictionary<string, Activ8ToggleButton> _lookup;


        private Grid _trackerGrid;
        #endregion

        #region Constructors

        public HealthDataTrackersView(HealthDataView parent, List<CustomTracker> trackers)
        {
            this.InitializeComponent();

            _parent = parent;
            _lookup = new Dictionary<string, Activ8ToggleButton>();

            _trackerGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = UI.Scale(1),
                RowSpacing = UI.ThicknessButtonBorder,
            };

            _trackerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _trackerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _trackerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _trackerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var row = 0;
            var column = 0;
            foreach (var tracker in trackers)
            {
                if (column == 0)
                {
                    _trackerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(UI.Scale(94), GridUnitType.Absolute) });
                }

                var button = new Activ8ToggleButton
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Alignment = StackOrientation.Vertical,
                    Text = tracker.Name, 
                    Font = UI.FontMicroBold, 
                    Action = tracker.Key, 
                    AutoToggle = true, 
                    ClickAction = new Controls.Activ8ClickableStackLayout.ClickActionDelgate(OnClickAction),
                    Padding = new Thickness(4,4,4,4),
                    StyleId = "HealthData_" + tracker.Name + "Button_TestID"
                };

                var iconName = ManualDataView.GetIconFor(tracker.Name).Split('.')[0];
                button.Source = iconName;

                _trackerGrid.Children.Add(button, column, row);
                _lookup.Add(tracker.Key, button);

                column++;
                if (column == 4)
                {
                    column = 0;
                    row++;
                }
            }

            while (column > 0 && column < 4)
            {
                var button = new Activ8ToggleButton
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Alignment = StackOrientation.Vertical,
                    IsEnabled = false,
                    Source = string.Empty
                };

                _trackerGrid.Children.Add(button, column++, row);
            }

            base.Children.Add(_trackerGrid);
        }

        #endregion

        #region Methods

        public void OnClickAction(string action, string[] args)
        {
            Activ8ToggleButton button;
            _lookup.TryGetValue(action, out button);

            _parent.OnTrackerButtonClicked(action, button.State);
        }

        public void Reset()
        {
            foreach (var child in _trackerGrid.Children)
            {
                var control = child as IActiv8Control;
                if (control != null)
                {
                    control.Reset();
                }
            }
        }

        #endregion

        #region Implementation

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(HealthDataTrackersView));
        }

        #endregion
    }
}

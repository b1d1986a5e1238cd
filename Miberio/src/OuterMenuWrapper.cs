using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Miberio
{
    /// <summary>
    /// OuterMenuWrapper provides 2 overlays, the root overlay which is always present.
    /// There is also the Page overlay which is removed and added as required.
    /// </summary>
    class OuterMenuWrapper : ContentPage
    {
        
        /// <summary>
        /// The grid has a single cell. Child 0 is always the root view and child 1, when present,
        /// is the override drawn over it.
        /// </summary>
        Grid grid_;

        public OuterMenuWrapper() : base()
        {
            // The page title is taken from the app once, when the wrapper is created.
            Title = CommonApp.CurrentCommonApp.getAppName();

            grid_ = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            grid_.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid_.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // Blank content
            grid_.Children.Add(new ContentView(), 0, 0);

            Content = grid_;
            // Keeps the content inside the iOS safe area, clear of the notch and the home
            // indicator.
            On<iOS>().SetUseSafeArea(true);
        }

        /// <summary>
        /// Only forwarded when the current root implements IMenu. Otherwise the route is ignored.
        /// </summary>
        public void TopSelected(string route)
        {
            // Inform Master Menu, if root
            if (grid_.Children[0] is IMenu view)
            {
                view.TopSelected(route);
            }
        }

        /// <summary>
        /// Sets up the view and removes all accessiblity hints
        /// </summary>
        void SetupView(View view)
        {
            // The views are marked with these accessibility flags before they are inserted into
            // the grid.
            AccessibilityEffect.SetInAccessibleTree(view, false);
            AccessibilityEffect.SetAccessibilityModal(view, true);
        }

        /// <summary>
        /// Sets the root view. This is always on, but may get covered later.
        /// </summary>
        public void SetRoot(View view)
        {
            // A null view leaves the current root in place.
            if (view != null)
            {
                SetupView(view);

                // The blank placeholder added in the constructor guarantees that index 0 exists,
                // so RemoveAt(0) never fails. Inserting at 0 keeps any override at index 1, above
                // the new root.
                grid_.Children.RemoveAt(0);
                grid_.Children.Insert(0, view);

                Grid.SetColumn(view, 0);
                Grid.SetRow(view, 0);
            }
        }
        /// <summary>
        /// Sets an override when a Drilldown View happens. Usually this has a visible back
        /// button element
        /// </summary>
        public void SetOverride(View page)
        {
            // Only one override is kept at a time. A new one replaces the old at index 1 rather
            // than stacking.
            if (grid_.Children.Count > 1)
            {
                grid_.Children.RemoveAt(1);
                grid_.Children.Add(page, 0, 0);
            }
            else
            {
                grid_.Children.Add(page, 0, 0);
            }
            return;
        }

        public void ClearOverride()
        {
            // Checking the count first makes this a no-op when only the root is shown, so the root
            // at index 0 is never removed.
            if (grid_.Children.Count > 1)
            {
                grid_.Children.RemoveAt(1);
            }
        }

    }
}

/*
 * Shows the devices found by a scan and lets the user pick one. Clear empties the list and brings
 * back the hint. Each AddPuffClicker call hides the hint and appends one row for a device. Tapping
 * either the row or its Select button hands that device to the callback supplied at construction.
 * The help button opens a pairing help page.
 */
using System;

using Xamarin.Forms;


namespace Miberio
{
	public partial class PuffClickerDiscoverySlide : StackLayout
	{
		/// <summary>
		/// Receives the device the user picks from a row.
		/// </summary>
		Action<DiscoveredBuddyBand2> action;

		public PuffClickerDiscoverySlide (Action<DiscoveredBuddyBand2> _action)
		{
			action = _action;

			// Set before InitializeComponent so that theme resources resolve while the markup
			// loads.
			Resources = Theme.GetResourceDictionary ();

			InitializeComponent ();

			_no_number.Clicked += (sender, e) => {
				CommonApp.CurrentCommonApp.Push(new PuffClickerPairingHelp(), Direction.BottomToTop);
			};
		}

	    /// <summary>
	    /// Restores the empty state, with no rows and only the hint showing.
	    /// </summary>
	    public void Clear()
	    {
            _found_stack.Children.Clear();
	        _found_outer_stack.IsVisible = false;
	        _hint_stack.IsVisible = true;
	    }

        /// <summary>
        /// Duplicates are not checked, so adding the same device twice gives two rows.
        /// </summary>
        public void AddPuffClicker(DiscoveredBuddyBand2 dev)
	    {
	        _hint_stack.IsVisible = false;
            _found_outer_stack.IsVisible = true;
            
	        var found_row = new Activ8ClickableStackLayout
	        {
	            Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

	        var left_col = new StackLayout
	        {
	            Padding = new Thickness(25, 15),
	            BackgroundColor = Color.Black
	        };

	        var num_label = new Label
	        {
	            Text = dev.Identifier,
	            FontSize = 24,
	            VerticalOptions = LayoutOptions.FillAndExpand,
	            VerticalTextAlignment = TextAlignment.Center,
	            HorizontalOptions = LayoutOptions.FillAndExpand,
	            HorizontalTextAlignment = TextAlignment.Center,
	            TextColor = Color.White
	        };

            left_col.Children.Add(num_label);

	        var right_col = new BlueButton
	        {
	            Text = "Select",
	            HorizontalOptions = LayoutOptions.EndAndExpand
	        };
	        right_col.Clicked += (arg1, arg2) =>
	        {
	            action.Invoke(dev);
	        };

            found_row.Children.Add(left_col);
            found_row.Children.Add(right_col);
            // The whole row selects the device too, not just the Select button.
            found_row.OnClickEvent += (arg1, arg2) =>
            {
                action.Invoke(dev);
            };

            _found_stack.Children.Add(found_row);
        }
	}
}

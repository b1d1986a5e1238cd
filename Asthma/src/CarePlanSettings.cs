/*
 * Part of a settings scroll view for a care plan. It styles entries by whether they hold text,
 * limits what they may hold, and rebuilds a grid of trigger rows from the shared list_of_triggers
 * dictionary, which maps each name to a shown flag. The add button follows the picker's selection.
 * Deleting a row clears its flag and swaps its x button for a "Removed" badge. After a second, the
 * grid and the add button are refreshed on the main thread.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Miberio;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Asthma
{
	public partial class CarePlanSettings : ScrollView
	{
		/// <summary>
		/// Parsed text is normalised, so "007" becomes "7". With max 120, typing "150" parses above
		/// max, so the last character is dropped, leaving "15".
		/// </summary>
		void EnforceNumericInput(Activ8Entry _sender, TextChangedEventArgs e, int max)
		{
			if (!String.IsNullOrEmpty(_sender.Text))
			{
				_sender.FontAttributes = FontAttributes.None;
				_sender.TextColor = Theme.GetTheme().InputBoxTextColor;
			}
			else
			{
				_sender.FontAttributes = FontAttributes.Italic;
				_sender.TextColor = Theme.GetTheme().HintTextColor;
			}

			var value = e.NewTextValue;
			int n;
			if (Int32.TryParse(value, out n))
			{
				if (n > max)
				{
					_sender.Text = _sender.Text.Remove(_sender.Text.Length - 1);
				}
				else
				{
					_sender.Text = n.ToString();
				}
			}
			else
			{
				// Text that fails to parse, such as letters or values too large for Int32, is
				// stripped to digits. Only its length is then compared with the digit count of
				// max, not its value.
				var numericOnly = new Regex(@"[^\d]").Replace(value, "");
				if (numericOnly.Length > max.ToString().Length)
				{
					_sender.Text = _sender.Text.Remove(_sender.Text.Length - 1);
				}
				else
				{
					_sender.Text = numericOnly;
				}
			}
		}
		/// <summary>
		/// Builds a fresh grid with one row per trigger flagged true, or shows a "not set"
		/// placeholder when no trigger is flagged.
		/// </summary>
		void UpdateTriggers()
		{
			var grid = new Grid();
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 90 });
			int row = 0;
			bool at_least_one_trigger = false;
			int button_size = Device.RuntimePlatform == Device.iOS ? 25 : 37;
			foreach (var trigger in list_of_triggers.Keys)
			{
				if(list_of_triggers[trigger] == true)
				{
					var _trigger_label = new Label() { Text = trigger, FontSize = 16, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };

					var _delete_trigger = new Activ8NoPaddingButton() {
						Text = "\u00A0x\u00A0", HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, HeightRequest = button_size, WidthRequest = button_size,
						FontSize = 18
					};
					var _deleted_trigger = new Activ8NoPaddingButton()
					{
						Text = "\u00A0Removed\u00A0",
						FontAttributes = FontAttributes.Bold,
						BackgroundColor = Theme.GetTheme().PinkButtonBGColor, IsVisible = false, HeightRequest = button_size, HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.Center
					};

					grid.Children.Add (_trigger_label, 0, row);
					grid.Children.Add (_delete_trigger, 1, row);
					// The delete and "Removed" buttons share one cell, so toggling their
					// visibility swaps them in place.
					grid.Children.Add (_deleted_trigger, 1, row);

					_delete_trigger.Clicked += DeleteTriggerClicked (trigger, _delete_trigger, _deleted_trigger);

					at_least_one_trigger = true;
					row++;
				}
			}
			if (at_least_one_trigger)
			{
				_triggers_outer.Content = grid;
			}
			else
			{
				_triggers_outer.Content =
					new Label() {
						Text = "not set", TextColor = Theme.GetTheme().HintTextColor, FontSize = 18, FontAttributes = FontAttributes.Italic,
						HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center
					};
			}
		}
		/// <summary>
		/// Returns a closure bound to one row's trigger name and buttons, so each row's handler
		/// affects only that row.
		/// </summary>
		EventHandler DeleteTriggerClicked (string trigger, Button _delete, Button _confirmation)
		{
			return (object sender, EventArgs e) =>
			{
				list_of_triggers [trigger] = false;
				_delete.IsVisible = false;
				_confirmation.IsVisible = true;
				// Waits a second so the badge stays visible. The continuation then marshals back
				// to the UI thread before rebuilding the grid.
				Task.Delay(1000).ContinueWith((Task arg) => {
					Device.BeginInvokeOnMainThread (() => {
						UpdateTriggers();
						SetAddTriggersButtonState();
					});
				});
			};
		}
		/// <summary>
		/// Enabled only when a picker item is selected and its flag is false. The selected item
		/// must be a key of list_of_triggers, or the indexer throws.
		/// </summary>
		void SetAddTriggersButtonState()
		{
			if(_ed_triggers_picker.SelectedIndex == -1)
			{
				_add_trigger.IsEnabled = false;
				return;
			}
			if (list_of_triggers [_ed_triggers_picker.SelectedItem.ToString ()] == false)
			{
				_add_trigger.IsEnabled = true;
				return;
			}
			_add_trigger.IsEnabled = false;
		}
		void HelpWithTextInput(object sender, TextChangedEventArgs e )
		{
			var _entry = (Activ8Entry)sender;
			if (!String.IsNullOrEmpty(_entry.Text))
			{
				_entry.FontAttributes = FontAttributes.None;
				_entry.TextColor = Theme.GetTheme().PageTextColor;
			}
			else
			{
				_entry.FontAttributes = FontAttributes.Italic;
				_entry.TextColor = Theme.GetTheme().HintTextColor;
			}
			// Caps text at 50 characters. The handler is detached while the old text is restored,
			// so the restore does not re-enter it.
			if (_entry.Text != null && _entry.Text.Length > 50)
			{
				_entry.TextChanged -= HelpWithTextInput;
				_entry.Text = e.OldTextValue;
				_entry.TextChanged += HelpWithTextInput;
			}
		}
		public string Title
		{
			get { return Vernacular.Catalog.GetString ("Care Plan Settings"); }
		}
		public Action HelpAction
		{
			get 
			{
				return () => 
				{
					CommonApp.CurrentCommonApp.PushDirect
					(
						WebFactory.MakeWebPage ("help/#/asthma/careplan", Vernacular.Catalog.GetString(string.Format ("{0} Help", Title)))
					);
				};
			}
		}
		Action GotoCarePlan ()
		{
			return () => 
			{
				Device.BeginInvokeOnMainThread (() => 
				{
					CommonApp.CurrentCommonApp.TopLevel ("careplan");
				});
			};
		}
    }
}

/*
 * Lets the user give reward points to a group. The constructor looks up the intro label, group
 * picker, points entry and donate button by name and wires the button's click. Once a
 * DonatePointsViewModel is bound, the page listens to its PropertyChanged, redraws the intro text
 * from Rewards and rebuilds the picker items from Groups. A picker selection is written back to
 * the view model as SelectedGroupIndex. The button runs DonatePointsCommand only when IsValid
 * passes, and otherwise shows the collected validation errors in an alert.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

using Miberio.Controls;
using Miberio.ViewModels;
using Miberio.Entities;
using Miberio.Helpers;

namespace Miberio
{	
	public partial class DonatePointsView : Activ8ContentPage
	{
		Entry _myPointsEntry;
		Picker _myGroupsPicker;
		Label _myIntroLabel;

		/// <summary>
		/// Assigned only in OnBindingContextChanged; the click and picker handlers read it, so a
		/// DonatePointsViewModel must be bound before the user interacts with the page.
		/// </summary>
		DonatePointsViewModel _vm;
		public DonatePointsView()
		{
			InitializeComponent();

			_myIntroLabel = this.Content.FindByName<Label>("_introText");
			_myGroupsPicker = this.Content.FindByName<Picker>("_groupPicker");
			_myPointsEntry = this.Content.FindByName<Entry>("_pointsEntry");

			Activ8Button donateButton = this.Content.FindByName<Activ8Button>("_donatePoints");
			donateButton.Clicked += OnDonatePoints;
		}

		public void OnDonatePoints(object sender, EventArgs e)
		{
			try
			{
				// IsValid fills _vm.ValidationErrors, which the alert below turns into a message
				// when validation fails.
				if (_vm.IsValid())
				{
					_vm.DonatePointsCommand.Execute(null);
				}
				else
				{
					DisplayAlert("Error", Formatting.FormatErrorsAsFriendlyString(_vm.ValidationErrors, "Please provide a valid"), "OK");
				}
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Ignores a binding context that is not a DonatePointsViewModel. Each context change
		/// subscribes to PropertyChanged again, so handlers can pile up.
		/// </summary>
		protected override async void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			var vm = this.BindingContext as DonatePointsViewModel;
			if (vm == null)
			{
				return;
			}
			_vm = vm;
			_vm.PropertyChanged += HandlePropertyChanged;

			// Each refresh returns early while its source is still null; HandlePropertyChanged
			// redraws it once Rewards or Groups is set later.
			RefreshText();
			RefreshGroups();
		}

		//Refresh the group picker
		void RefreshGroups()
		{
			if (_vm.Groups == null)
			{
				return;
			}
			// Clearing first makes a repeated refresh replace the items instead of appending.
			// Picker index i then matches the i-th group in _vm.Groups, which GroupSelectedChanged
			// depends on.
			_myGroupsPicker.Items.Clear();
			foreach (Group g in _vm.Groups)
			{
				_myGroupsPicker.Items.Add(g.GroupNameShort);
			}
			_myGroupsPicker.SelectedIndexChanged += GroupSelectedChanged;
		}

		void GroupSelectedChanged(object sender, EventArgs e)
		{
			if (_vm.Groups == null)
			{
				return;
			}

			// The raw picker index is passed through, including -1 when nothing is selected.
			_vm.SelectedGroupIndex = _myGroupsPicker.SelectedIndex;
		}



		void RefreshText()
		{
			if (_vm.Rewards == null)
			{
				return;
			}

			// For example, PointsLeftToDonate = 50 shows "You have 50 points to donate to a
			// group." with only "50" in the bold span.
			var txt = new FormattedString();
			txt.Spans.Add(PlainText("You have "));
			txt.Spans.Add(BoldText(_vm.Rewards.PointsLeftToDonate.ToString()));
			txt.Spans.Add(PlainText(" points to donate to a group."));

			_myIntroLabel.FormattedText = txt;
		}

		Span BoldText(string s)
		{
			return new Span() { Font = UI.FontMediumBold, ForegroundColor = UI.ColorDarkGrey, Text = s };
		}

		Span PlainText(string s)
		{
			return new Span() { Font = UI.FontMediumPlain, ForegroundColor = UI.ColorDarkGrey, Text = s };
		}



		void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only "Rewards" and "Groups" trigger a redraw; changes to any other property are
			// ignored here.
			switch (e.PropertyName)
			{
				case "Rewards":
					this.RefreshText();
					break;
				case "Groups":
					this.RefreshGroups();
					break;
				default:
					break;
			}
			
		}
	
	}
}

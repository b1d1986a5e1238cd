/*
 * Lets the user invite someone to a group by email. The constructor looks up the header label, the
 * email entry (given an email keyboard) and the invite button by name. Once a GroupInviteViewModel
 * is bound, the header names its group. A click runs GroupInviteCommand only when IsValid passes,
 * and otherwise shows the validation errors in an alert.
 */
using System;
using Miberio.Helpers;
using Miberio.ViewModels;
using Xamarin.Forms;

namespace Miberio
{
	public partial class GroupInviteView : Controls.Activ8ContentPage
	{
		Label _myHeaderText;
		Controls.Activ8Entry _email;
		GroupInviteViewModel _vm;
		Controls.Activ8Button _invite;
		public GroupInviteView()
		{
			InitializeComponent();

			_myHeaderText = this.Content.FindByName<Label>("_headerText");

			_email = this.Content.FindByName<Controls.Activ8Entry>("_friendEmail");
			_email.Keyboard = Keyboard.Email;

			_invite = this.Content.FindByName<Controls.Activ8Button>("_inviteGroup");
			_invite.Clicked += OnInviteClicked;
		}

		public void OnInviteClicked(object sender, EventArgs e)
		{
			try
			{
				if (_vm.IsValid())
				{
					_vm.GroupInviteCommand.Execute(null);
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
		/// Ignores a binding context that is not a GroupInviteViewModel.
		/// </summary>
		protected override async void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			_vm = this.BindingContext as GroupInviteViewModel;
			if (_vm == null)
			{
				return;
			}
			// The group name is read once, when the context is bound. Later GroupName changes do
			// not update this text. For example, "Runners" gives "Invite someone to 'Runners'
			// group".
			_myHeaderText.Text = "Invite someone to '" + _vm.GroupName + "' group";
		}


	}
}

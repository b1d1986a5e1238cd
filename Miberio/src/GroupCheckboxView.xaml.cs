/*
 * Shows one group as a checkbox with the group's name beside it, and passes each toggle to a
 * delegate the caller supplies, together with the group. A toggle can come from the checkbox
 * itself or from a click anywhere on the layout.
 */
using System;
using System.CodeDom;

using Xamarin.Forms;
using Miberio.Entities;
using Miberio.Controls;

namespace Miberio
{
	public partial class GroupCheckboxView : Controls.Activ8ClickableStackLayout
	{
		/// <summary>
		/// Receives the group this view was built for and the checkbox state after the toggle.
		/// </summary>
		public delegate void ToggleActionDelgate(Group group, Boolean newstate);

		Group _group;
		Activ8Checkbox _myCheckbox;
		Activ8Label _myLabel;

		ToggleActionDelgate _toggle_action = null;

		public GroupCheckboxView(Group group)
		{
			InitializeComponent ();

			_group = group;

			_myCheckbox = (Activ8Checkbox)this.FindByName ("_checkbox");
			_myCheckbox.ToggleAction = OnCheckboxToggle;

			_myLabel = (Activ8Label)this.FindByName ("_label");
			_myLabel.Text = _group.GroupName;
		}

		public Group group {
			get{ return _group; }
		}

		public ToggleActionDelgate ToggleAction{
			get{ return _toggle_action; }
			set {
				_toggle_action = value;
			}
		}

		public void OnCheckboxToggle(Boolean newstate)
		{
			if (_toggle_action != null)
			{
				_toggle_action(_group, newstate);
			}
		}

		/// <summary>
		/// Flips the checkbox first so the delegate gets the state after the flip; with no delegate
		/// set, a click only changes the checkbox.
		/// </summary>
		public override void OnClickAction(String action, string[] args)
		{
			_myCheckbox.ToggleState ();

			if (_toggle_action != null)
			{
				_toggle_action(_group, _myCheckbox.State);
			}
		}
	}


}

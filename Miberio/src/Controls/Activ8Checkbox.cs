/*
 * A checkbox built on a clickable image. Each click flips State, which swaps the shown image
 * between the On and Off file names. It then calls the optional ToggleAction with the new value.
 */
using System;

using Xamarin.Forms;

using Miberio;

namespace Miberio.Controls
{
	public class Activ8Checkbox: Activ8ClickableImage
	{
		bool _state;
		string _src_on;
		string _src_off;

		public delegate void ToggleActionDelgate(bool newstate);
		ToggleActionDelgate _toggle_action;

		/// <summary>
		/// Each setter refreshes the image, and _state is still false here, so the Off assignment
		/// leaves accept_n.png showing.
		/// </summary>
		public Activ8Checkbox() {
			On = "accept_y.png";
			Off = "accept_n.png";
		}

		public ToggleActionDelgate ToggleAction
		{
			get { return _toggle_action; }
			set { _toggle_action = value; }
		}

		public override void OnClick(object o, EventArgs e)
		{
			ToggleState ();
		}

		private void ResetImage() {
			if (_state) {
				RawSource = _src_on;
			} else {
				RawSource = _src_off;
			}
		}

		public void ToggleState() {
			State = !State;
			if (_toggle_action != null) {
				_toggle_action (State);
			}
		}
		public bool State
		{
			get { return _state; }
			set {
				_state = value;
				ResetImage();
			}
		}
		public string On
		{
			get { return _src_on; }
			set {
				_src_on = value;
				ResetImage();
			}
		}
		public string Off
		{
			get { return _src_off; }
			set {
				_src_off = value;
				ResetImage();
			}
		}
	}

}

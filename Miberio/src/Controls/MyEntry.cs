/*
 * Entry subclasses for the app's text input. The base class applies shared grey colours and a
 * height from the UI helpers when constructed, and keeps style and alignment values in plain
 * fields rather than bindable properties. The numeric subclass adds a two-way bindable Command
 * that OnEditingEnded runs with the entry's current text.
 */
using Xamarin.Forms;
using Miberio.Helpers;

namespace Miberio.Controls
{
	public class Activ8Entry: Entry
	{
		public enum Alignment {
			Left ,
			Center,
			Right
		};

		string _style;
		Alignment _alignment;

		public Activ8Entry ()
		{
			this.TextColor = UI.ColorDarkGrey;
			this.BackgroundColor = UI.ColorLightGrey;
			this.HeightRequest = UI.EntryHeight ();
		}

		public string Style {
			get { return _style; }
			set { _style = value; }
		}

		public Alignment HorizontalAlignment {
			get { return _alignment; }
			set { _alignment = value; }
		}

	}

	public class NumericActiv8Entry : Activ8Entry
	{
		public static readonly BindableProperty DoneCommandProperty =
			BindableProperty.Create<NumericActiv8Entry,Command> (x => x.DoneCommand,null,BindingMode.TwoWay);

		public NumericActiv8Entry ()
		{

		}

		public Command DoneCommand
		{
			get {
				return (Command)GetValue (DoneCommandProperty);
			}
			set {
				SetValue (DoneCommandProperty, value);
			}
		}

		/// <summary>
		/// Does nothing unless a command has been bound or set, and passes the entry's Text, which
		/// may be null, as the command parameter.
		/// </summary>
		public void OnEditingEnded() {
			if (DoneCommand != null) {
				DoneCommand.Execute (this.Text);
			}
		}		
	}
		
}

using System;
using Xamarin.Forms;
using Miberio.Model.Entities;

namespace Miberio
{
	/// <summary>
	/// One message in a group's list: who wrote it, when and what; a tap opens it through the
	/// group page.
	/// </summary>
	public class MessageSummaryView : Controls.Activ8ClickableStackLayout
	{
		readonly GroupDetailView _parent;
		readonly Message _message;

		public MessageSummaryView(GroupDetailView parent, Message message)
		{
			_parent = parent;
			_message = message;
			BindingContext = message;

			var nickname = new Label();
			nickname.SetBinding(Label.TextProperty, "Nickname");
			var timestamp = new Label();
			timestamp.SetBinding(Label.TextProperty, "TimestampText");
			var text = new Label();
			text.SetBinding(Label.TextProperty, "MessageText");

			Children.Add(nickname);
			Children.Add(timestamp);
			Children.Add(text);
		}

		public override void OnClickAction(string action, string[] args)
		{
			_parent.ShowMessage(_message);
		}
	}
}

/*
 * Themed, rounded, unshadowed frame that turns a tap anywhere on it into OnClickEvent, sent with
 * the frame as sender; subclasses can override OnClick or call RemoveSubscriptions before
 * attaching their own handler.
 */
using Vernacular;
using System;
using Xamarin.Forms;

namespace Miberio
{
	public class Activ8ClickableFrame : Frame
	{
		public event EventHandler OnClickEvent;

		public Activ8ClickableFrame () 
		{
			BorderColor = Theme.GetTheme ().DashboardWidgetOutlineColor;
			BackgroundColor = Theme.GetTheme ().PageLabelBGColor;
			Margin = new Thickness (10, 5, 10, 5);
			CornerRadius = 6;
			Padding = new Thickness (2d);
			HasShadow = false;

			var tapgrec = new TapGestureRecognizer ();
			tapgrec.Tapped += OnClick;
			GestureRecognizers.Add (tapgrec);
			
		}

		public virtual void OnClick (object o, EventArgs e) 
		{
			// A tap with no subscribers is silently ignored.
			if (OnClickEvent != null) {
				OnClickEvent (this, e);
			}
		}

		/// <summary>
		/// Drops every OnClickEvent handler, so a subclass can set a new one.
		/// </summary>
		public void RemoveSubscriptions ()
		{
			OnClickEvent = null;
		}
		
	}
}

/*
 * Keeps the title, top and bottom text, image, two button labels, content view and padding of a
 * generic slide for a Bluetooth state. Each setter stores its value and then calls UpdateSlide,
 * which hands the whole state to the page through SetState once the page exists; before the first
 * GetSlide call, setters only store values. Unlike GenericState, changes are pushed whether or not
 * this is the machine's current state.
 */
using Newtonsoft.Json;


using Xamarin.Forms;

using SelviTro;

namespace Miberio
{
	public class GenericBluetoothState<M> : BluetoothDeviceState<M>, GenericState, IUIState
		where M : BluetoothStateMachine
	{
		private GenericPage slide_;

		private string label1_;
		private string label2_;
		private string image_;
		private string texttitle_;
		private string text1_;
		private string text2_;

		private View content_;

		public GenericBluetoothState(M model, string name = null) : base(model, name)
		{
		}
		public View GetSlide()
		{
			// Builds the page on first call and returns that same instance afterwards.
			if (slide_ == null) {
				slide_ = new GenericPage (this);
			}
			return slide_;
		}
		public View Content
		{
			get { return content_; }
			set
			{
				content_ = value;
				UpdateSlide ();
			}
		}
		private void UpdateSlide()
		{
			if (slide_ != null) {
				slide_.SetState (this);
			}
		}
		public string Image
		{
			get { return image_; }
			set
			{
				image_ = value;
				UpdateSlide ();
			}
		}
		public string Button1Label
		{
			get { return label1_; }
			set
			{
				label1_ = value;
				UpdateSlide ();
			}
		}
		public string Button2Label
		{
			get { return label2_; }
			set
			{
				label2_ = value;
				UpdateSlide ();
			}
		}
		public string TitleText
		{
			get { return texttitle_; }
			set
			{
				texttitle_ = value;
				UpdateSlide ();
			}
		}
		public string TopText
		{
			get { return text1_; }
			set
			{
				text1_ = value;
				UpdateSlide ();
			}
		}
		public string BottomText
		{
			get { return text2_; }
			set
			{
				text2_ = value;
				UpdateSlide ();
			}
		}
		private Thickness padding_ = new Thickness(10);
		public Thickness SlidePadding
		{
			get { return padding_; }
			set
			{
				padding_ = value;
				UpdateSlide ();
			}
		}

		/// <summary>
		/// Empty hooks that subclasses override to react to the two buttons.
		/// </summary>
		public virtual void OnButton1()
		{
		}
		public virtual void OnButton2()
		{
		}
	}
}

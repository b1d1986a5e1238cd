/*
 * Same slide model as the Bluetooth variant, for a plain StateMachine: stored text, image, button
 * labels, content and padding, with one GenericPage built lazily by GetSlide. Setters store first
 * and then call UpdateSlide.
 */
using Newtonsoft.Json;


using Xamarin.Forms;

using SelviTro;


namespace Miberio
{
	public class GenericState<M> : DeviceState<M>, GenericState, IUIState
		where M : StateMachine
	{
		private GenericPage slide_;

		private string label1_;
		private string label2_;
		private string image_;
		private string texttitle_;
		private string text1_;
		private string text2_;

		private View content_;

		/// <summary>
		/// Thickness(10) gives 10 units on every side.
		/// </summary>
		private Thickness padding_ = new Thickness (10);

		public GenericState(M model, string name = null) : base(model, name)
		{
		}
		public View GetSlide()
		{
			if (slide_ == null) {
				slide_ = new GenericPage (this);
			}
			return slide_;
		}
		private void UpdateSlide()
		{
			// Pushes changes only while the machine's State is this very object, compared by
			// reference through object casts so no overloaded == is used; edits made while another
			// state is active are stored but not shown.
			if (slide_ != null && (object)State == (object)this) {
				slide_.SetState (this);
			}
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
		public virtual void OnButton1()
		{
		}
		public virtual void OnButton2()
		{
		}

		public Thickness SlidePadding
		{
			get { return padding_; }
			set
			{
				padding_ = value;
				UpdateSlide ();
			}
		}
	}
}

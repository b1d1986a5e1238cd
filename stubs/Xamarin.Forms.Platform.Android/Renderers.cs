// Stands in for Xamarin.Forms.Platform.Android's renderer and effect base classes; a renderer keeps its element and native view in step.
using System;
using System.ComponentModel;
using Android.Content;

namespace Xamarin.Forms.Platform.Android
{
	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }
		public TElement NewElement { get; }
	}

	/// <summary>What the platform knows of each renderer: its element and its native view.</summary>
	public interface IVisualElementRenderer : IRegisterable
	{
		VisualElement Element { get; }
		global::Android.Views.View View { get; }
		void SetElement(VisualElement element);
	}

	public class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
	{
		protected VisualElementRenderer(Context context) : base(context)
		{
		}

		public TElement Element { get; private set; }

		VisualElement IVisualElementRenderer.Element
		{
			get { return Element; }
		}

		global::Android.Views.View IVisualElementRenderer.View
		{
			get { return this; }
		}

		void IVisualElementRenderer.SetElement(VisualElement element)
		{
			SetElement((TElement)element);
		}

		public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

		/// <summary>Attaches the renderer to an element, as the platform does when the element is shown.</summary>
		public void SetElement(TElement element)
		{
			TElement old = Element;
			if (old != null)
				old.PropertyChanged -= OnElementPropertyChanged;
			Element = element;
			if (element != null)
				element.PropertyChanged += OnElementPropertyChanged;
			OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
		{
			if (e.NewElement != null)
				UpdateBackgroundColor();
			ElementChanged?.Invoke(this, e);
		}

		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName)
				UpdateBackgroundColor();
		}

		protected virtual void UpdateBackgroundColor()
		{
			if (Element != null)
				SetBackgroundColor(Element.BackgroundColor.ToAndroid());
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && Element != null)
				Element.PropertyChanged -= OnElementPropertyChanged;
			base.Dispose(disposing);
		}
	}

	public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
	{
		protected ViewRenderer(Context context) : base(context)
		{
		}

		[Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
		protected ViewRenderer() : base(Forms.Context)
		{
		}

		public TNativeView Control { get; private set; }

		protected void SetNativeControl(TNativeView control)
		{
			if (Control != null)
				RemoveView(Control);
			Control = control;
			if (control != null)
				AddView(control);
		}

		/// <summary>The native control fills the renderer.</summary>
		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			// Laid out with no Measure first, unlike Xamarin.Forms, which measures the control
			// exactly to this size before laying it out.
			Control?.Layout(0, 0, r - l, b - t);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Control?.Dispose();
			base.Dispose(disposing);
		}
	}

	public class FormsEditText : global::Android.Widget.EditText
	{
		public FormsEditText(Context context) : base(context)
		{
		}
	}

	public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
	{
		public EntryRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement != null)
			{
				if (Control == null)
					SetNativeControl(new FormsEditText(Context));
				// Text flows only from Entry to the control; typing does not update Entry.Text,
				// and placeholder, colour, font and keyboard are not applied, all of which
				// Xamarin.Forms' EntryRenderer does.
				Control.Text = e.NewElement.Text;
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (Control != null && e.PropertyName == Entry.TextProperty.PropertyName)
				Control.Text = Element.Text;
		}
	}

	public class DatePickerRenderer : ViewRenderer<DatePicker, global::Android.Widget.EditText>
	{
		public DatePickerRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement != null)
			{
				if (Control == null)
					SetNativeControl(new global::Android.Widget.EditText(Context));
				// Tapping opens no date dialog here, unlike Xamarin.Forms, so the text only
				// follows Date and Format.
				Control.Text = e.NewElement.Date.ToString(e.NewElement.Format);
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (Control != null && (e.PropertyName == DatePicker.DateProperty.PropertyName || e.PropertyName == DatePicker.FormatProperty.PropertyName))
				Control.Text = Element.Date.ToString(Element.Format);
		}
	}

#pragma warning disable CS0618
	public class MasterDetailRenderer : VisualElementRenderer<MasterDetailPage>
	{
		public MasterDetailRenderer(Context context) : base(context)
		{
		}
	}
#pragma warning restore CS0618

	public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, global::Android.Views.View>
	{
	}
}

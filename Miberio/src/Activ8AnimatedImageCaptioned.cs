/*
 * A vertical stack that shows a column of centred bold caption labels above an
 * Activ8AnimatedImage, and exposes bindable properties for the captions, both image sources and
 * the image height. Each property change, whether from a setter or a binding, goes through
 * OnPropertyChanged. That method rebuilds the labels or forwards the new value to the inner image.
 * The constructor builds both children once, and later changes only update them.
 */
using Xamarin.Forms;

namespace Miberio
{
    public class Activ8AnimatedImageCaptioned : StackLayout
    {
        /// <summary>
        /// One shared empty array is the LabelList default, so a new control shows no captions and
        /// the label loop has something to iterate.
        /// </summary>
        private static string[] blank_ = { };

        public static readonly BindableProperty LabelListProperty = BindableProperty.Create("LabelList", typeof(string[]), typeof(Activ8AnimatedImageCaptioned), blank_, BindingMode.OneWay);
        public string[] LabelList
        {
            get { return (string[])GetValue(LabelListProperty); }
            set
            {
                SetValue(LabelListProperty, value);
                // SetValue already raises a property change when the value differs, so this can
                // run the handler twice; each run rebuilds the labels from scratch, so the result
                // is the same.
                OnPropertyChanged("LabelList");
            }
        }

        public static readonly BindableProperty StaticImageProperty = BindableProperty.Create("StaticImage", typeof(string), typeof(Activ8AnimatedImageCaptioned), "", BindingMode.OneWay);
        public string StaticImage
        {
            get { return (string)GetValue(StaticImageProperty); }
            set
            {
                SetValue(StaticImageProperty, value);
                OnPropertyChanged("StaticImage");
            }
        }

        public static readonly BindableProperty AnimatedImageProperty = BindableProperty.Create("AnimatedImage", typeof(string), typeof(Activ8AnimatedImageCaptioned), "", BindingMode.OneWay);
        public string AnimatedImage
        {
            get { return (string)GetValue(AnimatedImageProperty); }
            set
            {
                SetValue(AnimatedImageProperty, value);
                OnPropertyChanged("AnimatedImage");
            }
        }

        public static readonly BindableProperty ImageHeightRequestProperty = BindableProperty.Create("ImageHeightRequest", typeof(double), typeof(Activ8AnimatedImageCaptioned), 100.0, BindingMode.OneWay);
        public double ImageHeightRequest
        {
            get { return (double)GetValue(ImageHeightRequestProperty); }
            set
            {
                SetValue(ImageHeightRequestProperty, value);
                OnPropertyChanged("ImageHeightRequest");
            }
        }

        /// <summary>
        /// Holds only the caption labels, so clearing it leaves the image untouched.
        /// </summary>
        private StackLayout _label_container;
        private Activ8AnimatedImage image_;

        public Activ8AnimatedImageCaptioned() : base()
        {
            //set up the StackLayout structure
            Spacing = 5;

            _label_container = new StackLayout();
            _label_container.Spacing = 5;

            image_ = new Activ8AnimatedImage();
            // At this point the bindable properties still hold their defaults ("", "", 100.0), so
            // the image starts with those until a change is forwarded.
            image_.StaticImage = StaticImage;
            image_.AnimatedImage = AnimatedImage;
            image_.HeightRequest = ImageHeightRequest;
            image_.Margin = new Thickness(0,10,0,0);

            // Adding the label container first places the captions above the image.
            Children.Add(_label_container);
            Children.Add(image_);
        }

        /// <summary>
        /// Values set by a binding skip the CLR setters, so this override is what carries them to
        /// the children.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if(propertyName == "LabelList")
            {
                // LabelList must be non-null here, because the loop below walks it directly.
                _label_container.Children.Clear();

                //add the new labels
                foreach(string txt in LabelList)
                {
                    Label new_label = new Label();
                    new_label.HorizontalTextAlignment = TextAlignment.Center;
                    new_label.VerticalTextAlignment = TextAlignment.Start;
                    new_label.FontSize = 18;
                    new_label.FontAttributes = FontAttributes.Bold;
                    // The theme colour is read when each label is created, so labels built earlier
                    // keep their old colour.
                    new_label.TextColor = Theme.GetTheme().PageTextColor;

                    new_label.Text = txt;

                    _label_container.Children.Add(new_label);
                }
            }
            else if(propertyName == "StaticImage")
            {
                image_.StaticImage = StaticImage;
            }
            else if (propertyName == "AnimatedImage")
            {
                image_.AnimatedImage = AnimatedImage;
            }
            else if (propertyName == "ImageHeightRequest")
            {
                // The height is applied as the image's HeightRequest, so layout may still give it
                // a different size.
                image_.HeightRequest = ImageHeightRequest;
            }
        }

    }
}

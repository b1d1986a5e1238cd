/*
 * Image control whose picture is chosen by setting RawSource to a file name. Every change of
 * RawSource reaches OnPropertyChanged, which calls UpdateSource. A non-empty name is passed
 * through UI.ScaledImageSource and the result becomes Source, while a null or empty name is
 * assigned to Source as it is.
 */
using Xamarin.Forms;
using Miberio.Helpers;

namespace Miberio.Controls
{
    public class Activ8Image : Image
    {
        public static readonly BindableProperty RawSourceProperty = BindableProperty.Create<Activ8Image, string>(
            p => p.RawSource, string.Empty, BindingMode.OneWay);

        public string RawSource
        {
            get { return (string)GetValue(RawSourceProperty); }
            set { SetValue(RawSourceProperty, value);}
        }

        private string _rawSource;

        protected override void OnPropertyChanged(string propertyName) 
        {
            base.OnPropertyChanged (propertyName); 

            switch (propertyName) 
            {
                // Matched by literal name, so renaming the RawSource property needs this string
                // changed too.
                case "RawSource":
                    UpdateSource();
                    break;
            }
        }

        private void UpdateSource()
        {
            _rawSource = (string)GetValue(RawSourceProperty);

            if (!string.IsNullOrEmpty(_rawSource))
            {
                var sizedFile = UI.ScaledImageSource(_rawSource);

                if (UI.GridSize < 48)
                {
                    Scale = 0.75;
                }

                Source =  sizedFile;
            }
            else
            {
                Source = _rawSource;
            }
        }
    }
}

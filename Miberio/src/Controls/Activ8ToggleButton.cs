/*
 * Provides a clickable strip that shows an icon and a text label and switches between an on look
 * and an off look. Two images sit stacked at the same spot in a relative layout. Render sets the
 * strip and label colors for the current state and shows only the image that matches it. Every
 * color, image source and State setter calls Render, so the look updates at once, while Text and
 * Font change the label directly. A click flips the state only when AutoToggle is set, and the
 * click is then passed on to the base layout.
 */
using System;
using Xamarin.Forms;
using Miberio.Interfaces;

namespace Miberio.Controls
{
    public class Activ8ToggleButton : Activ8ClickableStackLayout, IActiv8Control
    {
        private string
            _src_off,
            _src_on,
            _text;

        private Activ8Image
            _image_off,
            _image_on;

        private Label _label;
        private bool _state, _autoToggle;
        private Color
            _text_color_off,
            _text_color_on,
            _bg_color_off,
            _bg_color_on;

        /// <summary>
        /// Passes empty strings, so both images start with empty, non-null sources and the label
        /// starts with empty text.
        /// </summary>
        public Activ8ToggleButton()
            : this(string.Empty, string.Empty, string.Empty)
        {
        }

        public Activ8ToggleButton(string src_off, string src_on, string text)
        {
            // The source paths are kept in fields apart from the images, so Render can compare
            // them with each image's RawSource and assign a new path only when it differs.
            _src_off = src_off;
            _src_on = src_on;
            _text = text;
            _state = false;
            _autoToggle = false;

            // Default palette is mid grey text on dark grey when off and white text on blue when
            // on. Setting any color property later replaces one of these and re-renders.
            _text_color_off = Miberio.Helpers.UI.ColorMidGrey;
            _bg_color_off = Miberio.Helpers.UI.ColorDarkGrey;
            _text_color_on = Miberio.Helpers.UI.ColorWhite;
            _bg_color_on = Miberio.Helpers.UI.ColorBlue;

            Padding = new Thickness
            {
                Top = Helpers.UI.Scale(8),
                Bottom = Helpers.UI.Scale(10)
            };

            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            // Render at the end of the constructor replaces this with the off background color.
            BackgroundColor = Helpers.UI.ColorDarkGrey;

            var wrapperLayout = new StackLayout
            {
                Padding = new Thickness(Helpers.UI.Scale(10), 0, Helpers.UI.Scale(10), 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var iconLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // off image
            _image_off = new Activ8Image();
            _image_off.HorizontalOptions = LayoutOptions.FillAndExpand;
            _image_off.RawSource = src_off;

            // Both images are placed at the same constant offset of 1,1, so they overlap and
            // visibility alone decides which one is seen.
            iconLayout.Children.Add(
                _image_off,
                Constraint.Constant(1), Constraint.Constant(1));

            // on image
            _image_on = new Activ8Image();
            _image_on.HorizontalOptions = LayoutOptions.FillAndExpand;
            _image_on.RawSource = src_on;
            // The Render call at the end of the constructor hides this image again, because the
            // initial state is off.
            _image_on.IsVisible = true;

            iconLayout.Children.Add(
                _image_on,
                Constraint.Constant(1), Constraint.Constant(1));

            wrapperLayout.Children.Add(iconLayout);

            Children.Add(wrapperLayout);

            // add the label
            _label = new Label();
            _label.Font = Miberio.Helpers.UI.FontMediumBold;
            _label.TextColor = Miberio.Helpers.UI.ColorMidGrey;
            _label.HorizontalOptions = LayoutOptions.StartAndExpand;
            _label.VerticalOptions = LayoutOptions.CenterAndExpand;
            _label.Text = text;
            Children.Add(_label);
            // With _state false this runs RenderOff, which applies the off colors and shows only
            // the off image, since an empty source is not null.
            Render();
        }

        /// <summary>
        /// The state is flipped and rendered before the base handler runs. Without AutoToggle, the
        /// state changes only when State is set or Reset is called.
        /// </summary>
        public override void OnClick(object o, EventArgs e)
        {
            if (_autoToggle)
            {
                _state = !_state;
                Render();
            }

            base.OnClick(o, e);
        }

        public Xamarin.Forms.Font Font
        {
            set
            {
                _label.Font = value;
            }
        }

        public bool AutoToggle
        {
            get
            {
                return _autoToggle;
            }
            set
            {
                _autoToggle = value;
            }
        }

        /// <summary>
        /// This property is write-only. Vertical mode centers the label text under the icon.
        /// Switching back only restores the label's HorizontalOptions and leaves XAlign and
        /// VerticalOptions as vertical mode set them.
        /// </summary>
        public StackOrientation Alignment
        {
            set
            {
                if (value == StackOrientation.Vertical)
                {
                    // switch to vertical mode
                    Orientation = StackOrientation.Vertical;
                    _label.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    _label.XAlign = TextAlignment.Center;
                    _label.VerticalOptions = LayoutOptions.FillAndExpand;
                }
                else
                {
                    // switch to horizontal mode
                    Orientation = StackOrientation.Horizontal;
                    _label.HorizontalOptions = LayoutOptions.StartAndExpand;
                }
            }
        }

        /// <summary>
        /// The color of the background when the button is on
        /// </summary>
        public Color BackgroundColorOn
        {
            get
            {
                return _bg_color_on;
            }
            set
            {
                _bg_color_on = value;
                Render();
            }
        }

        /// <summary>
        /// The color of the background when the button is off
        /// </summary>
        public Color BackgroundColorOff
        {
            get
            {
                return _bg_color_off;
            }
            set
            {
                _bg_color_off = value;
                Render();
            }
        }

        /// <summary>
        /// The color of the text when the button is on
        /// </summary>
        public Color TextColorOn
        {
            get
            {
                return _text_color_on;
            }
            set
            {
                _text_color_on = value;
                Render();
            }
        }

        /// <summary>
        /// The color of the text when the button is off
        /// </summary>
        public Color TextColorOff
        {
            get
            {
                return _text_color_off;
            }
            set
            {
                _text_color_off = value;
                Render();
            }
        }

        /// <summary>
        /// Builds both paths from one base name, so "wifi" gives "wifi_on.png" and "wifi_off.png".
        /// A null or empty value hides both images and clears both sources. Because Render only
        /// makes an image visible when its source is non-null, both images stay hidden until a
        /// source is set again.
        /// </summary>
        public string Source
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _src_on = value + "_on.png";
                    _src_off = value + "_off.png";
                }
                else
                {
                    _image_off.IsVisible = false;
                    _image_on.IsVisible = false;
                    _src_on = null;
                    _src_off = null;
                }

                Render();
            }
        }

        /// <summary>
        /// The image to display when the button is on
        /// </summary>
        public string SourceOn
        {
            get
            {
                return _src_on;
            }
            // Setting null stops Render from updating the on image's RawSource, and RenderOn then
            // no longer makes that image visible.
            set
            {
                _src_on = value;
                Render();
            }
        }

        /// <summary>
        /// The image to display when the button is off
        /// </summary>
        public string SourceOff
        {
            get
            {
                return _src_off;
            }
            set
            {
                _src_off = value;
                Render();
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            // Unlike the other setters this does not call Render, because the label text is the
            // same in both states.
            set
            {
                _text = value;
                _label.Text = _text;
            }
        }

        /// <summary>
        /// The state of the toggle button
        /// </summary>
        public bool State
        {
            get
            {
                return _state;
            }
            // Setting State from code re-renders whether or not AutoToggle is set.
            set
            {
                _state = value;
                Render();
            }
        }

        /// <summary>
        /// Dispatches on _state. It can be called repeatedly because the render methods reassign an
        /// image source only when the path changed.
        /// </summary>
        public void Render()
        {
            if (_state)
            {
                RenderOn();
            }
            else
            {
                RenderOff();
            }
        }

        /// <summary>
        /// Applies the on colors and shows the on image if it has a source. The off image's source
        /// is still brought up to date while that image is hidden.
        /// </summary>
        public void RenderOn()
        {
            // render the colors and the image
            BackgroundColor = _bg_color_on;
            _label.TextColor = _text_color_on;

            if (_src_on != null)
            {
                // String.Compare returns 0 for equal strings, so an unchanged path is not assigned
                // to RawSource again.
                if (String.Compare(_image_on.RawSource, _src_on) != 0) {
                     _image_on.RawSource = _src_on;
                }

                _image_on.IsVisible = true;
            }
            
            if (_src_off != null)
            {
                if (String.Compare(_image_off.RawSource, _src_off) != 0) {
                    _image_off.RawSource = _src_off;
                }
            }
            // The off image is hidden whether or not it has a source.
            _image_off.IsVisible = false;

        }

        /// <summary>
        /// Mirrors RenderOn with the roles swapped: off colors, the off image shown when its source
        /// is non-null, and the on image synchronized but always hidden.
        /// </summary>
        public void RenderOff()
        {
            // render the colors and the image
            BackgroundColor = _bg_color_off;
            _label.TextColor = _text_color_off;

            if (_src_off != null)
            {
                if (String.Compare(_image_off.RawSource, _src_off) != 0) {
                    _image_off.RawSource = _src_off;
                }

                _image_off.IsVisible = true;
            }
            
            if (_src_on != null)
            {
                if (String.Compare(_image_on.RawSource, _src_on) != 0) {
                    _image_on.RawSource = _src_on;
                }
            }
            // The on image is hidden whether or not it has a source.
            _image_on.IsVisible = false;
        }

        /// <summary>
        /// Goes through the State setter so the off look is rendered. AutoToggle, colors and
        /// sources are left unchanged.
        /// </summary>
        public void Reset()
        {
            State = false;
        }
    }
}

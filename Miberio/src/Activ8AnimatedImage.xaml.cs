using System;
using System.Runtime.CompilerServices;
using Vernacular.Xaml;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	/// <summary>
	/// Jalrerix animated image. Shows an image and then an animated version of the same underlying filename
	/// </summary>
	public class Activ8AnimatedImage : Grid
	{
		/// <summary>
		/// Animated image backing store
		/// </summary>
		public static readonly BindableProperty AnimatedImageProperty =
			BindableProperty.Create(nameof( AnimatedImage ), typeof(string), typeof(Activ8AnimatedImage), "");

		/// <summary>
		/// Gets or sets the animated image.
		/// </summary>
		public string AnimatedImage {
			set
			{
				SetValue(AnimatedImageProperty, value);
				OnPropertyChanged(nameof(AnimatedImage));
			}
	        get
			{
				return ((string)GetValue(AnimatedImageProperty));
			}
		}

		/// <summary>
		/// Static image backing store
		/// </summary>
		public static readonly BindableProperty StaticImageProperty =
			BindableProperty.Create(nameof(StaticImage), typeof(string), typeof(Activ8AnimatedImage), "");

		/// <summary>
		/// Gets or sets the static image.
		/// </summary>
		public string StaticImage {
			set
			{
				SetValue(StaticImageProperty, value);
				OnPropertyChanged(nameof(StaticImage));
			}
	        get
			{
				return ((string)GetValue(StaticImageProperty));
			}
		}

		private Image staticimg;
		private Image animatedimg;

		/// <summary>
		/// Initializes a new instance of the <see cref="Miberio.Activ8AnimatedImage"/> class.
		/// </summary>
		public Activ8AnimatedImage ()
		{
			// Building the children is deferred to the main thread, so property values set right
			// after construction are already in place when the images are created.
			Device.BeginInvokeOnMainThread(() => {

				RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
				ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

				staticimg = new Image() { Source = StaticImage };
				animatedimg = new Image() { Source = GetAnimatedSourceFilename(AnimatedImage), IsAnimationPlaying = true };
				// Both images share cell 0,0; the animated one is added last, so it draws over the
				// still image.
				this.Children.Add(staticimg, 0, 0);
				this.Children.Add(animatedimg, 0, 0);
			});
		}

		/// <summary>
		/// Gets the animated source filename.
		/// </summary>
		/// <returns>The animated source filename.</returns>
		/// <param name="filename">Filename.</param>
		private string GetAnimatedSourceFilename(string filename)
		{
			// Callers may give the animated name with or without ".gif"; the suffix is added only
			// when absent. A null name would throw here.
			if ( !filename.EndsWith(".gif") )
			{
				return filename + ".gif";
			}

			return filename;
		}

		/// <summary>
		/// Handles property changed
		/// </summary>
		/// <param name="propertyName">Property name.</param>
		protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);

			// Changes arriving before the deferred setup has created the images are skipped; setup
			// then reads the current property values instead.
			if ( propertyName == nameof(StaticImage) && staticimg != null )
			{
				staticimg.Source = StaticImage;
			}

			if ( propertyName == nameof(AnimatedImage) && animatedimg != null )
			{
				animatedimg.Source = GetAnimatedSourceFilename(AnimatedImage);
				// Playback is turned on again after a source change so the new animation plays.
				animatedimg.IsAnimationPlaying = true;
			}
		}
	}
}

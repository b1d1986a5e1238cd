/*
 * Image pieces that size themselves to a fixed height and keep the image's aspect ratio. IconBit
 * loads a named resource image. MetaIconBit picks its image from tracker metadata: a stored
 * database image comes first, with a named resource as the fallback. Both hand the computed size
 * to the base class through SetSize and draw the image into the base rectangle.
 */
using System;
using System.IO;
using NGraphics;

namespace Miberio
{
	public class IconBit : FixedRectBit
	{
		IImage _icon;
		string _name;
		double _height;
		IPlatform _platform;

		public IconBit(IPlatform platform, string name, double h) : base(0,0)
		{
			_height = h;
			_platform = platform;
			Name = name;
		}
		/// <summary>
		/// Leaves the name and image unset; a Name assignment must happen before Draw.
		/// </summary>
		public IconBit(IPlatform platform, double h) : base(0, 0)
		{
			_height = h;
			_platform = platform;
		}

		public string Name
		{
			get { return _name;  }

			// Reloads and resizes only when the name changes; assigning the same name again does
			// nothing.
			set { if (_name != value)
				{
					_name = value;
					_icon = _platform.LoadResourceImage(_name);
					// Width follows the aspect ratio: height 20 with a 40x10 image gives width 80.
					SetSize(_height*_icon.Size.Width/_icon.Size.Height, _height); 
				} 
			}
		}

		public override void Draw(ICanvas ctx)
		{
			ctx.DrawImage(_icon, _position, 1.0);
		}
	}

	public class MetaIconBit : FixedRectBit
	{
		IImage icon_;
		MetaData meta_;
		double height_;
		IPlatform platform_;

		public MetaIconBit(IPlatform platform, MetaData meta, double h) : base(0, 0)
		{
			height_ = h;
			platform_ = platform;
			meta_ = meta;

			Refresh();

		}
		/// <summary>
		/// Stores no metadata and does not call Refresh.
		/// </summary>
		public MetaIconBit(IPlatform platform, double h) : base(0, 0)
		{
			height_ = h;
			platform_ = platform;
		}

		/// <summary>
		/// Rebuilds the image from the current metadata, so call it again after the metadata
		/// changes.
		/// </summary>
		public void Refresh()
		{
			icon_ = null;
			if (meta_.DbIcon >= 0)
			{
				icon_ = GetDbIcon(meta_.DbIcon);
			} 

			if (icon_ == null && !String.IsNullOrEmpty(meta_.PlainIcon))
			{
				icon_ = GetPlainIcon(meta_.PlainIcon);
			}
			SetSize(height_ * icon_.Size.Width / icon_.Size.Height, height_);
		}

		IImage GetPlainIcon(string name)
		{
			return platform_.LoadResourceImage(name);
		}

		IImage GetDbIcon(int id) 
		{
			byte[] image = CommonApp.CurrentCommonApp.getDataModel().GetTrackerImage(
			   id,
				   -1);

			if (image == null)
				return null;
			// The stream is disposed once LoadImage returns.
			using (MemoryStream ms = new MemoryStream(image))
			{
				return platform_.LoadImage(ms);
			}
		}

		public override void Draw(ICanvas ctx)
		{
			ctx.DrawImage(icon_, _position, 1.0);
		}

	}
}

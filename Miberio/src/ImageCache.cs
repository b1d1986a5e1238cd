using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// A tracker's icon as an ImageSource: the tracker image stored in the data model (DbIcon)
	/// first, else the bundled image named by PlainIcon. An instance keeps each tracker's icon once
	/// made, so a list of rows reads each stored image only once.
	/// </summary>
	public class ImageCache
	{
		Dictionary<string, ImageSource> cache_ = new Dictionary<string, ImageSource>();

		public ImageSource GetImageSource(MetaData meta)
		{
			ImageSource source;
			if (!cache_.TryGetValue(meta.Tracker, out source))
			{
				source = GetImageSourceNoCache(meta);
				cache_[meta.Tracker] = source;
			}
			return source;
		}

		public static ImageSource GetImageSourceNoCache(MetaData meta)
		{
			if (meta.DbIcon >= 0)
			{
				byte[] image = CommonApp.CurrentCommonApp.getDataModel().GetTrackerImage(meta.DbIcon, -1);
				if (image != null)
				{
					return ImageSource.FromStream(() => new MemoryStream(image));
				}
			}
			if (!string.IsNullOrEmpty(meta.PlainIcon))
			{
				return ImageSource.FromFile(meta.PlainIcon);
			}
			return null;
		}
	}
}

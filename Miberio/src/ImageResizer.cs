/*
 * Scales a width and height by one shared factor so they fit the desired box with aspect ratio
 * kept.
 */
using System;

namespace Miberio
{
	public static class ImageResizer
	{
		public static void FindImageSize(float width, float height, ref float desired_width, ref float desired_height)
		{
			float dh = desired_height / height;
			float dw = desired_width / width;

			float scale = Math.Min (dh, dw);

			desired_width = width * scale;
			desired_height = height * scale;
		}
	}
}

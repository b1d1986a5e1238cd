/*
 * Decodes image bytes and passes the original size to the shared FindImageSize, which adjusts the
 * requested width and height by ref. It then scales to that size and returns lossless PNG bytes.
 * Any failure is logged and returns null.
 */
using System;
using System.IO;
using Android.Graphics;
using Miberio;

namespace Miberio.Droid
{
	public static class ImageResizer
	{
		public static byte[] ResizeImage (byte[] imageData, float width, float height)
		{
			// Load the bitmap
			try {
				Bitmap originalImage = BitmapFactory.DecodeByteArray (imageData, 0, imageData.Length);
				Miberio.ImageResizer.FindImageSize((float)originalImage.Width, (float)originalImage.Height, ref width, ref height);
				// Sizes are truncated to int, and no bilinear filtering is applied.
				Bitmap resizedImage = Bitmap.CreateScaledBitmap (originalImage, (int)width, (int)height, false);

				using (MemoryStream ms = new MemoryStream ()) {
					resizedImage.Compress (Bitmap.CompressFormat.Png, 100, ms);
					return ms.ToArray ();
				}
			} catch (Exception) {
				CommonApp.CurrentCommonApp.Log("Can't process image");
				return null;
			}
		}
	}
}

// Stands in for XLabs' media picker: the interface a platform registers with the DependencyService,
// the picked file and the options the view models pass. No picker is registered here.
using System.IO;
using System.Threading.Tasks;

namespace XLabs.Platform.Services.Media
{
	public enum CameraDevice
	{
		Rear,
		Front,
	}

	public class CameraMediaStorageOptions
	{
		public CameraDevice DefaultCamera { get; set; }
		/// <summary>The longest side the picture is scaled down to; null keeps its size.</summary>
		public int? MaxPixelDimension { get; set; }
	}

	/// <summary>A picked picture, read through Source.</summary>
	public class MediaFile
	{
		public Stream Source { get; set; }
	}

	public interface IMediaPicker
	{
		bool IsCameraAvailable { get; }
		Task<MediaFile> TakePhotoAsync (CameraMediaStorageOptions options);
		Task<MediaFile> SelectPhotoAsync (CameraMediaStorageOptions options);
	}

	public static class StreamExtensions
	{
		/// <summary>The bytes from the stream's position to its end.</summary>
		public static byte[] ToByteArray (this Stream stream)
		{
			using (var memory = new MemoryStream ()) {
				stream.CopyTo (memory);
				return memory.ToArray ();
			}
		}
	}
}

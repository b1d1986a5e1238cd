using System.IO;

namespace Miberio.Core.Extensions
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Reads the stream from where it stands to its end.
        /// </summary>
        public static byte[] ToByteArray(this Stream stream)
        {
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }
    }
}

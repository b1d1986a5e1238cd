using System;
using System.IO;

namespace Miberio.Core.Services.Media
{
    /// <summary>
    /// A taken or picked photo; each read of Source gives a new stream over the same bytes.
    /// </summary>
    public class MediaFile
    {
        readonly byte[] _bytes;

        public MediaFile(byte[] bytes)
        {
            _bytes = bytes;
        }

        public Stream Source
        {
            get { return new MemoryStream(_bytes, false); }
        }
    }
}

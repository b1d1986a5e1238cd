/*
 * Dated image entry with image and thumbnail strings, a Base64 string, and source, type and guid
 * strings.
 */
using System;
using DalderioCommon.DataModelObjects;
using SelviTro.Storage;
using Newtonsoft.Json;

namespace SelviTro
{
    public class ImageItem
	{
        public DateTime StartDate { get; set; }
        public string Image { get; set; }
        public string Thumb { get; set; }
        public String Source { get; set; }
        public String Type { get; set; }
        public String Base64 { get; set; }
        public String Guid { get; set; }
	}
}

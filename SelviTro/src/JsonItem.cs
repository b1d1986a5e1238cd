/*
 * Dated entry whose Value is held as a string, with source, type and guid strings alongside.
 */
using System;
using DalderioCommon.DataModelObjects;
using SelviTro.Storage;
using Newtonsoft.Json;

namespace SelviTro
{
    public class JsonItem
	{
        public DateTime StartDate { get; set; }
        public string Value { get; set; }
        public String Source { get; set; }
        public String Type { get; set; }
        public String Guid { get; set; }
	}
}

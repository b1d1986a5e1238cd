/*
 * Dated entry with a double Value and source, type and guid strings, shaped like the JSON entry
 * but numeric.
 */
using System;
using DalderioCommon.DataModelObjects;
using SelviTro.Storage;
using Newtonsoft.Json;

namespace SelviTro
{
    public class NumericItem
	{
        public DateTime StartDate { get; set; }
        public double Value { get; set; }
        public String Source { get; set; }
        public String Type { get; set; }
        public String Guid { get; set; }
	}
}

/*
 * Dated string value with source and type, but unlike the numeric and JSON entries it has no Guid.
 */
using System;

using DalderioCommon.DataModelObjects;
using SelviTro.Storage;

namespace SelviTro
{
    public class StringItem
    {
        public DateTime StartDate { get; set; }
        public String Value { get; set; }
        public String Source { get; set; }
        public String Type { get; set; }
    }
}

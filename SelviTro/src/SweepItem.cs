/*
 * Numeric entry spanning a start and an end date, with a Modified timestamp and a second guid
 * string, ReplacedByGuid, next to its own Guid.
 */
using System;
using DalderioCommon.DataModelObjects;
using SelviTro.Storage;
using Newtonsoft.Json;

namespace SelviTro
{
    public class SweepItem
	{
        public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
        public DateTime Modified { get; set; }
        public double Value { get; set; }
        public String Source { get; set; }
        public String Type { get; set; }
        public String Guid { get; set; }
        public String ReplacedByGuid { get; set; }
	}
}

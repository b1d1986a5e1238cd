/*
 * A dated record of four yes/no facts: hospital, antibiotic, steroid and asthma attack.
 */
using System;
using DalderioCommon.DataModelObjects;
using SelviTro.Storage;
using Newtonsoft.Json;

namespace SelviTro
{
	public class HospitalItem
    {
        public DateTime Date { get; set; }
        public bool Hospital { get; set; }
        public bool Antibiotic { get; set; }
        public bool Steroid { get; set; }
        public bool AsthmaAttack { get; set; }
    }

}

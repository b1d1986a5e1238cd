using System;
using System.Collections.Generic;

namespace Miberio.Model.Entities
{
    /// <summary>
    /// The signed-in user's account as the server returns it: session token, profile, units,
    /// targets, the user's data types (data) and free key/value settings (kvs).
    /// </summary>
    public class BasicSettings
    {
        public int uid { get; set; }
        public int new_uid { get; set; }
        public string token { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public string nickname { get; set; }
        public int age { get; set; }
        public bool ismale { get; set; }
        public bool ismetric { get; set; }
        public string height_units { get; set; }
        public string weight_units { get; set; }
        public double height { get; set; }
        public double weight { get; set; }
        public double stride { get; set; }
        public double step_target { get; set; }
        public double weight_target { get; set; }
        public double pef_target { get; set; }
        public double fev1_target { get; set; }
        public Dictionary<string, DataType> data { get; set; } = new Dictionary<string, DataType>();
        public Dictionary<string, string> kvs { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// A copy whose dictionaries are new, so changing the copy leaves this one as it is.
        /// </summary>
        public BasicSettings Copy()
        {
            var copy = (BasicSettings)MemberwiseClone();
            copy.data = data == null ? null : new Dictionary<string, DataType>(data);
            copy.kvs = kvs == null ? null : new Dictionary<string, string>(kvs);
            return copy;
        }
    }
}

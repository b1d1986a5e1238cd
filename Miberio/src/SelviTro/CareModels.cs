/*
 * Plain data classes with only auto-properties and no logic: a shared user record with two
 * subclasses, several timestamped reading records that differ in value type and linking fields,
 * daily hospital flags, subscription purchase records and small configuration shapes. Nothing here
 * checks values or ties one field to another. Any rule about these objects lives in the code that
 * fills and reads them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using Xamarin.Forms;
using SelviTro;
using Xamarin.Essentials;

namespace SelviTro
{
    /// <summary>
    /// Base for CarerItem and CareeItem. The avatar can be held as a URL, as raw bytes, or both,
    /// and nothing here keeps the two in step.
    /// </summary>
    public class CarerCareeItem
    {
        public long UserId { get; set; }
        public String AvatarUrl { get; set; }
        public Byte[] AvatarData { get; set; }
        /// <summary>
        /// Free-form string pairs. The type fixes no keys, so which keys exist depends entirely on
        /// whoever fills the dictionary.
        /// </summary>
        public IDictionary<string, string> UserParams { get; set; }
        /// <summary>
        /// Both subscription slots share the SubscriptionData shape and stay null until something
        /// assigns them.
        /// </summary>
        public SubscriptionData asthmasub { get; set; }
        public SubscriptionData activesub { get; set; }
    }


    /// <summary>
    /// Adds nothing to the base, so it differs from CareeItem only by its type.
    /// </summary>
    public class CarerItem : CarerCareeItem
    {
    }


    public class CareeItem : CarerCareeItem
    {
        /// <summary>
        /// Defaults to false, and no member of this class sets it.
        /// </summary>
        public bool DataLoaded { get; set; }
    }

    public class StringItem
    {
        public DateTime StartDate { get; set; }
        public string Value { get; set; }
        public string Source { get; set; }
        public string Type { get; set; }
        public string Guid { get; set; }
    }

    public class NumericItem
    {
        public DateTime StartDate { get; set; }
        /// <summary>
        /// NumericItem carries a StartDate to EndDate span, while StringItem has a StartDate only.
        /// </summary>
        public DateTime EndDate { get; set; }
        public double Value { get; set; }
        public string Source { get; set; }
        public string Type { get; set; }
        public string Guid { get; set; }
    }

    public class SweepItem
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime Modified { get; set; }
        public double Value { get; set; }
        public string Source { get; set; }
        public string Type { get; set; }
        public string Guid { get; set; }
        /// <summary>
        /// Holds another item's Guid as a plain string, and nothing here checks that such an item
        /// exists.
        /// </summary>
        public string ReplacedByGuid { get; set; }
    }

    public class JsonItem
    {
        public DateTime StartDate { get; set; }
        /// <summary>
        /// JSON text kept as a string and not parsed by this class.
        /// </summary>
        public string Value { get; set; }
        public string Source { get; set; }
        public string Type { get; set; }
        public string Guid { get; set; }
        public string ReplacedByGuid { get; set; }
        public string RelatedToGuid { get; set; }
    }

    public class ImageItem
    {
        public DateTime StartDate { get; set; }
        public string Image { get; set; }
        public string Thumb { get; set; }
        public string Source { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Sits beside the Image and Thumb strings, and no code here keeps the three consistent.
        /// </summary>
        public string Base64 { get; set; }
        public string Guid { get; set; }
    }

    public class HospitalItem
    {
        /// <summary>
        /// One record holds four independent flags for a single Date.
        /// </summary>
        public DateTime Date { get; set; }
        public Boolean Hospital { get; set; }
        public Boolean Antibiotic { get; set; }
        public Boolean Steroid { get; set; }
        public Boolean AsthmaAttack { get; set; }

    }


    public class SubscriptionCancelledData
    {
        public string cancellation_date { get; set; }
        public string cancellation_id { get; set; }
    }

    public class SubscriptionData
    {
        public string marketplace { get; set; }
        public string marketplace_region { get; set; }
        public string marketplace_id { get; set; }
        public string receipt_id { get; set; }
        public string receipt_token { get; set; }
        public string sku { get; set; }
        /// <summary>
        /// Dates are kept as strings, so any parsing or ordering is left to readers.
        /// </summary>
        public string purchase_date { get; set; }
        public string guid { get; set; }
        public long orgid { get; set; }
        public string org { get; set; }
        /// <summary>
        /// Null when never assigned, rather than an empty array.
        /// </summary>
        public SubscriptionCancelledData[] cancellations { get; set; }
    }

    public class ClinicalAppConfigDashboard
    {
        public string Type { get; set; }
    }

    public class ClinicalAppConfigMenuItems
    {
        public string icon { get; set; }
        public string route { get; set; }
        public string name { get; set; }
    }

    public class ClinicalAppConfigSettings
    {
        public Boolean dashboard_edit { get; set; }
        public Boolean careplan_edit { get; set; }
        public Boolean settings_edit { get; set; }
        public Boolean use_custom_trackers { get; set; }
        public Boolean override_logout { get; set; }
    }

    public class ClincalAppConfigSchedule
    {
        public string measure { get; set; }
        public string repeat { get; set; }
        public string data_type { get; set; }
    }



}

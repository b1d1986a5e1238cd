/*
 * Value types pairing a double series with a timestamp and GUID; ContactData adds location and
 * staff.
 */
using System;
using SelviTro;
using Xamarin.Forms;

struct ContactData
{
    internal MedicalContact.Location location;
    internal MedicalContact.MedStaff staff;
    internal DateTime timestamp;
    internal string guid;
    internal double[] graph;
}

struct GraphableData
{
    internal double[] values;
    internal DateTime timestamp;
    internal string guid;
}

using System;

namespace Miberio
{
    /// <summary>
    /// Stores the biological gender ("M" or "F") that the scales' body analysis reads.
    /// </summary>
    public class GenderEditor : ChoiceParameterEditor
    {
        public GenderEditor() : base("user-gender", new string[] { "M", "F" }, new string[] { Vernacular.Catalog.GetString("Male", "Male gender"), Vernacular.Catalog.GetString("Female", "Female gender") })
        {
        }
    }

    public class DateOfBirthEditor : DateParameterEditor
    {
        public DateOfBirthEditor() : base("user-dateofbirth", new DateTime(1900, 1, 1), DateTime.Today)
        {
        }
    }

    /// <summary>
    /// The local flag ScalesState_BluetoothCheck reads to skip the scales check.
    /// </summary>
    public class SkipScalesChecksEditor : BoolLocalParameterEditor
    {
        public SkipScalesChecksEditor() : base("scales-skip-check", "yes", "no")
        {
        }
    }

    /// <summary>
    /// The local flag BluetoothBloodPressure2.JumpToSetup reads to skip the cuff fit guide.
    /// </summary>
    public class SkipBP2ChecksEditor : BoolLocalParameterEditor
    {
        public SkipBP2ChecksEditor() : base("bloodpressure2-skip-check", "yes", "no")
        {
        }
    }
}

/*
 * Defines the shapes of event and derived records in memory, lists that keep them ordered by start
 * date, and a medical-contact code that packs a staff type and a location into one double for
 * graphing. ToGraphValue adds the location's integer severity (1–8) to eleven times the staff's
 * severity in tenths. FromGraphValue reverses this: it reads the staff from the fractional part
 * and the location from what remains. Location and MedStaff work as string enums whose members are
 * built fresh on every read, and Find maps a short code back to a member.
 */
using System;
using System.Collections.Generic;

namespace SelviTro
{
	/// <summary>
	/// One event spanning StartDate to EndDate, with its values split by kind into four name-keyed
	/// dictionaries: numbers, plain strings, JSON text and images.
	/// </summary>
	public class EventItem
	{
		public string Guid { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }

		public string Source { get; set; }

		public IDictionary<string, double> NumericItems { get; set; }
		public IDictionary<string, string> StringItems { get; set; }
		public IDictionary<string, string> JsonItems { get; set; }
		public IDictionary<string, string> ImageItems { get; set; }

	}

	/// <summary>
	/// Keeps EventItem values ordered by start time: the base constructor gets a selector that
	/// takes each item's StartDate as its key and SaneDateComparer.Default to order those keys.
	/// </summary>
	public class SortedEventItems : SortedList<DateTime, EventItem>
	{
		public SortedEventItems() : base(_ => _.StartDate, SaneDateComparer.Default)
		{

		}
	}

	/// <summary>
	/// A Data string filed under a Bucket for the span StartDate to EndDate, with a ModifiedDate
	/// and a Complete flag carried alongside.
	/// </summary>
	public class DerivedItem
    {
		public string Guid { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public DateTime ModifiedDate { get; set; }

		public string Source { get; set; }
		public string Bucket { get; set; }
		public string Data { get; set; }

		public bool Complete { get; set; }
    }

	/// <summary>
	/// Same arrangement as SortedEventItems, keyed by each DerivedItem's StartDate.
	/// </summary>
	public class SortedDerivedItems : SortedList<DateTime, DerivedItem>
	{
		public SortedDerivedItems() : base(_ => _.StartDate, SaneDateComparer.Default)
		{

		}
	}

	public class MedicalContact
    {
        /// <summary>
        /// Staff severity is added eleven times (times ten plus once), so its tenth appears both in
        /// the whole part and as the fraction. Example: Paramedic (0.5) at AnE (8) gives 8 + 5 +
        /// 0.5 = 13.5, and GP (0.1) at Home (1) gives 2.1.
        /// </summary>
        public static double ToGraphValue(MedStaff staff, Location loc)
        {
            return (int)loc + ((double)staff * 10) + (double)staff;
        }
        public static Tuple<MedStaff, Location> FromGraphValue(double val)
        {
            // Moves to decimal so the fraction can be matched against the decimal tenths in the
            // switch below.
            decimal full = (decimal)val;
            decimal frac = full - Math.Truncate(full);

            // Stays null when the fraction is not one of the five staff tenths.
            MedStaff staff = null;

            switch (frac)
            {
                case (decimal).1:
                    staff = MedStaff.GP;
                    break;
                case (decimal).2:
                    staff = MedStaff.Nurse;
                    break;
                case (decimal).3:
                    staff = MedStaff.HospitalNurse;
                    break;
                case (decimal).4:
                    staff = MedStaff.HospitalDoctor;
                    break;
                case (decimal).5:
                    staff = MedStaff.Paramedic;
                    break;
            }

            // Removes the staff part (fraction times ten plus the fraction) to leave the location
            // severity: 13.5 - 5 - 0.5 = 8, which maps to AnE. The subtraction runs even when no
            // staff matched.
            decimal lfull = (full - (frac * 10) - frac);

            // Stays null unless the remainder is a whole number from 1 to 8, so either tuple item
            // can come back null.
            Location loc = null;

            switch (lfull)
            {
                case (decimal)1:
                    loc = Location.Home;
                    break;
                case (decimal)2:
                    loc = Location.Phone;
                    break;
                case (decimal)3:
                    loc = Location.GP_Planned;
                    break;
                case (decimal)4:
                    loc = Location.GP_Urgent;
                    break;
                case (decimal)5:
                    loc = Location.OOHS;
                    break;
                case (decimal)6:
                    loc = Location.Hosp_Planned;
                    break;
                case (decimal)7:
                    loc = Location.Hosp_Admitted;
                    break;
                case (decimal)8:
                    loc = Location.AnE;
                    break;
            }

            return new Tuple<MedStaff, Location>(staff, loc);
        }

        /// <summary>
        /// Each location has a short code (ToString and the string conversion), a display name
        /// (ToHumanString) and an int severity 1–8 (the int conversion). FromGraphValue's switch
        /// depends on these severity numbers.
        /// </summary>
        public class Location
        {
            private readonly string value;
            private readonly string name;
            private readonly int severity;

            private Location(string value, string nice_name, int severity)
            {
                this.value = value;
                this.name = nice_name;
                this.severity = severity;
            }

            /// <summary>
            /// Each getter returns a new object, so two reads of the same member are different
            /// references. Compare members through their string or int conversion instead.
            /// </summary>
            public static Location Home
            {
                get
                {
                    return new Location("Home", "Home", 1);
                }
            }
            public static Location Phone
            {
                get
                {
                    return new Location("Ph", "On the phone",2);
                }
            }
            public static Location GP_Planned
            {
                get
                {
                    return new Location("GP(P)", "Local surgery - Planned", 3);
                }
            }
            public static Location GP_Urgent
            {
                get
                {
                    return new Location("GP(U)", "Local surgery - Urgent", 4);
                }
            }
            public static Location OOHS
            {
                get
                {
                    return new Location("OOH", "Out of hours service", 5);
                }
            }
            public static Location Hosp_Planned
            {
                get
                {
                    return new Location("Hos(P)", "Hospital - Planned", 6);
                }
            }
            public static Location Hosp_Admitted
            {
                get
                {
                    return new Location("Hos(A)", "Hospital - Admitted", 7);
                }
            }
            public static Location AnE
            {
                get
                {
                    return new Location("A&E", "A&E", 8);
                }
            }

            public override string ToString()
            {
                return value;
            }

            public string ToHumanString()
            {
                return name;
            }

            public static implicit operator string(Location input)
            {
                return input.value;
            }

            public static implicit operator int(Location input)
            {
                return input.severity;
            }

            /// <summary>
            /// Each comparison turns the member into its short code through the implicit string
            /// operator and uses string equality. Matching is therefore on the exact,
            /// case-sensitive code, such as "Hos(A)"; any other input, null included, returns null.
            /// </summary>
            public static Location Find(string value)
            {
                if (value == Home) return Home;
                if (value == Phone) return Phone;
                if (value == GP_Planned) return GP_Planned;
                if (value == GP_Urgent) return GP_Urgent;
                if (value == OOHS) return OOHS;
                if (value == Hosp_Planned) return Hosp_Planned;
                if (value == Hosp_Admitted) return Hosp_Admitted;
                if (value == AnE) return AnE;
                return null;
            }
        }
        /// <summary>
        /// Same pattern as Location, but the severity is a double in tenths from 0.1 to 0.5.
        /// ToGraphValue places it in the fractional part, so the tenths must stay distinct and
        /// below one.
        /// </summary>
        public class MedStaff
        {
            private readonly string value;
            private readonly string name;
            private readonly double severity;

            private MedStaff(string value, string nice_name, double severity)
            {
                this.value = value;
                this.name = nice_name;
                this.severity = severity;
            }

            public static MedStaff GP
            {
                get
                {
                    return new MedStaff("GP", "GP", 0.1);
                }
            }
            public static MedStaff Nurse
            {
                get
                {
                    return new MedStaff("Nurse", "Asthma Nurse", 0.2);
                }
            }
            public static MedStaff HospitalDoctor
            {
                get
                {
                    return new MedStaff("Doc", "Hospital Doctor", 0.4);
                }
            }
            public static MedStaff HospitalNurse
            {
                get
                {
                    return new MedStaff("Hosp Nurse", "Hospital Nurse", 0.3);
                }
            }
            public static MedStaff Paramedic
            {
                get
                {
                    return new MedStaff("Para", "Paramedic", 0.5);
                }
            }

            public override string ToString()
            {
                return value;
            }

            public string ToHumanString()
            {
                return name;
            }

            public static implicit operator string(MedStaff input)
            {
                return input.value;
            }

            public static implicit operator double (MedStaff input)
            {
                return input.severity;
            }

            /// <summary>
            /// Matches the exact short code through the string conversion and returns a fresh
            /// instance, or null.
            /// </summary>
            public static MedStaff Find(string value)
            {
                if (value == GP) return GP;
                if (value == Nurse) return Nurse;
                if (value == HospitalNurse) return HospitalNurse;
                if (value == HospitalDoctor) return HospitalDoctor;
                if (value == Paramedic) return Paramedic;
                return null;
            }
        }
    }
}

/*
 * Defines editors that turn a stored number into text for entry fields and turn typed text back
 * into the stored number. Single-unit editors hand a format string and a translated unit label to
 * their base, and the minutes editor also rescales by 60. ScaledUnitEditor converts linearly
 * between a stored unit and a second unit using a factor and an offset, and its subclasses only
 * configure it; the distance editor adds a km step. The height editor splits feet and inches
 * across two text fields. The choice and picker editors pass parallel arrays of values and labels.
 */
using System;
using SelviTro;

namespace Miberio
{
	/// <summary>
	/// A numeric editor for one fixed unit; the value is stored as typed.
	/// </summary>
	public class InPercentEditor : SingleUnitEditor {
		public InPercentEditor() : base("F1", Vernacular.Catalog.GetString(UnitLabels.PERCENT)) {
		}
	}

	public class NoUnitEditor : SingleUnitEditor {
		public NoUnitEditor() : base("F1", "") {
		}
	}

	public class InCaloriesEditor : SingleUnitEditor {
		public InCaloriesEditor() : base("F0", Vernacular.Catalog.GetString(UnitLabels.ENERGY_KCAL)) {
		}
	}

	public class InPuffsEditor : SingleUnitEditor {
		public InPuffsEditor() : base("F0", Vernacular.Catalog.GetString(UnitLabels.PUFFS)) {
		}
	}

	/// <summary>
	/// Stored in seconds; shown in minutes.
	/// </summary>
	public class InMinutesEditor : SingleUnitEditor {
		public InMinutesEditor() : base("F0", Vernacular.Catalog.GetString(UnitLabels.TIME_MINUTES)) {
		}

		/// <summary>
		/// Typed minutes become stored seconds, so 5 becomes 300.
		/// </summary>
		protected override double ValueFromText (string units, string t1, string t2)
		{
			return base.ValueFromText (units, t1, t2) * 60.0;
		}

		/// <summary>
		/// Seconds are divided back into minutes before the base formats them, so 300 is shown as
		/// 5.
		/// </summary>
		protected override void TextFromValue (string units, double value, out string t1, out string t2)
		{
			base.TextFromValue (units, value / 60.0, out t1, out t2);
		}
	}

	public class InStepsEditor : SingleUnitEditor {
		public InStepsEditor() : base("F0", Vernacular.Catalog.GetString(UnitLabels.STEPS)) {
		}
	}

	public class InGramsEditor : SingleUnitEditor {
		public InGramsEditor() : base("F1", Vernacular.Catalog.GetString(UnitLabels.WEIGHT_GRAMS)) {
		}
	}

	public class InMicroGramsEditor : SingleUnitEditor {
		public InMicroGramsEditor() : base("F1", Vernacular.Catalog.GetString(UnitLabels.WEIGHT_MICRO_GRAMS)) {
		}
	}

	public class InLitresPerMinEditor : SingleUnitEditor {
		public InLitresPerMinEditor() : base("F0", Vernacular.Catalog.GetString(UnitLabels.LITERSPERMIN_SHORT)) {
		}
	}

	public class InLitresEditor : SingleUnitEditor {
		public InLitresEditor() : base("F2", Vernacular.Catalog.GetString(UnitLabels.LITERS_SHORT)) {
		}
	}

	public class InMmhgEditor : SingleUnitEditor {
		public InMmhgEditor() : base("F0", Vernacular.Catalog.GetString(UnitLabels.MMHG)) {
		}
	}

	public class InBreathsPerMinEditor : SingleUnitEditor {
		public InBreathsPerMinEditor() : base("F0", Vernacular.Catalog.GetString(UnitLabels.RR_BPM)) {
		}
	}

	public class InBeatsPerMinEditor : SingleUnitEditor {
		public InBeatsPerMinEditor() : base("F0", Vernacular.Catalog.GetString(UnitLabels.BPM)) {
		}
	}

	public class InMMOLEditor : SingleUnitEditor {
		public InMMOLEditor() : base("F1", Vernacular.Catalog.GetString(UnitLabels.MMOL_L)) {
		}
	}

	public class InNGMLEditor : SingleUnitEditor {
		public InNGMLEditor() : base("F0", Vernacular.Catalog.GetString(UnitLabels.NG_ML)) {
		}
	}

	public class InMGLEditor : SingleUnitEditor {
		public InMGLEditor() : base("F0", Vernacular.Catalog.GetString(UnitLabels.MG_L)) {
		}
	}

	/// <summary>
	/// An editor over two units (metric first): one is the stored unit, the other is the stored
	/// value times factor, plus offset.
	/// </summary>
	public abstract class ScaledUnitEditor : DoubleUnitEditor {
		/// <summary>
		/// The units key that stands for the stored unit. Any other key passed in is treated as the
		/// scaled unit.
		/// </summary>
		string units0_;
		string label0_;
		string label1_;
		string format_;
		double factor_;
		double offset_;

		protected ScaledUnitEditor(string unit_param, string units0, string units1, string label0, string label1, string format, double factor, double offset, bool second_stored = false) : base(unit_param, units0, units1) {
			// When second_stored is set, the second key becomes the stored one. The labels are
			// swapped with it, so label0_ always goes with units0_.
			units0_ = second_stored ? units1 : units0;
			label0_ = second_stored ? label1 : label0;
			label1_ = second_stored ? label0 : label1;
			format_ = format;
			factor_ = factor;
			offset_ = offset;
		}

		protected override double ValueFromText (string units, string t1, string t2)
		{
			if (units == units0_) {
				return Convert.ToDouble (t1);
			}
			// This is the inverse of the display formula. For temperature, 98.6 °F gives (98.6 -
			// 32) / 1.8 = 37.
			return (Convert.ToDouble (t1) - offset_) / factor_;
		}

		protected override void TextFromValue (string units, double value, out string t1, out string t2)
		{
			// Values in the stored unit are shown unchanged; otherwise value × factor + offset is
			// shown. For HbA1c, 7 % gives 7 × 10.929 − 2.14 × 10.929 = 53.1 mmol/mol.
			t1 = (units == units0_ ? value : value * factor_ + offset_).ToString (format_);
			// These units use a single field, so the second text is left empty.
			t2 = "";
		}

		protected override void LabelsForUnits (string units, out string t1, out string t2)
		{
			t1 = Vernacular.Catalog.GetString (units == units0_ ? label0_ : label1_);
			t2 = null;
		}
	}

	/// <summary>
	/// Stored in metres; shown in km or miles.
	/// </summary>
	public class InDistanceUnitsEditor : ScaledUnitEditor {
		/// <summary>
		/// The stored unit is metres, but the first choice is shown as km. The factor converts
		/// metres to miles, so 1609.34 m shows as 1.00 mile.
		/// </summary>
		public InDistanceUnitsEditor() : base(null, "m", "miles", UnitLabels.DISTANCE_KM, UnitLabels.DISTANCE_MILES, "F2", 1 / 1609.34, 0) {
		}

		protected override double ValueFromText (string units, string t1, string t2)
		{
			// Under the "m" key the user types kilometres, so 5 is stored as 5000 metres. Miles go
			// through the scaled inverse.
			return units == "m" ? Convert.ToDouble (t1) * 1000.0 : base.ValueFromText (units, t1, t2);
		}

		protected override void TextFromValue (string units, double value, out string t1, out string t2)
		{
			// Metres are divided by 1000 before the base prints them as the stored unit, so 5000
			// shows as "5.00".
			base.TextFromValue (units, units == "m" ? value / 1000.0 : value, out t1, out t2);
		}
	}

	public class InTempUnitsEditor : ScaledUnitEditor {
		/// <summary>
		/// Celsius is stored. 37 °C shows as 37 × 1.8 + 32 = 98.6 °F.
		/// </summary>
		public InTempUnitsEditor() : base(null, "C", "F", UnitLabels.TEMP_C_SHORT, UnitLabels.TEMP_F_SHORT, "F1", 9.0 / 5.0, 32.0) {
		}
	}

	public class InNeckSizeUnitsEditor : ScaledUnitEditor {
		/// <summary>
		/// Centimetres are stored. 40 cm shows as 15.7 in.
		/// </summary>
		public InNeckSizeUnitsEditor() : base(null, "cm", "in", UnitLabels.CM_SHORT, UnitLabels.INCH_SHORT, "F1", 0.393701, 0) {
		}
	}

	public class InGlucoseUnitsEditor : ScaledUnitEditor {
		/// <summary>
		/// mmol/L is stored. 5.5 shows as 5.5 × 18.01558 = 99.1 mg/dL.
		/// </summary>
		public InGlucoseUnitsEditor() : base("user-glucose-units", ParameterValue.GLUCOSE_UNITS_MMOL, ParameterValue.GLUCOSE_UNITS_MG, UnitLabels.MMOL_L, UnitLabels.MG_DL, "F1", 18.01558, 0) {
		}
	}

	public class InKetoneUnitsEditor : ScaledUnitEditor {
		/// <summary>
		/// This editor reads the same units parameter as glucose but converts with its own factor.
		/// </summary>
		public InKetoneUnitsEditor() : base("user-glucose-units", ParameterValue.GLUCOSE_UNITS_MMOL, ParameterValue.GLUCOSE_UNITS_MG, UnitLabels.MMOL_L, UnitLabels.MG_DL, "F1", 10.411, 0) {
		}
	}

	/// <summary>
	/// Stored as a percentage; mmol/mol is (% - 2.14) * 10.929.
	/// </summary>
	public class InHba1cUnitsEditor : ScaledUnitEditor {
		/// <summary>
		/// second_stored makes percent the stored unit. The offset is premultiplied by the factor,
		/// so the display formula works out to (% − 2.14) × 10.929.
		/// </summary>
		public InHba1cUnitsEditor() : base("user-hbac1-units", ParameterValue.HBA1C_UNITS_MMOL, ParameterValue.HBA1C_UNITS_PERCENT, UnitLabels.MMOL_MOL, UnitLabels.PERCENT, "F1", 10.929, -2.14 * 10.929, true) {
		}
	}

	/// <summary>
	/// Stored in centimetres; shown in cm, inches, or feet and inches.
	/// </summary>
	public class InHeightUnitsEditor: DoubleUnitEditor {

		/// <summary>
		/// The three units keys select centimetres, inches, or feet and inches.
		/// </summary>
		public InHeightUnitsEditor(): base("user-height-units", ParameterValue.HEIGHT_UNITS_CM, ParameterValue.HEIGHT_UNITS_IN, ParameterValue.HEIGHT_UNITS_FT) {
		}

		protected override double ValueFromText (string units, string t1, string t2)
		{
			if (units == ParameterValue.HEIGHT_UNITS_IN) {
				return Convert.ToDouble (t1) * 2.54;
			} else if (units == ParameterValue.HEIGHT_UNITS_FT) {
				// Feet and inches are combined into inches before converting: 5 ft 10 in is 70 in,
				// which is 177.8 cm.
				return (Convert.ToDouble (t1) * 12 + Convert.ToDouble (t2)) * 2.54;
			} else {
				return Convert.ToDouble (t1);
			}
		}

		protected override void TextFromValue (string units, double value, out string t1, out string t2)
		{
			if (units == ParameterValue.HEIGHT_UNITS_IN) {
				t1 = String.Format ("{0:F1}", value / 2.54);
				t2 = "";
			} else if (units == ParameterValue.HEIGHT_UNITS_FT) {
				var inches = value / 2.54;
				// The cast truncates, giving whole feet. For 177.8 cm that is 70 in, so 5 feet and
				// 10.0 in remain for the second field.
				var feet = (int)(inches / 12);
				t1 = String.Format ("{0:F0}", feet);
				t2 = String.Format ("{0:F1}", inches - 12 * feet);
			} else {
				t1 = String.Format ("{0:F1}", value);
				t2 = "";
			}
		}

		protected override void LabelsForUnits(string units, out string t1, out string t2)
		{
			if (units == ParameterValue.HEIGHT_UNITS_IN) {
				t1 = Vernacular.Catalog.GetString (UnitLabels.INCH_SHORT);
				t2 = null;
			} else if (units == ParameterValue.HEIGHT_UNITS_FT) {
				t1 = Vernacular.Catalog.GetString (UnitLabels.FEET_SHORT);
				// The feet label goes with the first field and the inch label with the second,
				// matching the order of TextFromValue.
				t2 = Vernacular.Catalog.GetString (UnitLabels.INCH_SHORT);
			} else {
				t1 = Vernacular.Catalog.GetString (UnitLabels.CM_SHORT);
				t2 = null;
			}
		}
	}

	public class WeightEditor : InWeightUnitsEditor {
	}

	public class HeightEditor : InHeightUnitsEditor {
	}

	/// <summary>
	/// Stride length, stored in centimetres; shown in cm or inches after the metric setting.
	/// </summary>
	public class StrideLengthEditor : ScaledUnitEditor {
		/// <summary>
		/// Centimetres are stored and shown with no decimals. 75 cm is 29.53 in, which is shown as
		/// "30".
		/// </summary>
		public StrideLengthEditor() : base(null, "cm", "in", UnitLabels.CM_SHORT, UnitLabels.INCH_SHORT, "F0", 1 / 2.54, 0) {
		}
	}

	public class WeightUnitsEditor : ChoiceParameterEditor {
		/// <summary>
		/// The values and the translated labels are matched by position, so the two arrays must
		/// stay the same length and in the same order.
		/// </summary>
		public WeightUnitsEditor() : base("user-weight-units", new string[] { ParameterValue.WEIGHT_UNITS_KG, ParameterValue.WEIGHT_UNITS_LB, ParameterValue.WEIGHT_UNITS_ST }, new string[] { Vernacular.Catalog.GetString("Kilograms"), Vernacular.Catalog.GetString("Pounds"), Vernacular.Catalog.GetString("Stones and pounds") }) {
		}
	}

	public class HeightUnitsEditor : ChoiceParameterEditor {
		public HeightUnitsEditor() : base("user-height-units", new string[] { ParameterValue.HEIGHT_UNITS_CM, ParameterValue.HEIGHT_UNITS_IN, ParameterValue.HEIGHT_UNITS_FT }, new string[] { Vernacular.Catalog.GetString("Centimetres"), Vernacular.Catalog.GetString("Inches"), Vernacular.Catalog.GetString("Feet and inches") }) {
		}
	}

	public class MetricEditor : ChoiceParameterEditor {
		public MetricEditor() : base("user-units", new string[] { ParameterValue.UNITS_METRIC, ParameterValue.UNITS_IMPERIAL }, new string[] { Vernacular.Catalog.GetString("Metric"), Vernacular.Catalog.GetString("Imperial") }) {
		}
	}

	/// <summary>
	/// A 0-10 rating.
	/// </summary>
	public class WellbeingEditor : PickerEditor {
		/// <summary>
		/// The shown strings and the stored integers are matched by position. Here the stored
		/// number equals the label.
		/// </summary>
		public WellbeingEditor() : base(new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" }, new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }) {
		}
	}

	public class YesNoDataEditor : PickerEditor {
		public YesNoDataEditor() : base(new string[] { Vernacular.Catalog.GetString("No", "No for Yes/No data"), Vernacular.Catalog.GetString("Yes", "Yes for Yes/No data") }, new int[] { 0, 1 }) {
		}
	}

	public class ConsciousnessEditor : PickerEditor {
		/// <summary>
		/// The stored values start at 1, not 0, so a picker position is one less than its value.
		/// </summary>
		public ConsciousnessEditor() : base(new string[] { Vernacular.Catalog.GetString("Alert"), Vernacular.Catalog.GetString("Voice"), Vernacular.Catalog.GetString("Pain"), Vernacular.Catalog.GetString("Unresponsive") }, new int[] { 1, 2, 3, 4 }) {
		}
	}

	public class GlucoseReadingTypeEditor : PickerEditor {
		/// <summary>
		/// The stored values are not in display order: none 0, pre-meal −1, post-meal 1, fasting 2.
		/// A value therefore cannot be used as the picker position.
		/// </summary>
		public GlucoseReadingTypeEditor() : base(new string[] { Vernacular.Catalog.GetString(GlucoseReadingTypeLabels.NONE), Vernacular.Catalog.GetString(GlucoseReadingTypeLabels.PREPRANDIAL), Vernacular.Catalog.GetString(GlucoseReadingTypeLabels.POSTPRANDIAL), Vernacular.Catalog.GetString(GlucoseReadingTypeLabels.FASTING) }, new int[] { 0, -1, 1, 2 }) {
		}
	}
}

/*
 * Fixed string keys for the patient and carer dashboard configuration and dashboard selection
 * parameters, shared as static readonly values.
 */
namespace Asthma
{
    public static class AsthmaParameterName
    {

        public static readonly string DASH_PATIENT_CONFIG = "asthma-patient-dash-config";
        public static readonly string DASH_CARER_CONFIG = "asthma-carer-dash-config";

        public static readonly string DASH_SELECTION_CARER = "asthma-dash-selection-carer";
        public static readonly string DASH_SELECTION_PATIENT = "asthma-dash-selection-patient";

    }
}

/*
 * Holds adherence figures for doses and technique, each a plain float field in a JSON data shape.
 */
namespace SelviTro.JSON
{
    public struct AdherenceData
    {
        public float bad_doses;
        public float good_doses;
        public float fully_good_doses;
        public float bad_technique;
        public float good_technique;
        public float not_shaken;
        public float too_close;
        public float taken_doses;
        public float total_doses;
    }
}

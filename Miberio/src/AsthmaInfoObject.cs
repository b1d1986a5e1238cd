/*
 * Holds three text fields: good, bad and neutral information.
 */
namespace Miberio
{
    public class AsthmaInfoObject
    {
        public string good_info;
        public string bad_info;
        public string neutral_info;
    }
}

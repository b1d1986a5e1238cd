/*
 * String constants naming the good, bad and neutral kinds of asthma info.
 */
using Xamarin.Forms;

namespace Miberio
{
    public static class AsthmaInfoType
    {
        public const string GOOD = "asthma_info_good";
        public const string BAD = "asthma_info_bad";
        public const string NEUTRAL = "asthma_info_neutral";
    }
}

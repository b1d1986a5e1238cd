/*
 * Supplies SpO2, pulse, perf, and pleth values read by uint offset alongside a count.
 */
namespace Miberio
{
    public interface PulseOx2AnimationSource
    {
        int getSpo2();
        int getPulse();
        float getPerf();
        double getPleth(uint offset);
        uint getPlethCount();
    }
}

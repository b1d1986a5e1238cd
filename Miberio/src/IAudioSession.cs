/*
 * A start call and a stop call that bracket an audio session.
 */
namespace Miberio
{
    public interface IAudioSession
    {
        void StartAudioSession();

        void StopAudioSession();
    }
}

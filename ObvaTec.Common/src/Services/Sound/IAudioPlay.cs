/*
 * A single playable sound, started with Play and halted with Stop.
 */
namespace ObvaTec.Common.Services.Sound
{
    public interface IAudioPlay
    {
        void Play();

        void Stop();
    }
}

/*
 * Creates an IAudioPlay for the sound at the given URL.
 */
namespace ObvaTec.Common.Services.Sound
{
	public interface IAudioPlayFactory
	{
		IAudioPlay Create(string url);
	}
}

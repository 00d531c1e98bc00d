// Stand-in for FM.IceLink.WebRTC: the Android context setting and a local camera/microphone stream that only keeps its state (no capture).
namespace FM.IceLink.WebRTC
{
	public static class DefaultProviders
	{
		public static Android.Content.Context AndroidContext { get; set; }
	}

	public class LocalMediaStream
	{
		public bool VideoPaused { get; private set; }
		public bool Stopped { get; private set; }
		public int VideoDeviceNumber { get; private set; }

		public void PauseVideo() { VideoPaused = true; }
		public void ResumeVideo() { VideoPaused = false; }
		public void UseNextVideoDevice() { VideoDeviceNumber++; }
		public void Stop() { Stopped = true; }
	}

	public static class UserMedia
	{
		public static LocalMediaStream GetMedia(bool audio, bool video)
		{
			return new LocalMediaStream();
		}
	}
}

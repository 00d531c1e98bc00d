// Stand-in for the device's camera app (the activity that answers ACTION_IMAGE_CAPTURE): it writes a picture to the file the
// intent's "output" extra names and answers RESULT_OK at once. The picture is the file DeviceCamera.PictureFile names
// (environment variable ANDROID_CAMERA_PICTURE), else a plain 640x480 image it makes: grey, with a blue 240x240 square in the middle.
using System;
using System.IO;
using Android.Content;
using Android.Graphics;

namespace Android.App
{
	public static class DeviceCamera
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
		public const string ExtraOutput = "output";

		public static string PictureFile { get; set; } = Environment.GetEnvironmentVariable("ANDROID_CAMERA_PICTURE");

		// Pictures taken since the process started.
		public static int Taken { get; private set; }

		// The camera app takes the intent when it asks for a picture; the result goes to the activity that asked for it.
		internal static bool Answers(Context from, Intent intent, int requestCode)
		{
			if (intent.Action != ActionImageCapture) return false;
			var output = (intent.GetParcelableExtra(ExtraOutput) as Net.Uri)?.Path;
			if (output != null) File.WriteAllBytes(output, Picture());
			Taken++;
			if (from is Activity caller && requestCode >= 0)
				ActivityHost.DeliverResult(caller, requestCode, Result.Ok, new Intent());
			return true;
		}

		public static byte[] Picture()
		{
			if (!string.IsNullOrEmpty(PictureFile)) return File.ReadAllBytes(PictureFile);
			var bitmap = Bitmap.CreateBitmap(640, 480, Bitmap.Config.Argb8888);
			bitmap.EraseColor(Color.Gray);
			for (var y = 120; y < 360; y++)
				for (var x = 200; x < 440; x++) bitmap.SetPixel(x, y, Color.Blue);
			using (var stream = new MemoryStream())
			{
				bitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
				return stream.ToArray();
			}
		}
	}
}

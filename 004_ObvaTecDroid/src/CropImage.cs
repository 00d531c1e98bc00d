using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using ObvaTec.Common;

namespace ObvaTec.Droid
{
	/// <summary>
	/// Crops the image at the intent's "image-path" to the square in its centre and reports the bitmap
	/// through MediaCroped, then closes.
	/// </summary>
	[Activity(Label = "Fensabex Care", NoHistory = true)]
	public class CropImage : Activity
	{
		public static event EventHandler<XViewEventArgs> MediaCroped;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			var source = BitmapFactory.DecodeFile(Intent.GetStringExtra("image-path"));
			if (source != null)
			{
				var side = Math.Min(source.Width, source.Height);
				var cropped = Bitmap.CreateBitmap(source, (source.Width - side) / 2, (source.Height - side) / 2, side, side);
				MediaCroped?.Invoke(this, new XViewEventArgs(cropped));
			}
			Finish();
		}
	}
}

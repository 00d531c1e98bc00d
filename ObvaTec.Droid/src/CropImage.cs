using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using ObvaTec.Common;
using ObvaTec.Common.Services;

namespace ObvaTec.Droid
{
	/// <summary>
	/// The crop screen: shows the image at the intent's "image-path"; Save crops it to the square in its centre and reports
	/// the bitmap through MediaCroped, then closes; Discard reports no bitmap (null) through it, then closes.
	/// </summary>
	[Activity(Label = "Fensabex Care", NoHistory = true)]
	public class CropImage : Activity
	{
		public static event EventHandler<XViewEventArgs> MediaCroped;

		private Bitmap _source;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.cropimage);
			_source = BitmapFactory.DecodeFile(Intent.GetStringExtra("image-path"));
			FindViewById<ImageView>(Resource.Id.image).SetImageBitmap(_source);
			var save = FindViewById<Button>(Resource.Id.save);
			save.Text = "Ok".Local();
			save.Enabled = _source != null;
			save.Click += (sender, e) => Save();
			var discard = FindViewById<Button>(Resource.Id.discard);
			discard.Text = "Cancel".Local();
			discard.Click += (sender, e) =>
			{
				MediaCroped?.Invoke(this, new XViewEventArgs(null));
				Finish();
			};
		}

		private void Save()
		{
			var side = Math.Min(_source.Width, _source.Height);
			var cropped = Bitmap.CreateBitmap(_source, (_source.Width - side) / 2, (_source.Height - side) / 2, side, side);
			MediaCroped?.Invoke(this, new XViewEventArgs(cropped));
			Finish();
		}
	}
}

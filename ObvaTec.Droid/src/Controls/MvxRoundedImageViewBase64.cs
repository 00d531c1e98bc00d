/*
 * Extends the base64 image view with a settable DefaultImage flag, while its constructors,
 * Base64Image property and OnDraw all pass straight through to the base class, so display and
 * drawing match MvxImageViewBase64.
 */
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Plugins.DownloadCache;
using Java.Lang;
using Android.Util;
using Android.Widget;
using Android.Graphics;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.Controls
{
	/// <summary>
	/// MvxRoundedImageView to be used with MvvmCross bindings
	/// </summary>
	public class MvxRoundedImageViewBase64 : MvxImageViewBase64
	{	
		public bool DefaultImage { get; set; }

		public MvxRoundedImageViewBase64(Android.Content.Context context)
            : base(context)
        {
		}

		/// <summary>
		/// Layout inflation uses this constructor, which hands the XML attribute set on to the base
		/// view.
		/// </summary>
		public MvxRoundedImageViewBase64(Android.Content.Context context, IAttributeSet attributes) : base(context, attributes)
		{
		}

		/// <summary>
		/// Both accessors only delegate, so setting a value does exactly what the base setter does.
		/// </summary>
		public override string Base64Image
		{
			get
			{
				return base.Base64Image;
			}
			set
			{
				base.Base64Image = value;
			}
		}

        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            base.OnDraw(canvas);
        }
	};

}

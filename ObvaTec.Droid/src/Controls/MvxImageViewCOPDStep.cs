/*
 * Shows a step icon from base64 text, drawn at full strength or dimmed depending on IsSelected. It
 * reuses the base class's Url, ImageId, caching and download path. Only the painting of a decoded
 * image changes: there are no rounded corners, and a color filter is chosen from the selection
 * flag.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Print;
using Android.Util;
using Cirrious.CrossCore;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.Controls
{
    public class MvxImageViewCOPDStep : MvxImageViewBase64
    {
        bool _isSelected;

        public MvxImageViewCOPDStep(Context context) : base(context)
        {
        }

        public MvxImageViewCOPDStep(Context context, IAttributeSet attr) : base(context, attr)
        {

        }

        public virtual bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Only an actual change redraws the image, by re-decoding the stored base64 and
                // swapping the filter.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    // Assigning the stored text goes through the overridden setter below, so the
                    // image is repainted with the filter for the new state.
                    Base64Image = _base64Image;
                }
            }
        }

        public override string ImageId
        {
            get
            {
                return base.ImageId;
            }
            set
            {
                base.ImageId = value;
            }
        }

        public override string Url
        {
            get
            {
                return base.Url;
            }
            set
            {
                base.Url = value;
            }
        }

        /// <summary>
        /// This replaces the base setter entirely. Assignments made by the base Url and download
        /// paths also land here, so downloaded images get the filter too.
        /// </summary>
        public override string Base64Image
        {
            get
            {
                return base.Base64Image;
            }
            set
            {
                _base64Image = value;
                try
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        Bitmap bm = ImageHelper.ToBitmapFromBase64(value);
                        SetImageBitmap(bm);
                        if (_isSelected)
                        {
                            // Drawable is the bitmap drawable just set. Multiply with black turns
                            // every visible pixel black while keeping its alpha, and the
                            // unselected branch uses SrcIn to fill the same shape with light gray.
                            Drawable.SetColorFilter(new PorterDuffColorFilter(Color.Black, PorterDuff.Mode.Multiply));
                        }
                        else
                        {
                            Drawable.SetColorFilter(new PorterDuffColorFilter(Color.LightGray, PorterDuff.Mode.SrcIn));
                        }
                    }
                }
                catch (Exception e)
                {
                    Mvx.Trace("Exception in MvxImageViewBase64 {0} , traceLevel {1}", e.Message, e.StackTrace.ToString());
                }
            }
        }
    }
}

/*
 * Shows pictures given as base64 text and uses a local repository, keyed by ImageId, as a cache.
 * Setting Base64Image decodes the text, rounds the corners and displays the result at once.
 * Setting Url first looks for a stored image under the current ImageId and downloads only when
 * none is found. A download made with an ImageId stores its result if no entry exists yet. ImageId
 * must be set before Url for the cache to apply, because Url reads it at assignment time, and
 * errors are traced rather than thrown.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Utils;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.Controls
{
    public class MvxImageViewBase64 : MvxImageView
    {
        /// <summary>
        /// Resolved from the Mvx container in Init, which both constructors call, so it is set
        /// before any property runs.
        /// </summary>
        IEventRepository _dbManager;
        protected string _base64Image;
        string _url;

        string _imageId;

        public MvxImageViewBase64(Context context) : base(context)
        {
            Init();
        }

        public MvxImageViewBase64(Context context, IAttributeSet attr) : base(context, attr)
        {
            Init();
        }

        void Init()
        {
            _dbManager = Mvx.GetSingleton<IEventRepository>();
        }

        public virtual string Base64Image
        {
            get { return _base64Image; }
            set
            {
                _base64Image = value;
                try
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        // A null or empty value leaves the previous bitmap on screen, although the
                        // stored text is still overwritten.
                        Bitmap bm = ImageHelper.GetRoundedCornerBitmap(ImageHelper.ToBitmapFromBase64(value));
                        SetImageBitmap(bm);
                    }
                }
                catch (Exception e)
                {
                    Mvx.Trace("Exception in MvxImageViewBase64 {0} , traceLevel {1}", e.Message, e.StackTrace.ToString());
                }
            }
        }

        public virtual string Url
        {
            get { return _url; }
            set
            {
                _url = value;
                try
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Without an ImageId there is no cache key, so the image is always
                        // downloaded.
                        if (!string.IsNullOrEmpty(_imageId))
                        {
                            UserDefinedImage userDefinedImage = _dbManager.GetUserDefinedImage(_imageId);
                            if (userDefinedImage != null)
                            {
                                Base64Image = userDefinedImage.Base64Image;
                            }
                            else
                            {
                                DownloadImage(_url);
                            }
                        }
                        else
                        {
                            DownloadImage(_url);
                        }
                    }
                }
                catch (Exception e)
                {
                    Mvx.Trace("Exception in MvxImageViewBase64 {0} , traceLevel {1}", e.Message, e.StackTrace.ToString());
                }
            }
        }

        public virtual string ImageId
        {
            get { return _imageId; }
            set
            {
                _imageId = value;
            }
        }


        void DownloadImage(string url)
        {
            // The id is captured now so that a later ImageId change does not alter where this
            // download's result is stored.
            string imageId = _imageId;
            ImageUtils.GetImage64(url, (base64Image) =>
            {
                if (!string.IsNullOrEmpty(imageId))
                {
                    UserDefinedImage userDefinedImage = _dbManager.GetUserDefinedImage(imageId);

                    // The result is stored only when the captured id has no entry yet; an existing
                    // entry is not replaced.
                    if (userDefinedImage == null)
                    {
                        userDefinedImage = new UserDefinedImage
                        {
                            Base64Image = base64Image,
                            Name = imageId
                        };
                        _dbManager.InsertUserDefinedImage(userDefinedImage);
                    }

                    // The result is shown only if the view still points at the same URL. If Url
                    // moved from A to B during A's download, A's image is cached but not
                    // displayed.
                    if (url == _url)
                        Base64Image = base64Image;
                }
                else
                {
                    if (url == _url)
                        Base64Image = base64Image;
                }


            }, (e) =>
            {
                // When a download fails, the failure is traced and the view keeps its current
                // image.
                Mvx.Trace("Exception in MvxImageViewBase64 {0} , traceLevel {1}", e.Message, e.StackTrace.ToString());
            });

        }
    }
}

/*
 * List adapter that, after standard MvvmCross binding, sets each user row's round picture. A user
 * with no image gets the bundled default patient icon; otherwise the row's base64 image string is
 * handed to the control. The DefaultImage flag records which case the row shows, so a recycled row
 * that already holds the default skips loading it again.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Droid.Controls;

namespace ObvaTec.Droid
{
    public class EarlyDetectionUserListAdapter : MvxAdapter
    {
        public EarlyDetectionUserListAdapter(Context context, IMvxAndroidBindingContext bindingContext, LayoutInflater layoutInflater) 
            : base(context, bindingContext)
        {

        }

        protected override View GetBindableView(View convertView, object dataContext, int templateId)
        {
            var bindableView = (MvxListItemView) base.GetBindableView(convertView, dataContext, templateId);
            if (bindableView != null && bindableView.DataContext != null)
            {
                var imageView = bindableView.FindViewById<MvxRoundedImageViewBase64>(Resource.Id.listImageViewPatient);
                // Every bound item is cast to UserBaseline, so the list must hold only that type.
                var userBaseline = (UserBaseline)bindableView.DataContext;
                if (string.IsNullOrEmpty(userBaseline.Image))
                {
                    // Recycled rows keep their old picture, so the flag decides whether the
                    // default drawable must be set again.
                    if (!imageView.DefaultImage)
                    {
                        imageView.SetImageDrawable(
                            Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext.Resources.GetDrawable(
                                Resource.Drawable.default_patient_icon));
                        imageView.DefaultImage = true;
                    }
                }
                else
                {
                    imageView.Base64Image = userBaseline.Image;
                    imageView.DefaultImage = false;
                }
            }
            return bindableView;
        }
    }
}

/*
 * List adapter for audio items that wires the info icon on each row so that a tap shows that
 * item's description in an alert.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Droid.UI.Utils;
using ObvaTec.Droid.Utils;
using Java.Lang;

namespace ObvaTec.Droid.UI.Adapter
{
    public class AcuteAdapter : MvxAdapter
    {
        public AcuteAdapter(Context context, IMvxAndroidBindingContext bindingContext, LayoutInflater layoutInflater)
            : base(context, bindingContext)
        {
        }

        protected override View GetBindableView(View convertView, object dataContext, int templateId)
        {
            var itemView = (MvxListItemView)base.GetBindableView(convertView, dataContext, templateId);
            if (itemView != null)
            {
                var imgInfo = itemView.FindViewById<ImageView>(Resource.Id.imgInfo);
                // Row views are recycled. The Tag marks an icon that already has its Click
                // handler, so reuse does not add a second handler.
                if (imgInfo.Tag == null)
                {
                    imgInfo.Click += (s, e) =>
                    {
                        // The DataContext is read at click time, so a recycled row shows the
                        // description of the item it currently displays.
                        var item = (AudioFileDescription)itemView.DataContext;
                        AlertView.Show(string.Empty, item.Description, null, null);
                    };
                    imgInfo.Tag = "Tagged";
                }
            }
            return itemView;
        }

    }
}

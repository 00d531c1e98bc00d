/*
 * Grid adapter for the wheel's selectable elements. GetBindableView ignores the template id it
 * receives and picks the phone or tablet item layout instead. It then writes each
 * WheelWithSelection's attention colour and text straight into the row's views.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid.Utils;
using Java.Lang;
using ObvaTec.Droid.Controls;

namespace ObvaTec.Droid.UI.Adapter
{
    public class MvxWheelAdapter : MvxAdapter
    {
        public MvxWheelAdapter(Context context, IMvxAndroidBindingContext bindingContext, LayoutInflater layoutInflater)
            : base(context, bindingContext)
        {
        }

        protected override View GetBindableView(View convertView, object dataContext,
                                                int templateId)
        {
            if (DroidUtils.isPhone())
            {
                templateId = Resource.Layout.WheelItemPhone;
            }
            else
            {
                templateId = Resource.Layout.WheelItemTablet;
            }
            var item = (MvxListItemView)base.GetBindableView(convertView, dataContext, templateId);
            // Rows without a data context are returned as the base adapter bound them, with no
            // colour or text set here.
            if (item != null && item.DataContext != null)
            {
                var ds = (WheelWithSelection)item.DataContext;
                var llItem = item.FindViewById<LinearLayoutOutlined>(Resource.Id.llItem);
                // The colour and text are set on every bind, so a recycled row takes on the colour
                // of its new item.
                llItem.BackColor = ds.AttentionColor.ToAndroidColor();

                var txtItem = item.FindViewById<TextView>(Resource.Id.txtItem);
                txtItem.Text = ds.Element;
            }
            return item;
        }
    }
}

/*
 * Extends the MvvmCross adapter so the row chosen with SetBaseLine gets an arrow in its first
 * plain ImageView. Other rows keep what the base adapter built.
 */
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.Controls
{
    /// <summary>
    /// List adapter that marks the citizen's baseline answer with an arrow.
    /// </summary>
    public class MvxBaseLineAdapter : MvxAdapter
    {
        protected int RemarkedBaseLine { get; set; }

        public MvxBaseLineAdapter(Context context) : base(context)
        {
            // -1 matches no row position, so no row is marked until SetBaseLine is called.
            RemarkedBaseLine = -1;
        }

        public MvxBaseLineAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
            RemarkedBaseLine = -1;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = base.GetView(position, convertView, parent);

            if (position == RemarkedBaseLine)
            {
                // The type test is exact, so subclasses of ImageView are skipped; a row without
                // one is left unchanged.
                ImageView imageView = (ImageView)view.GetDeepChildrenViews().Where(x => x.GetType() == typeof(ImageView)).FirstOrDefault();

                if (imageView != null)
                {
                    imageView.SetImageDrawable(Context.Resources.GetDrawable(Resource.Drawable.arrow));
                }
            }

            return view;
        }

        public virtual void SetBaseLine(int position)
        {
            RemarkedBaseLine = position;
            // Refreshing the list makes GetView run again for the visible rows.
            NotifyDataSetChanged();
        }
    }
}

/*
 * Lets any number of rows be marked as baseline, not just one. Each SetBaseLine call adds a
 * position. GetView then finds the first ImageView in each marked row and puts the arrow drawable
 * into it. Marks are only ever added, never removed.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.Controls
{
    public class MvxMultiBaseLineAdapter : MvxBaseLineAdapter
    {
        /// <summary>
        /// Duplicates are allowed, and Contains treats them as a single mark.
        /// </summary>
        private List<int> _remarkedsBaseLine = new List<int>();

        public MvxMultiBaseLineAdapter(Context context) : base(context)
        {
            RemarkedBaseLine = -1;
        }

        public MvxMultiBaseLineAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
            RemarkedBaseLine = -1;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = base.GetView(position, convertView, parent);

            if (_remarkedsBaseLine.Contains(position))
            {
                // The type test is an exact match, so subclasses of ImageView inside the row are
                // passed over.
                ImageView imageView = (ImageView)view.GetDeepChildrenViews().Where(x => x.GetType() == typeof(ImageView)).FirstOrDefault();

                if (imageView != null)
                {
                    imageView.SetImageDrawable(Context.Resources.GetDrawable(Resource.Drawable.arrow));
                }
            }

            return view;
        }

        /// <summary>
        /// This replaces the base behaviour with an append. Calling it twice for position 2 stores
        /// 2 twice.
        /// </summary>
        public override void SetBaseLine(int position)
        {
            _remarkedsBaseLine.Add(position);
        }
    }
}

/*
 * A wheel of items picked by position. It keeps its adapter, the number of visible items and the
 * current item, which stays within the adapter's items.
 */
namespace Android.Widget.Wheel
{
	using global::Android.Content;
	using global::Android.Util;
	using global::Android.Views;
	using global::Android.Widget.Wheel.Adapters;

	public class WheelView : View
	{
		private IWheelViewAdapter viewAdapter;
		private int currentItem;
		private int visibleItems = 5;
		private bool isCyclic;

		public WheelView(Context context) : base(context)
		{
		}

		public WheelView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public IWheelViewAdapter GetViewAdapter()
		{
			return viewAdapter;
		}

		public void SetViewAdapter(IWheelViewAdapter viewAdapter)
		{
			this.viewAdapter = viewAdapter;
			SetCurrentItem(currentItem);
		}

		public bool IsCyclic()
		{
			return isCyclic;
		}

		public void SetVisibleItems(int count)
		{
			visibleItems = count;
		}

		public int GetCurrentItem()
		{
			return currentItem;
		}

		public void SetCurrentItem(int index)
		{
			if (viewAdapter == null || viewAdapter.GetItemsCount() == 0)
			{
				currentItem = index;
				return;
			}
			currentItem = System.Math.Max(0, System.Math.Min(index, viewAdapter.GetItemsCount() - 1));
		}
	}
}

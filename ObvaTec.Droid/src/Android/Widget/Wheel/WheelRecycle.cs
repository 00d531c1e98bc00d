/*
 * Keeps wheel item views that have scrolled out of the visible range so they can be handed back
 * instead of being built again. RecycleItems takes the out-of-range children out of the layout and
 * sorts each into a list of real items or a list of empty padding views. The sort depends on the
 * view's position against the adapter's item count and on whether the wheel is cyclic. GetItem and
 * GetEmptyItem later take views back out, oldest first.
 */
namespace Android.Widget.Wheel
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using global::Android.Views;

	/**
 * Recycle stores wheel items to reuse.
 */
	internal class WheelRecycle
	{
		/**
     * Items
     */
		private List<View> items;

		/**
     * Empty items
     */
		private List<View> emptyItems;

		/**
     * Wheel view
     */
		private WheelView wheel;

		/**
     * Constructor
     * 
     * @param wheel
     *            the wheel instance
     */
		public WheelRecycle(WheelView wheel)
		{
			this.wheel = wheel;
		}

		/**
     * Recycles items from specified layout. There are saved only items not included to specified range. All the cached
     * items are removed from original layout.
     * 
     * @param layout
     *            the layout containing items to be cached
     * @param firstItem
     *            the number of first item in layout
     * @param range
     *            the range of positions that should not be cached
     * @return the new number of first item
     */
		public int RecycleItems(LinearLayout layout, int firstItem, ItemsRange range)
		{
			int index = firstItem;
			// i only advances when a child is kept, because removing a child shifts the next one
			// down to i, while index advances on every pass. Example: with firstItem 5, three
			// children and range (6,1), child 5 is removed and firstItem becomes 6, child 6 is
			// kept, child 7 is removed, and 6 is returned.
			for (int i = 0; i < layout.ChildCount;)
			{
				if (!range.Contains(index))
				{
					RecycleView(layout.GetChildAt(i), index);
					layout.RemoveViewAt(i);
					// Only removals at the front move the first position. Removals after a kept
					// child leave it as it is.
					if (i == 0)
					{ // first item
						firstItem++;
					}
				}
				else
				{
					i++; // go to next item
				}
				index++;
			}
			return firstItem;
		}

		/**
     * Gets item view
     * 
     * @return the cached view
     */
		public View GetItem()
		{
			return GetCachedView(items);
		}

		/**
     * Gets empty item view
     * 
     * @return the cached empty view
     */
		public View GetEmptyItem()
		{
			return GetCachedView(emptyItems);
		}

		/**
     * Clears all views
     */
		public void ClearAll()
		{
			if (items != null)
			{
				items.Clear();
			}
			if (emptyItems != null)
			{
				emptyItems.Clear();
			}
		}

		/**
     * Adds view to specified cache. Creates a cache list if it is null.
     * 
     * @param view
     *            the view to be cached
     * @param cache
     *            the cache list
     * @return the cache list
     */
		private List<View> AddView(View view, List<View> cache)
		{
			if (cache == null)
			{
				cache = new List<View>();
			}

			cache.Add(view);
			return cache;
		}

		/**
     * Adds view to cache. Determines view type (item view or empty one) by index.
     * 
     * @param view
     *            the view to be cached
     * @param index
     *            the index of view
     */
		private void RecycleView(View view, int index)
		{
			int count = wheel.GetViewAdapter().GetItemsCount();

			// Outside the adapter's range on a non-cyclic wheel the view is padding and goes to
			// the empty list. On a cyclic wheel every view counts as a real item.
			if ((index < 0 || index >= count) && !wheel.IsCyclic())
			{
				// empty view
				emptyItems = AddView(view, emptyItems);
			}
			else
			{
				while (index < 0)
				{
					index = count + index;
				}
				index %= count;
				items = AddView(view, items);
			}
		}

		/**
     * Gets view from specified cache.
     * 
     * @param cache
     *            the cache
     * @return the first view from cache.
     */
		private View GetCachedView(List<View> cache)
		{
			// Null is returned when nothing is cached, so the caller has to create a view.
			if (cache != null && cache.Count() > 0)
			{
				View view = cache[0];
				cache.RemoveAt(0);
				return view;
			}
			return null;
		}
	}
}

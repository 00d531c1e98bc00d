/*
 * Holds a run of wheel item positions from first through first + count − 1. WheelRecycle uses it
 * to decide which child views stay in the layout.
 */
namespace Android.Widget.Wheel
{
	using System;

	
	/**
 * Range
 */
	internal class ItemsRange
	{
		/**
     * First value of range
     */
		private int first;
		
		/**
     * Count of items in range
     */
		private int count;

		/**
     * Default constructor. Creates an empty range
     */
		public ItemsRange() : this(0, 0)
		{

		}

		/**
     * Constructor
     * 
     * @param first
     *            the first value of range
     * @param count
     *            the count of items in range
     */
		public ItemsRange(int first, int count)
		{
			this.first = first;
			this.count = count;
		}

		/**
     * Gets first value of range
     * 
     * @return the first value
     */
		public int GetFirst()
		{
			return first;
		}

		/**
     * Gets last value of range
     * 
     * @return the last value
     */
		public int GetLast()
		{
			// For first 3 and count 4 the last is 6. An empty range gives first − 1, so Contains
			// is false for every index.
			return GetFirst() + GetCount() - 1;
		}

		/**
     * Gets items count
     * 
     * @return the count of items
     */
		public int GetCount()
		{
			return count;
		}

		/**
     * Tests whether item is contained inside range
     * 
     * @param index
     *            the item to test
     * @return true if item is contained
     */
		public bool Contains(int index)
		{
			return index >= GetFirst() && index <= GetLast();
		}
	}
}

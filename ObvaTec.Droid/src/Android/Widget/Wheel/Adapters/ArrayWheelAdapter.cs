/*
 * Wheel items from an array, shown as text in TextColor.
 */
namespace Android.Widget.Wheel.Adapters
{
	using global::Android.Content;
	using global::Android.Graphics;

	public class ArrayWheelAdapter<T> : IWheelViewAdapter
	{
		private readonly T[] items;

		public ArrayWheelAdapter(Context context, T[] items)
		{
			this.items = items;
			TextColor = Color.Black;
		}

		public Color TextColor { get; set; }

		public int GetItemsCount()
		{
			return items.Length;
		}
	}
}

/*
 * The items a wheel shows.
 */
namespace Android.Widget.Wheel.Adapters
{
	public interface IWheelViewAdapter
	{
		int GetItemsCount();
	}
}

/*
 * Handler signature for wheel item selection, taking the sender and OnWheelItemSelectEventArgs.
 */
namespace ObvaTec.Droid.Controls
{
    public delegate void OnWheelItemSelect(object sender, OnWheelItemSelectEventArgs e);
}

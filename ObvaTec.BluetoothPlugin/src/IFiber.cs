/*
 * A named unit of work that can be run and cancelled.
 */
namespace ObvaTec.BluetoothPlugin
{
    public interface IFiber
    {
        string Name { get; }

        void Run();

        void Cancel();
    }
}

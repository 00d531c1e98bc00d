/*
 * Base for units of work run by a Bluetooth thread: subclasses implement Run and Cancel, and the
 * constructor fixes a name.
 */
namespace ObvaTec.BluetoothPlugin
{
    public abstract class BaseFiber : IFiber
    {
        public abstract void Run();
        public abstract void Cancel();

        protected BaseFiber(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

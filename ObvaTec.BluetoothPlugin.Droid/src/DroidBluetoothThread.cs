/*
 * Runs an IFiber on its own new thread. Start launches the thread, which calls the fiber's Run,
 * and Cancel asks the fiber to stop.
 */
using System.Threading;

namespace ObvaTec.BluetoothPlugin.Droid
{
    public class DroidBluetoothThread : IBluetoothThread
    {
        private readonly IFiber _fiber;
        private readonly Thread _thread;

        public DroidBluetoothThread(IFiber fiber)
        {
            _fiber = fiber;
            // The thread is created here but not started. Thread.Start throws if it is called a
            // second time, so Start may be called only once.
            _thread = new Thread(PrivateRun);
        }

        private void PrivateRun()
        {
            _fiber.Run();
        }

        #region IBluetoothThread Members

        public void Dispose()
        {
            // Leave the thread alone - it will die off.
        }

        public void Cancel()
        {
            _fiber.Cancel();
        }

        public void Start()
        {
            _thread.Start();
        }

        #endregion
    }
}

/*
 * Checks for regular and hot-fix updates and reports an int and a string to a callback. DoUpdate
 * then installs a version code, reports progress as an int percentage and calls a separate action
 * on errors; Cancel stops it.
 */
using System;

namespace ObvaTec.Common.Services
{
    public interface IUpdateServiceApp
    {
        void CheckUpdate(Action<int, string> findUpdateCallback);

        void CheckHotFixUpdate(Action<int, string> findUpdateCallback);

        void DoUpdate(string versionCode, Action<int> showPercentage, Action finishWithErrors = null);

        void Cancel();
    }
}

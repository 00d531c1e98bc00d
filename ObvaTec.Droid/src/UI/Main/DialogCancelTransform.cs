using System;
using Android.Content;

namespace ObvaTec.Droid.UI.Main
{
    /// <summary>
    /// Turns a dialog's cancel into a call of the given action.
    /// </summary>
    public class DialogCancelTransform : Java.Lang.Object, IDialogInterfaceOnCancelListener
    {
        private readonly Action _onCancel;

        public DialogCancelTransform(Action onCancel)
        {
            _onCancel = onCancel;
        }

        public void OnCancel(IDialogInterface dialog)
        {
            if (_onCancel != null)
                _onCancel();
        }
    }
}

using System;
using Android.Content;

namespace ObvaTec.Droid.Controls
{
    /// <summary>
    /// Manual blood-sugar entry; OK is enabled while the reading lies within min and max.
    /// </summary>
    public class BloodSugarDialog : ReadingEntryDialog
    {
        public BloodSugarDialog(Context context, string title, string message, string yesButtonText, string noButtonText,
            Func<string, bool> yesAction, float value, float minValue, int maxValue)
            : base(context, Resource.Layout.bloodsugardialog, Resource.Id.bloodSugarDialogMessage, Resource.Id.bloodSugarEditText, title, message,
                yesButtonText, noButtonText, yesAction, value, minValue, maxValue)
        {
        }
    }
}

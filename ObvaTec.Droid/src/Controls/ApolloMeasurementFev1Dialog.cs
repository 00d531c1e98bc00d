using System;
using Android.Content;
using Android.Widget;

namespace ObvaTec.Droid.Controls
{
    /// <summary>
    /// Manual FEV1 entry (litres); OK is enabled while the reading lies within min and max.
    /// </summary>
    public class ApolloMeasurementFev1Dialog : ReadingEntryDialog
    {
        public ApolloMeasurementFev1Dialog(Context context, string title, string message, string units, string yesButtonText, string noButtonText,
            Func<string, bool> yesAction, float value, float minValue, float maxValue)
            : base(context, Resource.Layout.ApolloMeasurementFev1Dialog, Resource.Id.dialogMessage, Resource.Id.Reading, title, message,
                yesButtonText, noButtonText, yesAction, value, minValue, maxValue)
        {
            FindViewById<TextView>(Resource.Id.ReadingUnits).Text = units;
        }
    }
}

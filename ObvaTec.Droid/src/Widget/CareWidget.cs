/*
 * Home-screen widget provider registered for APPWIDGET_UPDATE and described by the widget_care
 * XML. On each update it builds a layout showing the current local time and a tap target that
 * opens MainActivity, then pushes that layout to the provider's widgets.
 */
using System;
using Android.Appwidget;
using Android.Content;
using Android.App;
using Android.Widget;
using ObvaTec.Droid.UI.Main;

namespace ObvaTec.Droid.Widget
{
    [BroadcastReceiver(Label = "Fensabex Care")]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_UPDATE" })]
    [MetaData("android.appwidget.provider", Resource = "@xml/widget_care")]
    public class CareWidget : AppWidgetProvider
    {
        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            var mView = buildUpdate(context);

            // Updates through the provider's component name instead of the passed appWidgetIds, so
            // every placed instance receives the same view. The class name string must match the
            // provider's registered Java class for the update to land.
            var me = new ComponentName(context, "obvatec.droid.widget.CareWidget");
            AppWidgetManager.GetInstance(context).UpdateAppWidget(me, mView);
        }

        public RemoteViews buildUpdate(Context context)
        {
            var view = new RemoteViews(context.PackageName, Resource.Layout.widget_care);
            view.SetTextViewText(Resource.Id.txtLastActivity, DateTime.Now.ToString());

            var intent = new Intent(context, typeof(MainActivity));
            // Request code 0 with no flags; tapping txtActionCare starts MainActivity.
            var pendingIntent = PendingIntent.GetActivity(context, 0, intent, 0);
            view.SetOnClickPendingIntent(Resource.Id.txtActionCare, pendingIntent);

            return view;
        }
    }
}

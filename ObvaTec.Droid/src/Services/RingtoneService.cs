/*
 * Lets the user pick a ringtone through Android's system picker and passes the choice to a
 * callback. Open starts the picker from the activity held in App.CallServiceInstance, which has to
 * be an MvxActivity. It then hooks a one-time handler on that activity's ActivityResultCalled
 * event. The handler unhooks itself on the first result, and the callback gets the picked URI
 * string and title only when the result is Ok. SoundsList throws on both get and set.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Media;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.CrossCore.Droid.Views;
using Cirrious.CrossCore.Core;
using ObvaTec.Common.Services.Sound;
using ObvaTec.Common;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using Android.Net;
using ObvaTec.Droid.UI.Main;

namespace ObvaTec.Droid.Services
{
    public class RingtoneService : IRingtoneService
    {
        public List<SoundListElement> SoundsList 
        { 
            get
            {
                throw new NotImplementedException("Only used in iOS version");
            }
            set
            {
                throw new NotImplementedException("Only used in iOS version");
            }
        }

        public void Open(string defaultTone, Action<string, string> callback)
        {
            var activity = App.CallServiceInstance as MvxActivity;
            var intent = new Intent(RingtoneManager.ActionRingtonePicker);
            intent.PutExtra(RingtoneManager.ExtraRingtoneType, (int)RingtoneType.All);
            intent.PutExtra(RingtoneManager.ExtraRingtoneTitle, "Select ringtone");
            // With a stored tone, the picker preselects it and also lists a "Default" entry.
            // Otherwise it preselects the device's actual default ringtone for all types.
            if (!string.IsNullOrEmpty(defaultTone))
            {
                intent.PutExtra(RingtoneManager.ExtraRingtoneShowDefault, true);
                intent.PutExtra(RingtoneManager.ExtraRingtoneExistingUri, Android.Net.Uri.Parse(defaultTone));
            }
            else
            {
                Android.Net.Uri uri = Android.Media.RingtoneManager.GetActualDefaultRingtoneUri(activity, RingtoneType.All);
                intent.PutExtra(RingtoneManager.ExtraRingtoneExistingUri, uri);
            }
            activity.StartActivityForResult(intent, (int)Activities.Ringtone);
            // Declared as null first so the lambda can refer to itself when it unsubscribes.
            EventHandler<MvxValueEventArgs<MvxActivityResultParameters>> handler = null;
            handler = (s, e) =>
            {
                // The handler removes itself before checking the result, so a cancelled picker
                // also ends the subscription, and then the callback is never called.
                activity.ActivityResultCalled -= handler;
                if (e.Value.ResultCode == Android.App.Result.Ok)
                {
                    var uri = (Android.Net.Uri)e.Value.Data.GetParcelableExtra(RingtoneManager.ExtraRingtonePickedUri);
                    var ringtone = RingtoneManager.GetRingtone(activity, uri);
                    var strRingtone = string.Empty;
                    var strTitle = "Nothing".Local();
                    // The picker returns a null URI when the user chooses silence. The callback
                    // then gets an empty string and the localized "Nothing" title.
                    if (uri != null)
                    {
                        strRingtone = uri.ToString();
                        strTitle = ringtone.GetTitle(activity);
                       
                    }
                    callback.Invoke(strRingtone, strTitle);
                }
            };
            activity.ActivityResultCalled += handler;
        }
    }
}

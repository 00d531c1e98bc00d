/*
 * An activity for VideoMeetingListModuleViewModel. It inflates its layout on create and runs the
 * view model's resume command every time it returns to the foreground.
 */
using Android.App;
using Android.OS;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.ViewModels;

namespace ObvaTec.Droid.UI.VideoMeeting
{
    [Activity(Label = "VideoMeetingListModuleView")]
    [MvxViewFor(typeof(VideoMeetingListModuleViewModel))]
    public class VideoMeetingListModuleView : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.VideoMeetingListModule);
        }

        /// <summary>
        /// The cast throws if the bound model is of another type; the command is executed with no
        /// parameter.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            ((VideoMeetingListModuleViewModel)ViewModel).CommandOnResume.Execute(null);
        }
    }
}

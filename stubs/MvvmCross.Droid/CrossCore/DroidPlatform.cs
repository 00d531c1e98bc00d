// Stand-in for MvvmCross 3 (Cirrious.CrossCore.Droid.Platform): the top activity, as the app's lifetime monitor reports it.
using Android.App;

namespace Cirrious.CrossCore.Droid.Platform
{
	public interface IMvxAndroidCurrentTopActivity
	{
		Activity Activity { get; }
	}
}

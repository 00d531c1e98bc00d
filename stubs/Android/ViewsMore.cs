// Stand-in for Mono.Android (Android.Views.Animations, Android.Views.InputMethods): animations that end after the step that starts them, and a soft keyboard that only records its state.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Views.Animations
{
	/// <summary>
	/// Interpolators give Android's own curves for their default factors, while the animation,
	/// keyboard and color types keep only the values set on them.
	/// </summary>
	public interface IInterpolator : IJavaObject { float GetInterpolation(float input); }
	public class LinearInterpolator : Java.Lang.Object, IInterpolator { public LinearInterpolator() { } public LinearInterpolator(Context context, Util.IAttributeSet attrs) { } public float GetInterpolation(float input) => input; }
	public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator { public float GetInterpolation(float input) => (float)(Math.Cos((input + 1) * Math.PI) / 2 + 0.5); }
	public class DecelerateInterpolator : Java.Lang.Object, IInterpolator { public float GetInterpolation(float input) => 1 - (1 - input) * (1 - input); }

	// No frames run: a started animation raises AnimationStart at once and AnimationEnd after the current step, as the UI queue's
	// next turn (none while it repeats forever), so handlers attached after StartAnimation run as on a device.
	public abstract class Animation : Java.Lang.Object
	{
		public const int Infinite = -1;
		public virtual long Duration { get; set; }
		public virtual long StartOffset { get; set; }
		public virtual bool FillAfter { get; set; }
		public virtual bool FillBefore { get; set; } = true;
		public virtual int RepeatCount { get; set; }
		public virtual RepeatMode RepeatMode { get; set; } = RepeatMode.Restart;
		public virtual IInterpolator Interpolator { get; set; }
		public bool HasStarted { get; private set; }
		public bool HasEnded { get; private set; }
		public event EventHandler<AnimationStartEventArgs> AnimationStart;
		public event EventHandler<AnimationEndEventArgs> AnimationEnd;
		public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;
		public virtual void SetAnimationListener(IAnimationListener listener) { AnimationStart += (s, e) => listener.OnAnimationStart(this); AnimationEnd += (s, e) => listener.OnAnimationEnd(this); }
		public virtual void Start() { HasEnded = false; }
		public virtual void Cancel() { if (HasStarted && !HasEnded) { HasEnded = true; AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this)); } }
		public virtual void Reset() { HasStarted = HasEnded = false; }
		internal void Run(View view)
		{
			HasStarted = true;
			AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
			if (RepeatCount == Infinite) return;
			App.ActivityHost.Post(Cancel, 0, view, true);
		}
		public interface IAnimationListener : IJavaObject { void OnAnimationEnd(Animation animation); void OnAnimationRepeat(Animation animation); void OnAnimationStart(Animation animation); }
		public class AnimationStartEventArgs : EventArgs { public AnimationStartEventArgs(Animation animation) { Animation = animation; } public Animation Animation { get; } }
		public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs(Animation animation) { Animation = animation; } public Animation Animation { get; } }
		public class AnimationRepeatEventArgs : EventArgs { public AnimationRepeatEventArgs(Animation animation) { Animation = animation; } public Animation Animation { get; } }
	}
	public enum RepeatMode { Restart = 1, Reverse = 2 }
	public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }
	public class RotateAnimation : Animation
	{
		public RotateAnimation(float fromDegrees, float toDegrees) { FromDegrees = fromDegrees; ToDegrees = toDegrees; }
		/// <summary>
		/// The pivot arguments are dropped here, whereas Android rotates about the given pivot.
		/// </summary>
		public RotateAnimation(float fromDegrees, float toDegrees, float pivotX, float pivotY) : this(fromDegrees, toDegrees) { }
		public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) : this(fromDegrees, toDegrees) { }
		public float FromDegrees { get; }
		public float ToDegrees { get; }
	}
	/// <summary>
	/// These constructors discard their values, and AddAnimation keeps nothing, whereas Android's
	/// animations apply them to the view.
	/// </summary>
	public class AlphaAnimation : Animation { public AlphaAnimation(float fromAlpha, float toAlpha) { } }
	public class TranslateAnimation : Animation { public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { } }
	public class ScaleAnimation : Animation { public ScaleAnimation(float fromX, float toX, float fromY, float toY) { } }
	public class AnimationSet : Animation { public AnimationSet(bool shareInterpolator) { } public void AddAnimation(Animation a) { } }
	public static class AnimationUtils
	{
		/// <summary>
		/// The resource id is ignored and the result is always a fade from 1 to 1, whereas Android
		/// inflates the named animation and throws for an unknown id.
		/// </summary>
		public static Animation LoadAnimation(Context context, int id) => new AlphaAnimation(1, 1);
		public static long CurrentAnimationTimeMillis() => OS.SystemClock.UptimeMillis();
	}
}

namespace Android.Views.InputMethods
{
	[Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
	[Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }
	public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7, ImeMaskAction = 255 }

	public sealed class InputMethodManager : Java.Lang.Object
	{
		// Whether the soft keyboard is up, and for which view.
		public bool IsShowing { get; private set; }
		public View ShownFor { get; private set; }
		public bool HideSoftInputFromWindow(OS.IBinder windowToken, HideSoftInputFlags flags) { var was = IsShowing; IsShowing = false; ShownFor = null; return was; }
		public bool ShowSoftInput(View view, ShowFlags flags) { IsShowing = true; ShownFor = view; return true; }
		public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { IsShowing = !IsShowing; }
		public bool IsActive(View view) => IsShowing && ShownFor == view;
		public bool IsAcceptingText => IsShowing;
	}
}

namespace Android.Content.Res
{
	public class ColorStateList : Java.Lang.Object
	{
		/// <summary>
		/// The state lists are ignored here and only the last color becomes DefaultColor, whereas
		/// Android picks a color by the view's state.
		/// </summary>
		public ColorStateList(int[][] states, int[] colors) { DefaultColor = colors.Length > 0 ? colors[colors.Length - 1] : 0; }
		public int DefaultColor { get; private set; }
		public static ColorStateList ValueOf(Graphics.Color color) => new ColorStateList(new int[0][], new int[] { color });
	}
}

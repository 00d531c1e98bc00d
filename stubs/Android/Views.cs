// Stand-in for Mono.Android (Android.Views): a view tree whose views keep their state (id, tag, visibility, enabled, focus) and raise their events; windows without drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	/// <summary>
	/// Imitates Android's view classes in memory: views keep their id, tag, visibility, focus and
	/// bounds, and a ViewGroup keeps an ordered child list that lookups by id or tag search depth
	/// first. Focus is stored on the root of a tree, so moving it to one view takes it from any
	/// other view in that tree. Input reaches a view through DispatchTouchEvent or
	/// DispatchKeyEvent, and a tap ends in PerformClick, which queues the click handlers on the app
	/// host. A window wraps a decor FrameLayout, and nothing is measured by spec, drawn to pixels
	/// or put on a screen.
	/// </summary>
	public class ContextThemeWrapper : ContextWrapper
	{
		public ContextThemeWrapper() { }
		public ContextThemeWrapper(Context @base, int themeResId) : base(@base) { SetTheme(themeResId); }
		protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public class View : Java.Lang.Object
	{
		public const int NoId = -1;
		Java.Lang.Object tag;
		readonly Dictionary<int, Java.Lang.Object> keyedTags = new Dictionary<int, Java.Lang.Object>();
		ViewStates visibility;
		bool enabled = true;
		IOnClickListener clickListener;
		ViewTreeObserver observer;
		Graphics.Drawables.Drawable background;

		public View(Context context) { Context = context; }
		public View(Context context, IAttributeSet attrs) : this(context) { Apply(attrs); }
		public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
		public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
		protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		// android:id, tag, visibility, enabled, clickable, focusable from the layout.
		void Apply(IAttributeSet attrs)
		{
			if (attrs == null) return;
			var id = attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "id");
			if (id != null) Id = ResourceIdManager.Resolve(id, true);
			var t = attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "tag");
			if (t != null) Tag = Content.Res.Resources.ResolveText(t);
			switch (attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "visibility"))
			{
				case "invisible": visibility = ViewStates.Invisible; break;
				case "gone": visibility = ViewStates.Gone; break;
			}
			if (attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "enabled") == "false") enabled = false;
			if (attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "focusable") is string f) Focusable = f == "true";
			if (attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "clickable") is string c) Clickable = c == "true";
			var bg = attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "background");
			if (bg != null && bg.StartsWith("#")) background = new Graphics.Drawables.ColorDrawable(Graphics.Color.ParseColor(bg));
			else if (bg != null) background = new Graphics.Drawables.ColorDrawable { ResourceId = ResourceIdManager.Resolve(bg) };
		}

		public Context Context { get; }
		public virtual Content.Res.Resources Resources => Context?.Resources ?? Content.Res.Resources.Instance;
		public virtual int Id { get; set; } = NoId;
		public virtual Java.Lang.Object Tag { get => tag; set => tag = value; }
		public virtual Java.Lang.Object GetTag(int key) => keyedTags.TryGetValue(key, out var v) ? v : null;
		public virtual void SetTag(int key, Java.Lang.Object tag) { keyedTags[key] = tag; }
		public virtual ViewStates Visibility { get => visibility; set { if (visibility == value) return; visibility = value; OnVisibilityChanged(this, value); } }
		public virtual bool Enabled { get => enabled; set => enabled = value; }
		public virtual bool Focusable { get; set; }
		public virtual bool FocusableInTouchMode { get; set; }
		public virtual bool Clickable { get; set; }
		public virtual bool LongClickable { get; set; }
		public virtual bool Selected { get; set; }
		public virtual bool Activated { get; set; }
		public virtual bool Pressed { get; set; }
		public virtual string ContentDescription { get; set; }
		public bool IsFocused => RootView.focused == this;
		/// <summary>
		/// HasFocus is true only when this view itself holds focus, while in Android it is also
		/// true when a descendant holds it.
		/// </summary>
		public bool HasFocus => IsFocused;
		/// <summary>
		/// A view with no parent counts as shown in this stub, while Android's isShown gives false
		/// for a view not attached to a window.
		/// </summary>
		public bool IsShown { get { for (View v = this; v != null; v = v.Parent as View) if (v.Visibility != ViewStates.Visible) return false; return true; } }

		// Sizes come from the layout pass the host runs when a screen shows (LayoutIn), or from the code (Layout).
		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Width => Right - Left;
		public int Height => Bottom - Top;
		/// <summary>
		/// Measured sizes are the laid-out bounds, and SetMeasuredDimension stores nothing, while
		/// Android returns the values last passed to setMeasuredDimension.
		/// </summary>
		public int MeasuredWidth => Width;
		public int MeasuredHeight => Height;
		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }
		public virtual int ScrollX { get; set; }
		public virtual int ScrollY { get; set; }
		public virtual float Rotation { get; set; }
		public virtual float Alpha { get; set; } = 1;
		public virtual float ScaleX { get; set; } = 1;
		public virtual float ScaleY { get; set; } = 1;
		public virtual float TranslationX { get; set; }
		public virtual float TranslationY { get; set; }
		public virtual float GetX() => Left + TranslationX;
		public virtual float GetY() => Top + TranslationY;
		public virtual void SetX(float x) { TranslationX = x - Left; }
		public virtual void SetY(float y) { TranslationY = y - Top; }
		public void Layout(int l, int t, int r, int b)
		{
			var changed = l != Left || t != Top || r != Right || b != Bottom;
			int ow = Width, oh = Height;
			Left = l; Top = t; Right = r; Bottom = b;
			if (changed && (ow != Width || oh != Height)) OnSizeChanged(Width, Height, ow, oh);
			OnLayout(changed, l, t, r, b);
		}
		// The layout pass: a view takes its layout size (dp already in px), match_parent its parent's, wrap_content what its
		// children that aren't gone take (none: 0); each sits at its parent's top left.
		internal void LayoutIn(int width, int height)
		{
			int w = LayoutParameters?.Width ?? ViewGroup.LayoutParams.MatchParent, h = LayoutParameters?.Height ?? ViewGroup.LayoutParams.MatchParent;
			if (w == ViewGroup.LayoutParams.MatchParent) w = width;
			if (h == ViewGroup.LayoutParams.MatchParent) h = height;
			var children = (this as ViewGroup)?.Children ?? new View[0];
			foreach (var c in children) c.LayoutIn(w < 0 ? width : w, h < 0 ? height : h);
			var shown = children.Where(c => c.Visibility != ViewStates.Gone).ToList();
			Layout(0, 0, w < 0 ? shown.Select(c => c.Width).DefaultIfEmpty(0).Max() : w, h < 0 ? shown.Select(c => c.Height).DefaultIfEmpty(0).Max() : h);
		}
		public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { }
		public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }
		public virtual Graphics.Drawables.Drawable Background { get => background; set => background = value; }
		public IViewParent Parent { get; internal set; }
		public virtual View RootView { get { var v = this; while (v.Parent is View p) v = p; return v; } }
		public virtual ViewTreeObserver ViewTreeObserver { get { var root = RootView; return root.observer ?? (root.observer = new ViewTreeObserver()); } }
		public virtual OS.IBinder WindowToken => windowToken;
		internal OS.IBinder windowToken = new OS.Binder();
		public virtual Animations.Animation Animation { get; set; }
		internal View focused;

		public event EventHandler Click;
		public event EventHandler<LongClickEventArgs> LongClick;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<FocusChangeEventArgs> FocusChange;
		public event EventHandler<KeyEventArgs> KeyPress;
		public event EventHandler<LayoutChangeEventArgs> LayoutChange;

		public virtual void SetOnClickListener(IOnClickListener l) { clickListener = l; Clickable = true; }
		/// <summary>
		/// Each call adds one more Touch handler and none is ever removed, while Android's
		/// setOnTouchListener replaces the previous listener.
		/// </summary>
		public virtual void SetOnTouchListener(IOnTouchListener l) { Touch += (s, e) => e.Handled = l.OnTouch(this, e.Event); }
		public virtual bool HasOnClickListeners => Click != null || clickListener != null;

		// A tap: Click handlers (and a click listener) run; true when there was one.
		public virtual bool PerformClick()
		{
			// Android's performClick calls the click listener before it returns, but this stub
			// only queues the handlers, so the result reports the listeners present at call time,
			// not what they did.
			var had = HasOnClickListeners;
			// A click is one host step, as a touch is one looper message: activities it starts or finishes change after its handlers.
			App.ActivityHost.Enqueue(() => { clickListener?.OnClick(this); Click?.Invoke(this, EventArgs.Empty); });
			return had;
		}
		public virtual bool CallOnClick() => PerformClick();
		public virtual bool PerformLongClick()
		{
			var e = new LongClickEventArgs(true);
			LongClick?.Invoke(this, e);
			return LongClick != null && e.Handled;
		}

		// A touch goes to the Touch handlers first, then to OnTouchEvent.
		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			if (Touch != null && Enabled)
			{
				var args = new TouchEventArgs(true, e);
				Touch(this, args);
				if (args.Handled) return true;
			}
			return OnTouchEvent(e);
		}
		public virtual bool OnTouchEvent(MotionEvent e)
		{
			if (!Enabled || !(Clickable || HasOnClickListeners)) return false;
			if (e.Action == MotionEventActions.Up) PerformClick();
			return true;
		}
		public virtual bool DispatchKeyEvent(KeyEvent e)
		{
			var args = new KeyEventArgs(true, e.KeyCode, e);
			if (KeyPress != null) { KeyPress(this, args); if (args.Handled) return true; }
			return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
		}
		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
		public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;

		// Focus is kept per view tree; moving it raises FocusChange on the view losing it and on the one gaining it.
		public virtual bool RequestFocus()
		{
			var root = RootView;
			if (root.focused == this) return true;
			var old = root.focused;
			root.focused = this;
			old?.OnFocusChanged(false);
			OnFocusChanged(true);
			return true;
		}
		public virtual void ClearFocus()
		{
			var root = RootView;
			if (root.focused != this) return;
			root.focused = null;
			OnFocusChanged(false);
		}
		void OnFocusChanged(bool hasFocus) { OnFocusChanged(hasFocus, 0, null); FocusChange?.Invoke(this, new FocusChangeEventArgs(hasFocus)); }
		protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Graphics.Rect previouslyFocusedRect) { }
		public virtual View FindFocus() => RootView.focused;

		public View FindViewById(int id) => FindViewTraversal(id);
		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);
		protected internal virtual View FindViewTraversal(int id) => id == Id ? this : null;
		protected internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => tag != null && tag.Equals(Tag) ? this : null;

		public virtual void SetBackgroundColor(Graphics.Color color) { background = new Graphics.Drawables.ColorDrawable(color); }
		public virtual void SetBackgroundResource(int resid) { background = resid == 0 ? null : new Graphics.Drawables.ColorDrawable { ResourceId = resid }; }
		public virtual void SetBackgroundDrawable(Graphics.Drawables.Drawable d) { background = d; }
		public virtual void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
		public virtual void Invalidate() { }
		public virtual void PostInvalidate() { }
		/// <summary>
		/// No layout pass is scheduled here, while in Android requestLayout leads to a new measure
		/// and layout.
		/// </summary>
		public virtual void RequestLayout() { }
		public virtual void ForceLayout() { }
		public virtual void BringToFront() { }
		public bool Post(Action action) { App.ActivityHost.Post(action, 0, this); return true; }
		public bool PostDelayed(Action action, long delayMillis) { App.ActivityHost.Post(action, delayMillis, this); return true; }
		public bool RemoveCallbacks(Action action) { App.ActivityHost.RemovePosted(this, action); return true; }
		public bool GetLocalVisibleRect(Graphics.Rect r) { r.Set(0, 0, Width, Height); return IsShown; }
		public bool GetGlobalVisibleRect(Graphics.Rect r) { r.Set(Left, Top, Right, Bottom); return IsShown; }
		public virtual void GetDrawingRect(Graphics.Rect outRect) { outRect.Set(ScrollX, ScrollY, ScrollX + Width, ScrollY + Height); }
		/// <summary>
		/// Only this view's Left and Top are written, which are relative to its parent, while
		/// Android adds the offsets of every ancestor and of the window.
		/// </summary>
		public void GetLocationOnScreen(int[] location) { location[0] = Left; location[1] = Top; }
		public void GetLocationInWindow(int[] location) { location[0] = Left; location[1] = Top; }
		public virtual void StartAnimation(Animations.Animation animation) { Animation = animation; animation?.Run(this); }
		public virtual void ClearAnimation() { Animation = null; }
		public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
		public virtual void SetLayerType(LayerType layerType, Graphics.Paint paint) { }
		public virtual void SetWillNotDraw(bool willNotDraw) { }
		public virtual bool IsInEditMode => false;
		public virtual bool IsAttachedToWindow => App.ActivityHost.Activities.Any(a => a.Window.DecorView == RootView);
		public virtual void Draw(Graphics.Canvas canvas) { OnDraw(canvas); }
		// The window's frame: each view that is showing draws itself (nothing is rendered; a view's own OnDraw runs).
		internal void DrawShown(Graphics.Canvas canvas)
		{
			if (Visibility != ViewStates.Visible) return;
			Draw(canvas);
			if (this is ViewGroup group)
				for (var i = 0; i < group.ChildCount; i++)
					group.GetChildAt(i).DrawShown(canvas);
		}
		protected virtual void OnDraw(Graphics.Canvas canvas) { }
		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { LayoutChange?.Invoke(this, new LayoutChangeEventArgs(left, top, right, bottom)); }
		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
		protected virtual void OnAttachedToWindow() { }
		protected virtual void OnDetachedFromWindow() { }
		protected virtual void OnFinishInflate() { }
		internal void FinishInflate() => OnFinishInflate();
		protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility) { }

		public override string ToString() => GetType().Name + (Id != NoId ? "#" + (ResourceIdManager.GetName(Id) ?? Id.ToString()) : "");

		public class LongClickEventArgs : EventArgs { public LongClickEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
		public class TouchEventArgs : EventArgs { public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; } public bool Handled { get; set; } public MotionEvent Event { get; } }
		public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; } }
		public class KeyEventArgs : EventArgs
		{
			public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
			public bool Handled { get; set; } public Keycode KeyCode { get; } public KeyEvent Event { get; }
		}
		public class LayoutChangeEventArgs : EventArgs
		{
			public LayoutChangeEventArgs(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
			public int Left { get; } public int Top { get; } public int Right { get; } public int Bottom { get; }
		}
		public interface IOnClickListener : IJavaObject { void OnClick(View v); }
		public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }
		public interface IOnLongClickListener : IJavaObject { bool OnLongClick(View v); }
		public interface IOnFocusChangeListener : IJavaObject { void OnFocusChange(View v, bool hasFocus); }

		public static class MeasureSpec
		{
			public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;
			public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xc0000000));
			public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3fffffff) | (int)mode;
		}
	}
	public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = unchecked((int)0x80000000) }
	public enum LayerType { None = 0, Software = 1, Hardware = 2 }
	public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }

	// Property animations end at once at their target values.
	public class ViewPropertyAnimator : Java.Lang.Object
	{
		readonly View view;
		internal ViewPropertyAnimator(View view) { this.view = view; }
		public ViewPropertyAnimator Alpha(float value) { view.Alpha = value; return this; }
		public ViewPropertyAnimator Rotation(float value) { view.Rotation = value; return this; }
		public ViewPropertyAnimator TranslationX(float value) { view.TranslationX = value; return this; }
		public ViewPropertyAnimator TranslationY(float value) { view.TranslationY = value; return this; }
		public ViewPropertyAnimator ScaleX(float value) { view.ScaleX = value; return this; }
		public ViewPropertyAnimator ScaleY(float value) { view.ScaleY = value; return this; }
		public ViewPropertyAnimator SetDuration(long duration) => this;
		/// <summary>
		/// The action runs at once, when WithEndAction is called, while Android runs it when the
		/// animation ends after Start; SetDuration's value is ignored.
		/// </summary>
		public ViewPropertyAnimator WithEndAction(Action action) { action?.Invoke(); return this; }
		public void Start() { }
	}

	public interface IViewParent : IJavaObject { IViewParent Parent { get; } void RequestLayout(); }
	public interface IViewManager : IJavaObject { void AddView(View view, ViewGroup.LayoutParams @params); void RemoveView(View view); }

	public abstract class ViewGroup : View, IViewParent, IViewManager
	{
		readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context) { }
		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
		protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		IViewParent IViewParent.Parent => Parent;
		public virtual int ChildCount => children.Count;
		public virtual View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
		public virtual int IndexOfChild(View child) => children.IndexOf(child);
		public IReadOnlyList<View> Children => children;
		public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;
		public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;
		public virtual bool DescendantFocusability { get; set; }
		public void OffsetDescendantRectToMyCoords(View descendant, Graphics.Rect rect)
		{
			for (var v = descendant; v != null && v != this; v = v.Parent as View) rect.Offset(v.Left - v.ScrollX, v.Top - v.ScrollY);
		}

		public virtual void AddView(View child) => AddView(child, -1);
		public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
		public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
		public virtual void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));
		public virtual void AddView(View child, int index, LayoutParams @params)
		{
			if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.LayoutParameters = @params;
			child.Parent = this;
			if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
			ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
		}
		protected virtual LayoutParams GenerateDefaultLayoutParams() => new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
		// Layout params of a child read from its layout_* attributes.
		public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new MarginLayoutParams(Context, attrs);
		public virtual void RemoveView(View view) { var i = children.IndexOf(view); if (i >= 0) RemoveViewAt(i); }
		public virtual void RemoveViewAt(int index)
		{
			var child = children[index];
			children.RemoveAt(index);
			child.Parent = null;
			ChildViewRemoved?.Invoke(this, new ChildViewRemovedEventArgs(this, child));
		}
		public virtual void RemoveViewInLayout(View view) => RemoveView(view);
		public virtual void RemoveAllViews() { while (children.Count > 0) RemoveViewAt(children.Count - 1); }
		public virtual void RemoveAllViewsInLayout() => RemoveAllViews();
		public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }
		public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
		public virtual void UpdateViewLayout(View view, LayoutParams @params) { view.LayoutParameters = @params; }

		protected internal override View FindViewTraversal(int id)
		{
			if (id == Id) return this;
			foreach (var c in children.ToList()) { var v = c.FindViewTraversal(id); if (v != null) return v; }
			return null;
		}
		protected internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
		{
			if (tag != null && tag.Equals(Tag)) return this;
			foreach (var c in children.ToList()) { var v = c.FindViewWithTagTraversal(tag); if (v != null) return v; }
			return null;
		}

		public class ChildViewAddedEventArgs : EventArgs { public ChildViewAddedEventArgs(View parent, View child) { Parent = parent; Child = child; } public View Parent { get; } public View Child { get; } }
		public class ChildViewRemovedEventArgs : EventArgs { public ChildViewRemovedEventArgs(View parent, View child) { Parent = parent; Child = child; } public View Parent { get; } public View Child { get; } }

		public class LayoutParams : Java.Lang.Object
		{
			public const int FillParent = -1, MatchParent = -1, WrapContent = -2;
			public LayoutParams(int width, int height) { Width = width; Height = height; }
			public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
			public LayoutParams(Context c, IAttributeSet attrs) : this(Size(attrs, "layout_width"), Size(attrs, "layout_height")) { }
			static int Size(IAttributeSet attrs, string name)
			{
				var v = attrs?.GetAttributeValue(LayoutInflater.AndroidNamespace, name);
				// A missing layout_width or layout_height gives wrap_content in this stub, while
				// Android's inflation throws an exception that asks for the attribute.
				if (v == null || v == "match_parent" || v == "fill_parent") return v == null ? WrapContent : MatchParent;
				if (v == "wrap_content") return WrapContent;
				var digits = new string(v.TakeWhile(ch => char.IsDigit(ch) || ch == '.' || ch == '-').ToArray());
				return float.TryParse(digits, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f)
					? (int)(f * (v.EndsWith("px") ? 1 : Content.Res.Resources.Instance.DisplayMetrics.Density)) : WrapContent;
			}
			public int Width { get; set; }
			public int Height { get; set; }
		}
		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }
			public MarginLayoutParams(LayoutParams source) : base(source) { if (source is MarginLayoutParams m) SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin); }
			public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
			public int LeftMargin { get; set; } public int TopMargin { get; set; } public int RightMargin { get; set; } public int BottomMargin { get; set; }
			public virtual void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
		}
	}

	public sealed class ViewTreeObserver : Java.Lang.Object
	{
		public event EventHandler GlobalLayout;
		public event EventHandler PreDraw;
		public bool IsAlive => true;
		// Runs after an activity resumes (the host's stand-in for a layout pass), or when the host calls it.
		public void DispatchOnGlobalLayout() => GlobalLayout?.Invoke(this, EventArgs.Empty);
		public void DispatchOnPreDraw() => PreDraw?.Invoke(this, EventArgs.Empty);
		/// <summary>
		/// Both remove methods do nothing, so a global layout listener stays subscribed, while
		/// Android removes it.
		/// </summary>
		public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener victim) { }
		public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener victim) { }
		public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) { GlobalLayout += (s, e) => listener.OnGlobalLayout(); }
		public interface IOnGlobalLayoutListener : IJavaObject { void OnGlobalLayout(); }
	}

	public enum WindowFeatures { OptionsPanel = 0, NoTitle = 1, Progress = 2, LeftIcon = 3, RightIcon = 4, IndeterminateProgress = 5, ContextMenu = 6, CustomTitle = 7, ActionBar = 8 }
	[Flags] public enum WindowManagerFlags { AllowLockWhileScreenOn = 1, DimBehind = 2, NotFocusable = 8, NotTouchable = 16, KeepScreenOn = 128, LayoutInScreen = 256, Fullscreen = 1024, ForceNotFullscreen = 2048, Secure = 8192, ShowWhenLocked = 524288, TurnScreenOn = 2097152, DismissKeyguard = 4194304, TranslucentStatus = 67108864 }
	[Flags] public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }

	// A window holds the decor view: a FrameLayout whose child with id android:id/content holds the content view.
	public class Window : Java.Lang.Object
	{
		readonly Widget.FrameLayout content;
		readonly HashSet<WindowFeatures> features = new HashSet<WindowFeatures>();
		public Window(Context context)
		{
			Context = context;
			var decor = new Widget.FrameLayout(context);
			content = new Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
			decor.AddView(content);
			DecorView = decor;
		}
		public Context Context { get; }
		public virtual View DecorView { get; }
		public virtual ViewGroup ContentView => content;
		public virtual View CurrentFocus => DecorView.FindFocus();
		public virtual WindowManagerFlags Flags { get; private set; }
		public virtual SoftInput SoftInputMode { get; private set; }
		public virtual WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
		public virtual IWindowManager WindowManager { get; } = new WindowManagerImpl();
		public virtual void SetContentView(View view) { content.RemoveAllViews(); content.AddView(view, view.LayoutParameters ?? new ViewGroup.LayoutParams(-1, -1)); }
		public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.From(Context).Inflate(layoutResID, null));
		public virtual void AddContentView(View view) => content.AddView(view);
		public virtual View FindViewById(int id) => DecorView.FindViewById(id);
		public virtual void AddFlags(WindowManagerFlags flags) { Flags |= flags; }
		public virtual void ClearFlags(WindowManagerFlags flags) { Flags &= ~flags; }
		public virtual void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { Flags = (Flags & ~mask) | (flags & mask); }
		public virtual void SetSoftInputMode(SoftInput mode) { SoftInputMode = mode; }
		public virtual bool RequestFeature(WindowFeatures featureId) => features.Add(featureId) || true;
		public virtual bool HasFeature(WindowFeatures featureId) => features.Contains(featureId);
		public virtual void SetBackgroundDrawable(Graphics.Drawables.Drawable drawable) { DecorView.Background = drawable; }
		public virtual void SetBackgroundDrawableResource(int resid) { DecorView.SetBackgroundResource(resid); }
		public virtual void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
		public virtual void SetGravity(GravityFlags gravity) { Attributes.Gravity = gravity; }
		public virtual void SetTitle(string title) { }
		public virtual void SetStatusBarColor(Graphics.Color color) { }
	}

	public interface IWindowManagerLayoutParams { }
	public class WindowManagerLayoutParams : ViewGroup.LayoutParams, IWindowManagerLayoutParams
	{
		public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
		public GravityFlags Gravity { get; set; }
		public float DimAmount { get; set; }
		public float ScreenBrightness { get; set; } = -1;
		public WindowManagerFlags Flags { get; set; }
		public SoftInput SoftInputMode { get; set; }
		public int X { get; set; }
		public int Y { get; set; }
	}

	public interface IWindowManager : IViewManager { Display DefaultDisplay { get; } }
	internal sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay { get; } = new Display();
		/// <summary>
		/// Views given to this window manager are neither shown nor kept, while Android adds them
		/// as a new window.
		/// </summary>
		public void AddView(View view, ViewGroup.LayoutParams @params) { }
		public void RemoveView(View view) { }
	}

	public class Display : Java.Lang.Object
	{
		static DisplayMetrics Metrics => Content.Res.Resources.Instance.DisplayMetrics;
		public virtual void GetMetrics(DisplayMetrics outMetrics)
		{
			outMetrics.WidthPixels = Metrics.WidthPixels; outMetrics.HeightPixels = Metrics.HeightPixels; outMetrics.Density = Metrics.Density;
			outMetrics.ScaledDensity = Metrics.ScaledDensity; outMetrics.Xdpi = Metrics.Xdpi; outMetrics.Ydpi = Metrics.Ydpi; outMetrics.DensityDpi = Metrics.DensityDpi;
		}
		public virtual void GetRealMetrics(DisplayMetrics outMetrics) => GetMetrics(outMetrics);
		public virtual int Width => Metrics.WidthPixels;
		public virtual int Height => Metrics.HeightPixels;
		public virtual void GetSize(Graphics.Point outSize) { outSize.X = Width; outSize.Y = Height; }
		public virtual SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
	}
	public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }

	public abstract class InputEvent : Java.Lang.Object { }

	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255 }
	public sealed class MotionEvent : InputEvent
	{
		MotionEvent(MotionEventActions action, float x, float y) { Action = action; X = x; Y = y; }
		/// <summary>
		/// Times and meta state are dropped, there is one pointer, and RawX and RawY equal X and Y,
		/// while Android keeps these values and gives screen coordinates for the raw ones.
		/// </summary>
		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState) => new MotionEvent(action, x, y);
		public MotionEventActions Action { get; }
		public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
		public float X { get; }
		public float Y { get; }
		public float RawX => X;
		public float RawY => Y;
		public int PointerCount => 1;
		public float GetX() => X;
		public float GetY() => Y;
		public float GetX(int pointerIndex) => X;
		public float GetY(int pointerIndex) => Y;
		public void Recycle() { }
	}

	[Flags] public enum MetaKeyStates { None = 0, ShiftOn = 1, AltOn = 2 }
	public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }
	[Flags] public enum KeyEventFlags { WokeHere = 1, SoftKeyboard = 2, KeepTouchMode = 4, FromSystem = 8, EditorAction = 16, Canceled = 32 }
	public enum Keycode
	{
		Unknown = 0, Home = 3, Back = 4, Num0 = 7, Num1 = 8, Num2 = 9, Num3 = 10, Num4 = 11, Num5 = 12, Num6 = 13, Num7 = 14, Num8 = 15, Num9 = 16,
		DpadUp = 19, DpadDown = 20, DpadLeft = 21, DpadRight = 22, DpadCenter = 23, VolumeUp = 24, VolumeDown = 25, Comma = 55, Period = 56,
		Tab = 61, Space = 62, Enter = 66, Del = 67, Minus = 69, Menu = 82, Search = 84
	}
	public class KeyEvent : InputEvent
	{
		public KeyEvent(long downTime, long eventTime, KeyEventActions action, Keycode code, int repeat, MetaKeyStates metaState, int deviceId, int scancode, KeyEventFlags flags)
			: this(action, code) { Flags = flags; }
		public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
		public KeyEventFlags Flags { get; }
		public int RepeatCount => 0;
		public bool IsCanceled => (Flags & KeyEventFlags.Canceled) != 0;
		/// <summary>
		/// Only the digit keys, space, period and comma map to characters, and meta state is
		/// ignored, while Android maps every printable key; RepeatCount is always 0.
		/// </summary>
		public int UnicodeChar => KeyCode >= Keycode.Num0 && KeyCode <= Keycode.Num9 ? '0' + (KeyCode - Keycode.Num0) : KeyCode == Keycode.Space ? ' ' : KeyCode == Keycode.Period ? '.' : KeyCode == Keycode.Comma ? ',' : 0;
	}

	public class GestureDetector : Java.Lang.Object
	{
		readonly IOnGestureListener listener;
		long lastUp = -1000;
		public GestureDetector(Context context, IOnGestureListener listener) { this.listener = listener; }
		public GestureDetector(IOnGestureListener listener) { this.listener = listener; }
		// Down -> OnDown; Up -> OnSingleTapUp; a second Up within 300 ms -> OnDoubleTap.
		public virtual bool OnTouchEvent(MotionEvent ev)
		{
			// Move events are not tracked, so OnScroll, OnFling, OnLongPress and OnShowPress are
			// never called; Android's detector also calls OnDoubleTap on the second down, not on
			// the second up.
			switch (ev.ActionMasked)
			{
				case MotionEventActions.Down: return listener.OnDown(ev);
				case MotionEventActions.Up:
					var now = OS.SystemClock.UptimeMillis();
					var handled = listener.OnSingleTapUp(ev);
					if (now - lastUp < 300 && listener is IOnDoubleTapListener d) { lastUp = -1000; return d.OnDoubleTap(ev) | handled; }
					lastUp = now;
					return handled;
			}
			return false;
		}
		public interface IOnGestureListener : IJavaObject
		{
			bool OnDown(MotionEvent e); bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY); void OnLongPress(MotionEvent e);
			bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY); void OnShowPress(MotionEvent e); bool OnSingleTapUp(MotionEvent e);
		}
		public interface IOnDoubleTapListener : IJavaObject { bool OnDoubleTap(MotionEvent e); bool OnDoubleTapEvent(MotionEvent e); bool OnSingleTapConfirmed(MotionEvent e); }
		public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
		{
			public virtual bool OnDown(MotionEvent e) => false;
			public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
			public virtual void OnLongPress(MotionEvent e) { }
			public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
			public virtual void OnShowPress(MotionEvent e) { }
			public virtual bool OnSingleTapUp(MotionEvent e) => false;
			public virtual bool OnDoubleTap(MotionEvent e) => false;
			public virtual bool OnDoubleTapEvent(MotionEvent e) => false;
			public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
		}
	}

	[Flags] public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80, FillHorizontal = 7, FillVertical = 112, Fill = 119, Start = 8388611, End = 8388613 }

	public interface IMenu : IJavaObject { IMenuItem Add(string title); IMenuItem Add(int groupId, int itemId, int order, string title); void Clear(); int Size(); IMenuItem FindItem(int id); }
	public interface IMenuItem : IJavaObject { int ItemId { get; } string TitleFormatted { get; } IMenuItem SetVisible(bool visible); IMenuItem SetIcon(int iconRes); }
	/// <summary>
	/// Inflate adds no items, so a menu holds only what code adds to it, while Android reads the
	/// menu resource into the given menu.
	/// </summary>
	public class MenuInflater : Java.Lang.Object { public virtual void Inflate(int menuRes, IMenu menu) { } }
}

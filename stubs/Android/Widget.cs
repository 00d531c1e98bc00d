// Stand-in for Mono.Android (Android.Widget): widgets that keep their state (text, checked, progress, items, selection) and raise their events; no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	/// <summary>
	/// Widgets keep their state in fields and raise their events at once, but nothing is measured
	/// or drawn. Many styling setters keep nothing where Android applies them on screen: text
	/// appearance, hint color, compound drawables, color filters, gravity, column spacing and toast
	/// placement. Views inflated from XML read only a few attributes each. List and grid views
	/// build a view for every adapter item, and headers and footers are never added.
	/// </summary>
	public class TextView : View
	{
		string text = "";
		readonly List<ITextWatcher> watchers = new List<ITextWatcher>();

		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { Apply(attrs); }
		public TextView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }
		protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		/// <summary>
		/// Only text, hint, a textColor written as #..., and an inputType naming Password are read;
		/// textSize, gravity, maxLines and the other XML attributes are ignored here, whereas
		/// Android applies them.
		/// </summary>
		void Apply(IAttributeSet attrs)
		{
			if (attrs == null) return;
			text = Content.Res.Resources.ResolveText(attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "text")) ?? "";
			Hint = Content.Res.Resources.ResolveText(attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "hint"));
			var color = attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "textColor");
			if (color != null && color.StartsWith("#")) CurrentTextColor = Graphics.Color.ParseColor(color);
			if (attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "inputType") is string it && it.Contains("Password")) InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
		}

		// Setting the text raises BeforeTextChanged, TextChanged and AfterTextChanged (and the text watchers), as Android does on every set.
		public virtual string Text
		{
			get => text;
			set
			{
				var old = text;
				var now = value ?? "";
				BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(old), 0, old.Length, now.Length));
				foreach (var w in watchers.ToList()) w.BeforeTextChanged(new Java.Lang.String(old), 0, old.Length, now.Length);
				text = now;
				OnTextChanged(new Java.Lang.String(now), 0, old.Length, now.Length);
				TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(now), 0, old.Length, now.Length));
				foreach (var w in watchers.ToList()) w.OnTextChanged(new Java.Lang.String(now), 0, old.Length, now.Length);
				var editable = new Editable(this);
				AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
				foreach (var w in watchers.ToList()) w.AfterTextChanged(editable);
			}
		}
		public virtual Java.Lang.ICharSequence TextFormatted { get => new Java.Lang.String(text); set => Text = value?.ToString(); }
		/// <summary>
		/// A new wrapper over the text is made on each call, even for a plain TextView, whereas
		/// Android returns null when the view's text is not editable.
		/// </summary>
		public virtual IEditable EditableText => new Editable(this);
		public virtual int Length() => text.Length;
		public virtual string Hint { get; set; }
		public virtual Java.Lang.ICharSequence HintFormatted { get => Hint == null ? null : new Java.Lang.String(Hint); set => Hint = value?.ToString(); }
		public virtual GravityFlags Gravity { get; set; }
		public virtual InputTypes InputType { get; set; }
		public virtual Text.Method.IKeyListener KeyListener { get; set; }
		public virtual Text.Method.IMovementMethod MovementMethod { get; set; }
		public virtual Text.Method.ITransformationMethod TransformationMethod { get; set; }
		public virtual float TextSize { get; set; } = 14;
		public virtual Graphics.Typeface Typeface { get; set; }
		public virtual int CurrentTextColor { get; private set; } = unchecked((int)0xff000000);
		public virtual TextUtils.TruncateAt Ellipsize { get; set; }
		public virtual int MaxLines { get; private set; } = int.MaxValue;
		public virtual Graphics.Paint Paint { get; } = new Graphics.Paint();
		/// <summary>
		/// Only newline-separated pieces are counted, so "a\nb" gives 2 and "" gives 1, and wrapped
		/// lines never add to it; Android counts laid-out lines and reports 0 before layout.
		/// </summary>
		public virtual int LineCount => text.Split('\n').Length;
		public virtual int SelectionStart { get; protected set; }
		public virtual int SelectionEnd { get; protected set; }

		public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;

		protected virtual void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter) { }
		public void AddTextChangedListener(ITextWatcher watcher) { watchers.Add(watcher); }
		public void RemoveTextChangedListener(ITextWatcher watcher) { watchers.Remove(watcher); }
		// The keyboard's action key (Done, Go, Next ...): raises EditorAction; true when handled.
		public virtual bool OnEditorAction(Views.InputMethods.ImeAction actionCode)
		{
			// With no EditorAction handler nothing else happens, whereas Android falls back to its
			// own handling, such as moving focus for Next or closing the keyboard for Done.
			var e = new EditorActionEventArgs(true, actionCode, null);
			if (EditorAction == null) return false;
			EditorAction(this, e);
			return e.Handled;
		}
		public virtual void SetText(string text, BufferType type) { Text = text; }
		public void SetText(int resid) { Text = Resources.GetString(resid); }
		public virtual void SetTextColor(Graphics.Color color) { CurrentTextColor = color.ToArgb(); }
		public virtual void SetTextColor(Content.Res.ColorStateList colors) { CurrentTextColor = colors.DefaultColor; }
		public virtual void SetTextSize(ComplexUnitType unit, float size) { TextSize = size; }
		public virtual void SetTypeface(Graphics.Typeface tf, Graphics.TypefaceStyle style) { Typeface = tf; }
		/// <summary>
		/// The style resource is ignored, whereas Android copies its text size, color and typeface
		/// onto the view.
		/// </summary>
		public virtual void SetTextAppearance(Context context, int resId) { }
		public virtual void SetLines(int lines) { MaxLines = lines; }
		public virtual void SetMaxLines(int maxlines) { MaxLines = maxlines; }
		public virtual void SetSingleLine(bool singleLine) { MaxLines = singleLine ? 1 : int.MaxValue; }
		public virtual void SetSingleLine() => SetSingleLine(true);
		public virtual void SetHintTextColor(Graphics.Color color) { }
		/// <summary>
		/// The compound drawables are dropped, as is the hint color above, whereas Android shows
		/// them beside the text.
		/// </summary>
		public virtual void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
		public virtual void SetCompoundDrawablesWithIntrinsicBounds(Graphics.Drawables.Drawable left, Graphics.Drawables.Drawable top, Graphics.Drawables.Drawable right, Graphics.Drawables.Drawable bottom) { }
		public virtual void SetCompoundDrawables(Graphics.Drawables.Drawable left, Graphics.Drawables.Drawable top, Graphics.Drawables.Drawable right, Graphics.Drawables.Drawable bottom) { }
		public virtual void Append(string text) { Text = this.text + text; }
		public override string ToString() => base.ToString() + " \"" + text + "\"";

		public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
			public bool Handled { get; set; } public Views.InputMethods.ImeAction ActionId { get; } public KeyEvent Event { get; }
		}

		// The text of the view as an editable; changes go back through Text.
		sealed class Editable : Java.Lang.Object, IEditable
		{
			readonly TextView owner;
			public Editable(TextView owner) { this.owner = owner; }
			public int Length() => owner.text.Length;
			public char CharAt(int index) => owner.text[index];
			public IEnumerator<char> GetEnumerator() => owner.text.GetEnumerator();
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
			public IEditable Append(string text) { owner.Text = owner.text + text; return this; }
			public IEditable Insert(int where, string text) { owner.Text = owner.text.Insert(where, text); return this; }
			public IEditable Delete(int st, int en) { owner.Text = owner.text.Remove(st, en - st); return this; }
			public IEditable Replace(int st, int en, string text) { owner.Text = owner.text.Remove(st, en - st).Insert(st, text); return this; }
			public void Clear() { owner.Text = ""; }
			public override string ToString() => owner.text;
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { Focusable = true; }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }
		public EditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { Focusable = true; }
		protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public override string Text { get => base.Text; set { base.Text = value; SelectionStart = SelectionEnd = Math.Min(SelectionStart, Length()); } }
		public virtual void SetSelection(int index) { if (index < 0 || index > Length()) throw new Java.Lang.IndexOutOfBoundsException("setSelection " + index + " out of bounds"); SelectionStart = SelectionEnd = index; }
		/// <summary>
		/// There is no bounds check here, whereas Android throws IndexOutOfBoundsException when
		/// either end lies outside 0..Length().
		/// </summary>
		public virtual void SetSelection(int start, int stop) { SelectionStart = start; SelectionEnd = stop; }
		public virtual void SelectAll() { SelectionStart = 0; SelectionEnd = Length(); }
	}
	public class AutoCompleteTextView : EditText
	{
		public AutoCompleteTextView(Context context) : base(context) { }
		public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		/// <summary>
		/// These values are only stored: typing never filters the adapter or opens a drop-down,
		/// whereas Android does so once Threshold characters are typed.
		/// </summary>
		public virtual IListAdapter Adapter { get; set; }
		public virtual int Threshold { get; set; } = 2;
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { Clickable = true; }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
		public Button(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { Clickable = true; }
		protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	public interface ICheckable : IJavaObject { bool Checked { get; set; } void Toggle(); }

	public abstract class CompoundButton : Button, ICheckable
	{
		bool isChecked;
		protected CompoundButton(Context context) : base(context) { }
		protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { isChecked = attrs?.GetAttributeValue(LayoutInflater.AndroidNamespace, "checked") == "true"; }
		protected CompoundButton(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }
		protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		// CheckedChange is raised when the state changes.
		public virtual bool Checked
		{
			get => isChecked;
			set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); }
		}
		public virtual void Toggle() { Checked = !Checked; }
		// A tap toggles, then clicks.
		public override bool PerformClick() { Toggle(); return base.PerformClick(); }
		public event EventHandler<CheckedChangeEventArgs> CheckedChange;
		public virtual void SetButtonDrawable(int resId) { }
		public override string ToString() => base.ToString() + (isChecked ? " [x]" : " [ ]");
		public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; } public bool IsChecked { get; } }
	}
	public class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { } public CheckBox(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { } }
	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context) { }
		public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public override void Toggle() { if (!Checked) Checked = true; }
	}
	public class Switch : CompoundButton { public Switch(Context context) : base(context) { } public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { } public string TextOn { get; set; } public string TextOff { get; set; } }
	public class ToggleButton : CompoundButton { public ToggleButton(Context context) : base(context) { } public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { } public string TextOn { get; set; } public string TextOff { get; set; } }
	public class CheckedTextView : TextView, ICheckable
	{
		public CheckedTextView(Context context) : base(context) { }
		public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public virtual bool Checked { get; set; }
		public virtual void Toggle() { Checked = !Checked; }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var src = attrs?.GetAttributeValue(LayoutInflater.AndroidNamespace, "src");
			// The drawable is a ColorDrawable that only carries the resource id resolved from src,
			// so no image is loaded, whereas Android decodes the image.
			if (src != null) Drawable = new Graphics.Drawables.ColorDrawable { ResourceId = ResourceIdManager.Resolve(src) };
		}
		public ImageView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }
		protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public virtual Graphics.Drawables.Drawable Drawable { get; private set; }
		public virtual int ImageResource => Drawable?.ResourceId ?? 0;
		public virtual Net.Uri ImageUri { get; private set; }
		public virtual ScaleType GetScaleType() => scaleType;
		ScaleType scaleType = ScaleType.FitCenter;
		public virtual void SetImageBitmap(Graphics.Bitmap bm) => SetImageDrawable(bm == null ? null : new Graphics.Drawables.BitmapDrawable(bm));
		public virtual void SetImageDrawable(Graphics.Drawables.Drawable drawable) { Drawable = drawable; }
		public virtual void SetImageResource(int resId) => SetImageDrawable(resId == 0 ? null : new Graphics.Drawables.ColorDrawable { ResourceId = resId });
		/// <summary>
		/// An empty drawable stands for the image at the uri, whereas Android decodes the image
		/// found there.
		/// </summary>
		public virtual void SetImageURI(Net.Uri uri) { ImageUri = uri; Drawable = uri == null ? null : new Graphics.Drawables.ColorDrawable(); }
		public virtual void SetScaleType(ScaleType scaleType) { this.scaleType = scaleType; }
		/// <summary>
		/// Color filters, view-bounds adjustment and image alpha are all ignored here, whereas
		/// Android applies them when drawing.
		/// </summary>
		public virtual void SetColorFilter(Graphics.ColorFilter cf) { }
		public virtual void SetColorFilter(Graphics.Color color, Graphics.PorterDuff.Mode mode) { }
		public virtual void SetColorFilter(Graphics.Color color) { }
		public virtual void ClearColorFilter() { }
		public virtual void SetAdjustViewBounds(bool adjustViewBounds) { }
		public virtual void SetImageAlpha(int alpha) { }
		public virtual Graphics.Matrix ImageMatrix { get; set; } = new Graphics.Matrix();
		public sealed class ScaleType : Java.Lang.Object
		{
			readonly string name;
			ScaleType(string name) { this.name = name; }
			public static ScaleType Matrix { get; } = new ScaleType("Matrix");
			public static ScaleType FitXy { get; } = new ScaleType("FitXy");
			public static ScaleType FitStart { get; } = new ScaleType("FitStart");
			public static ScaleType FitCenter { get; } = new ScaleType("FitCenter");
			public static ScaleType FitEnd { get; } = new ScaleType("FitEnd");
			public static ScaleType Center { get; } = new ScaleType("Center");
			public static ScaleType CenterCrop { get; } = new ScaleType("CenterCrop");
			public static ScaleType CenterInside { get; } = new ScaleType("CenterInside");
			public override string ToString() => name;
		}
	}
	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { Clickable = true; }
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
		public ImageButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { Clickable = true; }
		protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	public class ProgressBar : View
	{
		int progress;
		public ProgressBar(Context context) : base(context) { }
		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Max = attrs?.GetAttributeIntValue(LayoutInflater.AndroidNamespace, "max", 100) ?? 100;
			progress = attrs?.GetAttributeIntValue(LayoutInflater.AndroidNamespace, "progress", 0) ?? 0;
			Indeterminate = attrs?.GetAttributeBooleanValue(LayoutInflater.AndroidNamespace, "indeterminate", false) ?? false;
		}
		public ProgressBar(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }
		protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public virtual int Max { get; set; } = 100;
		// Kept within 0..Max; a change goes to OnProgressRefresh (SeekBar raises ProgressChanged from it).
		public virtual int Progress
		{
			get => progress;
			// The value is taken even while Indeterminate is true, whereas Android ignores
			// progress changes in indeterminate mode.
			set { var v = Math.Max(0, Math.Min(Max, value)); if (v == progress) return; progress = v; OnProgressRefresh(v, false); }
		}
		internal void SetProgressFromUser(int value) { var v = Math.Max(0, Math.Min(Max, value)); if (v == progress) return; progress = v; OnProgressRefresh(v, true); }
		internal virtual void OnProgressRefresh(int value, bool fromUser) { }
		public virtual int SecondaryProgress { get; set; }
		public virtual bool Indeterminate { get; set; }
		public virtual Graphics.Drawables.Drawable ProgressDrawable { get; set; } = new Graphics.Drawables.ColorDrawable();
		public virtual Graphics.Drawables.Drawable IndeterminateDrawable { get; set; }
		public void IncrementProgressBy(int diff) { Progress += diff; }
		public override string ToString() => base.ToString() + " " + progress + "/" + Max;
	}
	public abstract class AbsSeekBar : ProgressBar
	{
		protected AbsSeekBar(Context context) : base(context) { }
		protected AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public virtual Graphics.Drawables.Drawable Thumb { get; set; }
		public virtual int ThumbOffset { get; set; }
	}
	public class SeekBar : AbsSeekBar
	{
		public SeekBar(Context context) : base(context) { }
		public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public SeekBar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
		public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;
		public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;
		internal override void OnProgressRefresh(int value, bool fromUser) => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, value, fromUser));
		// A person drags the thumb to a value: start tracking, progress changed (from user), stop tracking.
		public void SlideTo(int progress)
		{
			StartTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this));
			SetProgressFromUser(progress);
			StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
		}
		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
			public SeekBar SeekBar { get; } public int Progress { get; } public bool FromUser { get; }
		}
		public class StartTrackingTouchEventArgs : EventArgs { public StartTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; } public SeekBar SeekBar { get; } }
		public class StopTrackingTouchEventArgs : EventArgs { public StopTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; } public SeekBar SeekBar { get; } }
	}
	public class RatingBar : AbsSeekBar
	{
		public RatingBar(Context context) : base(context) { }
		public RatingBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
		/// <summary>
		/// The rating is a plain value with no limit, whereas Android ties it to the bar's
		/// progress, so it stays within 0..NumStars.
		/// </summary>
		public virtual float Rating { get; set; }
		public virtual int NumStars { get; set; } = 5;
	}

	public enum Orientation { Horizontal = 0, Vertical = 1 }

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = attrs?.GetAttributeValue(LayoutInflater.AndroidNamespace, "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal; }
		public LinearLayout(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }
		protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public virtual Orientation Orientation { get; set; }
		public virtual float WeightSum { get; set; }
		/// <summary>
		/// The gravity is not kept, whereas Android uses it to place the children.
		/// </summary>
		public virtual void SetGravity(GravityFlags gravity) { }
		public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
			public LayoutParams(ViewGroup.LayoutParams p) : base(p) { }
			public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { Weight = attrs?.GetAttributeFloatValue(LayoutInflater.AndroidNamespace, "layout_weight", 0) ?? 0; }
			public float Weight { get; set; }
			public GravityFlags Gravity { get; set; }
		}
	}
	public class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context) : base(context) { Orientation = Orientation.Vertical; }
		public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public int CheckedRadioButtonId { get; private set; } = NoId;
		public event EventHandler<CheckedChangeEventArgs> CheckedChange;
		public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
		{
			base.AddView(child, index, @params);
			if (child is RadioButton rb)
			{
				if (rb.Checked) Select(rb);
				rb.CheckedChange += (s, e) => { if (e.IsChecked) Select(rb); };
			}
		}
		// One button at a time: checking one unchecks the others and raises CheckedChange with its id.
		void Select(RadioButton rb)
		{
			foreach (var other in Children.OfType<RadioButton>()) if (other != rb) other.Checked = false;
			if (CheckedRadioButtonId == rb.Id) return;
			CheckedRadioButtonId = rb.Id;
			CheckedChange?.Invoke(this, new CheckedChangeEventArgs(rb.Id));
		}
		public void Check(int id) { if (FindViewById(id) is RadioButton rb) rb.Checked = true; }
		public void ClearCheck()
		{
			foreach (var rb in Children.OfType<RadioButton>()) rb.Checked = false;
			if (CheckedRadioButtonId == NoId) return;
			CheckedRadioButtonId = NoId;
			CheckedChange?.Invoke(this, new CheckedChangeEventArgs(NoId));
		}
		public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; } public int CheckedId { get; } }
	}
	public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15 }
	public class RelativeLayout : ViewGroup
	{
		public const int True = -1;
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public RelativeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
		protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public virtual void SetGravity(GravityFlags gravity) { }
		public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
		public new class LayoutParams : MarginLayoutParams
		{
			readonly Dictionary<LayoutRules, int> rules = new Dictionary<LayoutRules, int>();
			public LayoutParams(int w, int h) : base(w, h) { }
			public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
			public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
			public virtual void AddRule(LayoutRules verb) { rules[verb] = True; }
			public virtual void AddRule(LayoutRules verb, int anchor) { rules[verb] = anchor; }
			public virtual void RemoveRule(LayoutRules verb) { rules.Remove(verb); }
			public int[] GetRules() => Enumerable.Range(0, 22).Select(i => rules.TryGetValue((LayoutRules)i, out var v) ? v : 0).ToArray();
		}
	}
	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public FrameLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
		protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public virtual Graphics.Drawables.Drawable Foreground { get; set; }
		public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
			public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
			public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
			public GravityFlags Gravity { get; set; }
		}
	}
	public class AbsoluteLayout : ViewGroup
	{
		public AbsoluteLayout(Context context) : base(context) { }
		public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected AbsoluteLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}
	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ScrollView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
		/// <summary>
		/// Any x and y are stored, even negative or past the content, whereas Android limits the
		/// scroll to the child's size.
		/// </summary>
		public virtual void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
		public virtual void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
		public virtual void ScrollBy(int x, int y) => ScrollTo(ScrollX + x, ScrollY + y);
		/// <summary>
		/// A scroll down goes to this view's own Height, not to the bottom of its child, and focus
		/// does not move, whereas Android does both.
		/// </summary>
		public virtual bool FullScroll(FocusSearchDirection direction) { ScrollTo(0, direction == FocusSearchDirection.Up ? 0 : Height); return true; }
		public virtual bool FillViewport { get; set; }
	}
	public class HorizontalScrollView : FrameLayout
	{
		public HorizontalScrollView(Context context) : base(context) { }
		public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public virtual void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
		public virtual void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
	}

	public interface IAdapter : IJavaObject
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
		int GetItemViewType(int position);
		int ViewTypeCount { get; }
		bool HasStableIds { get; }
		bool IsEmpty { get; }
		void RegisterDataSetObserver(DataSetObserver observer);
		void UnregisterDataSetObserver(DataSetObserver observer);
	}
	public interface IListAdapter : IAdapter { bool AreAllItemsEnabled(); bool IsEnabled(int position); }
	public interface ISpinnerAdapter : IAdapter { View GetDropDownView(int position, View convertView, ViewGroup parent); }

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		readonly List<DataSetObserver> observers = new List<DataSetObserver>();
		protected BaseAdapter() { }
		protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
		public virtual int GetItemViewType(int position) => 0;
		public virtual int ViewTypeCount => 1;
		public virtual bool HasStableIds => false;
		public virtual bool IsEmpty => Count == 0;
		public virtual bool AreAllItemsEnabled() => true;
		public virtual bool IsEnabled(int position) => true;
		public virtual void RegisterDataSetObserver(DataSetObserver observer) { observers.Add(observer); }
		public virtual void UnregisterDataSetObserver(DataSetObserver observer) { observers.Remove(observer); }
		// Tells the views showing this adapter to rebuild their item views.
		public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToList()) o.OnChanged(); }
		public virtual void NotifyDataSetInvalidated() { foreach (var o in observers.ToList()) o.OnInvalidated(); }
	}
	public abstract class BaseAdapter<T> : BaseAdapter { public abstract T this[int position] { get; } public override Java.Lang.Object GetItem(int position) => null; }

	// Items shown as TextViews (android:id/text1 of the item layout when it has one) with each item's ToString().
	public class ArrayAdapter : BaseAdapter
	{
		readonly Context context;
		readonly int resource, textViewResourceId;
		protected readonly List<object> items;
		public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, 0, new List<object>()) { }
		public ArrayAdapter(Context context, int resource, System.Collections.IList objects) : this(context, resource, 0, objects) { }
		public ArrayAdapter(Context context, int resource, int textViewResourceId, System.Collections.IList objects)
		{
			this.context = context; this.resource = resource; this.textViewResourceId = textViewResourceId;
			items = objects.Cast<object>().ToList();
		}
		public Context Context => context;
		public override int Count => items.Count;
		public override Java.Lang.Object GetItem(int position) => items[position] as Java.Lang.Object ?? (items[position] is string s ? (Java.Lang.Object)s : new Java.Lang.ValueBox<object>(items[position]));
		public override long GetItemId(int position) => position;
		/// <summary>
		/// The drop-down layout is not kept, so GetDropDownView gives the same view as GetView,
		/// whereas Android inflates this resource for drop-down rows.
		/// </summary>
		public virtual void SetDropDownViewResource(int resource) { }
		public virtual void Clear() { items.Clear(); NotifyDataSetChanged(); }
		public virtual void Add(Java.Lang.Object item) { items.Add(item is Java.Lang.IValueBox b ? b.Value : item); NotifyDataSetChanged(); }
		/// <summary>
		/// Items are matched by ToString(), so two items with the same text give the first one's
		/// index, whereas Android's getPosition compares with equals.
		/// </summary>
		public virtual int GetPosition(Java.Lang.Object item) => items.FindIndex(i => Equals(i?.ToString(), item?.ToString()));
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView;
			// When the layout resource cannot be found, a bare TextView with id text1 is used,
			// whereas Android's inflate throws for a missing resource.
			if (view == null)
				view = resource != 0 && ResourceIdManager.GetName(resource) != null && LayoutInflater.LayoutPath(resource) != null
					? LayoutInflater.From(context).Inflate(resource, parent, false) : new TextView(context) { Id = Android.Resource.Id.Text1 };
			// A layout with no TextView under the id is left blank here, whereas Android's
			// ArrayAdapter throws IllegalStateException.
			var text = view as TextView ?? view.FindViewById<TextView>(textViewResourceId != 0 ? textViewResourceId : Android.Resource.Id.Text1);
			if (text != null) text.Text = items[position]?.ToString();
			return view;
		}
	}
	public class ArrayAdapter<T> : ArrayAdapter
	{
		public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }
		public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, objects.ToList()) { }
		public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, objects.ToList()) { }
		public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, objects.ToList()) { }
		public T this[int position] => (T)items[position];
		public void Add(T item) { items.Add(item); NotifyDataSetChanged(); }
		public void AddAll(ICollection<T> collection) { items.AddRange(collection.Cast<object>()); NotifyDataSetChanged(); }
		public void Remove(T item) { items.Remove(item); NotifyDataSetChanged(); }
		public int GetPosition(T item) => items.IndexOf(item);
	}

	// Item views are made for every adapter item (no recycling window) and are the view's children; a data-set change rebuilds them,
	// handing each old item view back to the adapter as its convertView.
	public abstract class AdapterView : ViewGroup
	{
		IAdapter adapter;
		readonly Observer observer;
		int selected = -1;
		int[] viewTypes = new int[0];

		protected AdapterView(Context context) : base(context) { observer = new Observer(this); }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }
		protected AdapterView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }
		protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { observer = new Observer(this); }

		public IAdapter RawAdapter => adapter;
		// The adapter whatever its kind (for hosts walking any list).
		public IAdapter Adapter => adapter;
		protected void SetRawAdapter(IAdapter value)
		{
			adapter?.UnregisterDataSetObserver(observer);
			adapter = value;
			adapter?.RegisterDataSetObserver(observer);
			selected = adapter != null && adapter.Count > 0 && this is AbsSpinner ? 0 : -1;
			Refresh();
		}
		sealed class Observer : DataSetObserver
		{
			readonly AdapterView owner;
			public Observer(AdapterView owner) { this.owner = owner; }
			public override void OnChanged() => owner.Refresh();
			public override void OnInvalidated() => owner.Refresh();
		}
		internal virtual void Refresh()
		{
			var old = Children.ToList();
			var oldTypes = viewTypes;
			RemoveAllViewsInternal();
			var count = adapter?.Count ?? 0;
			viewTypes = new int[count];
			if (selected >= count) selected = count - 1;
			for (var i = 0; i < count; i++)
			{
				viewTypes[i] = adapter.GetItemViewType(i);
				var convert = i < old.Count && i < oldTypes.Length && oldTypes[i] == viewTypes[i] ? old[i] : null;
				var v = adapter.GetView(i, convert, this);
				if (v != null) { if (v.Parent is ViewGroup p) p.RemoveView(v); base.AddView(v, -1, v.LayoutParameters ?? GenerateDefaultLayoutParams()); }
			}
			if (EmptyView != null) EmptyView.Visibility = count == 0 ? ViewStates.Visible : ViewStates.Gone;
		}
		void RemoveAllViewsInternal() { while (ChildCount > 0) base.RemoveViewAt(ChildCount - 1); }

		public override void AddView(View child) => throw new Java.Lang.UnsupportedOperationException("addView(View) is not supported in AdapterView");
		public override void AddView(View child, int index, ViewGroup.LayoutParams @params) => throw new Java.Lang.UnsupportedOperationException("addView(View, int, LayoutParams) is not supported in AdapterView");
		public override void RemoveView(View view) => throw new Java.Lang.UnsupportedOperationException("removeView(View) is not supported in AdapterView");
		public override void RemoveAllViews() => throw new Java.Lang.UnsupportedOperationException("removeAllViews() is not supported in AdapterView");

		public virtual int Count => adapter?.Count ?? 0;
		public virtual View EmptyView { get; set; }
		/// <summary>
		/// Every item has a view, so positions 0 to Count-1 all count as visible, whereas Android
		/// reports only the rows on screen.
		/// </summary>
		public virtual int FirstVisiblePosition => 0;
		public virtual int LastVisiblePosition => Count - 1;
		public virtual Java.Lang.Object SelectedItem => selected >= 0 && selected < Count ? adapter.GetItem(selected) : null;
		public virtual int SelectedItemPosition => selected;
		public virtual long SelectedItemId => selected >= 0 && selected < Count ? adapter.GetItemId(selected) : long.MinValue;
		public virtual View SelectedView => GetChildAt(selected);
		public virtual Java.Lang.Object GetItemAtPosition(int position) => position >= 0 && position < Count ? adapter.GetItem(position) : null;
		public virtual long GetItemIdAtPosition(int position) => position >= 0 && position < Count ? adapter.GetItemId(position) : long.MinValue;
		public virtual int GetPositionForView(View view) { for (var v = view; v != null; v = v.Parent as View) if (v.Parent == this) return IndexOfChild(v); return -1; }
		// Selecting a position in a spinner raises ItemSelected when it changes (in a list it only scrolls).
		public virtual void SetSelection(int position)
		{
			if (position == selected || position >= Count || !(this is AbsSpinner)) return;
			selected = position;
			if (position >= 0) ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(position), position, GetItemIdAtPosition(position)));
			else NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
		}

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;
		public event EventHandler<NothingSelectedEventArgs> NothingSelected;
		public virtual IOnItemClickListener OnItemClickListener { get; set; }

		// A tap on an item: ItemClick (and the click listener) get the view, position and id; true when one was there.
		public virtual bool PerformItemClick(View view, int position, long id)
		{
			var had = ItemClick != null || OnItemClickListener != null;
			ActivityHost.InUiContext(() => { OnItemClickListener?.OnItemClick(this, view, position, id); ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id)); });
			return had;
		}
		public bool PerformItemClick(int position) => PerformItemClick(GetChildAt(position), position, GetItemIdAtPosition(position));
		public virtual bool PerformItemLongClick(int position)
		{
			var e = new ItemLongClickEventArgs(true, this, GetChildAt(position), position, GetItemIdAtPosition(position));
			ItemLongClick?.Invoke(this, e);
			return ItemLongClick != null && e.Handled;
		}

		public interface IOnItemClickListener : IJavaObject { void OnItemClick(AdapterView parent, View view, int position, long id); }
		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; }
		}
		public class ItemLongClickEventArgs : ItemClickEventArgs
		{
			public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { Handled = handled; }
			public bool Handled { get; set; }
		}
		public class ItemSelectedEventArgs : ItemClickEventArgs { public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { } }
		public class NothingSelectedEventArgs : EventArgs { public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; } public AdapterView Parent { get; } }
	}

	public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		protected AdapterView(Context context) : base(context) { }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected AdapterView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
		protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public new abstract T Adapter { get; set; }
	}

	public enum ChoiceMode { None = 0, Single = 1, Multiple = 2, MultipleModal = 3 }

	public abstract class AbsListView : AdapterView<IListAdapter>
	{
		readonly SparseBooleanArray checkedPositions = new SparseBooleanArray();
		protected AbsListView(Context context) : base(context) { }
		protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var mode = attrs?.GetAttributeValue(LayoutInflater.AndroidNamespace, "choiceMode");
			ChoiceMode = mode == "singleChoice" ? ChoiceMode.Single : mode == "multipleChoice" ? ChoiceMode.Multiple : ChoiceMode.None;
		}
		protected AbsListView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }
		protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public override IListAdapter Adapter { get => (IListAdapter)RawAdapter; set => SetRawAdapter(value); }
		public virtual ChoiceMode ChoiceMode { get; set; }
		// Checked items follow Android's choice modes; checkable item views follow their position's state.
		public virtual void SetItemChecked(int position, bool value)
		{
			if (ChoiceMode == ChoiceMode.None) return;
			if (ChoiceMode == ChoiceMode.Single && value) checkedPositions.Clear();
			if (value) checkedPositions.Put(position, true); else checkedPositions.Delete(position);
			UpdateCheckables();
		}
		public virtual bool IsItemChecked(int position) => checkedPositions.Get(position);
		public virtual void ClearChoices() { checkedPositions.Clear(); UpdateCheckables(); }
		public virtual SparseBooleanArray CheckedItemPositions => ChoiceMode == ChoiceMode.None ? null : checkedPositions;
		public virtual int CheckedItemPosition => ChoiceMode == ChoiceMode.Single && checkedPositions.Size() == 1 ? checkedPositions.KeyAt(0) : -1;
		public virtual int CheckedItemCount => Enumerable.Range(0, checkedPositions.Size()).Count(i => checkedPositions.ValueAt(i));
		void UpdateCheckables() { for (var i = 0; i < ChildCount; i++) if (GetChildAt(i) is ICheckable c) c.Checked = checkedPositions.Get(i); }
		internal override void Refresh() { base.Refresh(); UpdateCheckables(); }
		public override bool PerformItemClick(View view, int position, long id)
		{
			if (ChoiceMode == ChoiceMode.Single) SetItemChecked(position, true);
			else if (ChoiceMode == ChoiceMode.Multiple || ChoiceMode == ChoiceMode.MultipleModal) SetItemChecked(position, !IsItemChecked(position));
			return base.PerformItemClick(view, position, id);
		}
		/// <summary>
		/// This does nothing here, since there is no scroll position to move.
		/// </summary>
		public virtual void SmoothScrollToPosition(int position) { }
		public virtual bool FastScrollEnabled { get; set; }
		public virtual bool ScrollingCacheEnabled { get; set; }
		public virtual bool StackFromBottom { get; set; }
		public virtual TranscriptMode TranscriptMode { get; set; }
		public virtual Graphics.Drawables.Drawable Selector { get; set; }
		public virtual void SetSelector(int resID) { }
		public virtual Graphics.Color CacheColorHint { get; set; }
		public event EventHandler<ScrollEventArgs> Scroll;
		public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;
		public class ScrollEventArgs : EventArgs
		{
			public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount) { View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount; }
			public AbsListView View { get; } public int FirstVisibleItem { get; } public int VisibleItemCount { get; } public int TotalItemCount { get; }
		}
		public class ScrollStateChangedEventArgs : EventArgs { public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; } public AbsListView View { get; } public ScrollState ScrollState { get; } }
	}
	public enum TranscriptMode { Disabled = 0, Normal = 1, AlwaysScroll = 2 }
	public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }

	public class ListView : AbsListView
	{
		public ListView(Context context) : base(context) { }
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
		protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public override IListAdapter Adapter { get => base.Adapter; set => base.Adapter = value; }
		public virtual Graphics.Drawables.Drawable Divider { get; set; }
		public virtual int DividerHeight { get; set; }
		public virtual bool ItemsCanFocus { get; set; }
		/// <summary>
		/// Header and footer views are never added or counted, and RemoveFooterView gives false,
		/// whereas Android lists them around the adapter's items and shifts item positions by the
		/// header count.
		/// </summary>
		public virtual int HeaderViewsCount => 0;
		public virtual int FooterViewsCount => 0;
		public virtual void AddHeaderView(View v) { }
		public virtual void AddFooterView(View v) { }
		public virtual bool RemoveFooterView(View v) => false;
	}
	public class GridView : AbsListView
	{
		public GridView(Context context) : base(context) { }
		public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { NumColumns = attrs?.GetAttributeIntValue(LayoutInflater.AndroidNamespace, "numColumns", 1) ?? 1; }
		public GridView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }
		protected GridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public override IListAdapter Adapter { get => base.Adapter; set => base.Adapter = value; }
		public virtual int NumColumns { get; set; } = 1;
		/// <summary>
		/// Column width and spacing are ignored here, whereas Android lays the grid out with them.
		/// </summary>
		public virtual void SetColumnWidth(int columnWidth) { }
		public virtual void SetHorizontalSpacing(int horizontalSpacing) { }
		public virtual void SetVerticalSpacing(int verticalSpacing) { }
		public virtual GravityFlags Gravity { get; set; }
		public virtual StretchMode StretchMode { get; set; }
	}
	public enum StretchMode { NoStretch = 0, StretchSpacing = 1, StretchColumnWidth = 2, StretchSpacingUniform = 3 }

	// A spinner's items are made as a list's are; picking one (SetSelection, or a tap on its row) raises ItemSelected.
	public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
	{
		protected AbsSpinner(Context context) : base(context) { }
		protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public override ISpinnerAdapter Adapter { get => (ISpinnerAdapter)RawAdapter; set => SetRawAdapter(value); }
	}
	public class Spinner : AbsSpinner
	{
		public Spinner(Context context) : base(context) { }
		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { Prompt = Content.Res.Resources.ResolveText(attrs?.GetAttributeValue(LayoutInflater.AndroidNamespace, "prompt")); }
		public Spinner(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }
		protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public virtual string Prompt { get; set; }
		public void SetSelection(int position, bool animate) => SetSelection(position);
		public override bool PerformItemClick(View view, int position, long id) { SetSelection(position); return base.PerformItemClick(view, position, id); }
	}

	public enum ToastLength { Short = 0, Long = 1 }
	public class Toast : Java.Lang.Object
	{
		public Toast(Context context) { Context = context; }
		public Context Context { get; }
		public string Text { get; private set; }
		public ToastLength Duration { get; set; }
		public View View { get; set; }
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { Text = text, Duration = duration };
		public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => MakeText(context, text?.ToString(), duration);
		public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.GetString(resId), duration);
		public virtual void SetText(string s) { Text = s; }
		/// <summary>
		/// Toast gravity and offsets are ignored here, whereas Android places the toast with them.
		/// </summary>
		public virtual void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
		// The host records every toast shown (ActivityHost.Toasts / LastToast).
		public virtual void Show() => ActivityHost.AddToast(Text ?? (View as TextView)?.Text);
		/// <summary>
		/// This does nothing, so a shown toast stays recorded, whereas Android hides a toast that
		/// is still on screen.
		/// </summary>
		public virtual void Cancel() { }
	}

	// What the app puts into a widget/notification layout, kept per view id.
	public class RemoteViews : Java.Lang.Object
	{
		public RemoteViews(string packageName, int layoutId) { Package = packageName; LayoutId = layoutId; }
		public string Package { get; }
		public int LayoutId { get; }
		public Dictionary<int, string> Texts { get; } = new Dictionary<int, string>();
		public Dictionary<int, App.PendingIntent> ClickIntents { get; } = new Dictionary<int, App.PendingIntent>();
		public Dictionary<int, ViewStates> Visibilities { get; } = new Dictionary<int, ViewStates>();
		public virtual void SetTextViewText(int viewId, string text) { Texts[viewId] = text; }
		public virtual void SetOnClickPendingIntent(int viewId, App.PendingIntent pendingIntent) { ClickIntents[viewId] = pendingIntent; }
		/// <summary>
		/// Image and text color changes are not kept here, unlike texts, click intents and
		/// visibilities.
		/// </summary>
		public virtual void SetImageViewResource(int viewId, int srcId) { }
		public virtual void SetImageViewBitmap(int viewId, Graphics.Bitmap bitmap) { }
		public virtual void SetViewVisibility(int viewId, ViewStates visibility) { Visibilities[viewId] = visibility; }
		public virtual void SetTextColor(int viewId, Graphics.Color color) { }
	}

	public class TabHost : FrameLayout
	{
		readonly List<TabSpec> tabs = new List<TabSpec>();
		int current = -1;
		public TabHost(Context context) : base(context) { }
		public TabHost(Context context, IAttributeSet attrs) : base(context, attrs) { }
		/// <summary>
		/// This does nothing here, whereas Android's setup finds the TabWidget and content frame
		/// and throws when they are missing.
		/// </summary>
		public void Setup() { }
		public TabSpec NewTabSpec(string tag) => new TabSpec(tag);
		public void AddTab(TabSpec tabSpec) { tabs.Add(tabSpec); if (current < 0) CurrentTab = 0; }
		public void ClearAllTabs() { tabs.Clear(); current = -1; }
		public int TabCount => tabs.Count;
		public int CurrentTab
		{
			get => current;
			set
			{
				if (value < 0 || value >= tabs.Count || value == current) return;
				current = value;
				// The tab's activity is started through the context, whereas Android's TabHost
				// runs it inside the tab's content area.
				if (tabs[value].Intent != null) Context.StartActivity(tabs[value].Intent);
				TabChanged?.Invoke(this, new TabChangeEventArgs(tabs[value].Tag));
			}
		}
		public string CurrentTabTag => current >= 0 ? tabs[current].Tag : null;
		public void SetCurrentTabByTag(string tag) { CurrentTab = tabs.FindIndex(t => t.Tag == tag); }
		public TabWidget TabWidget => FindViewById<TabWidget>(Android.Resource.Id.Tabs);
		public event EventHandler<TabChangeEventArgs> TabChanged;
		public class TabChangeEventArgs : EventArgs { public TabChangeEventArgs(string tabId) { TabId = tabId; } public string TabId { get; } }
		public class TabSpec : Java.Lang.Object
		{
			internal TabSpec(string tag) { Tag = tag; }
			public string Tag { get; }
			public string Label { get; private set; }
			public Intent Intent { get; private set; }
			public int ContentViewId { get; private set; }
			public TabSpec SetIndicator(string label) { Label = label; return this; }
			public TabSpec SetIndicator(string label, Graphics.Drawables.Drawable icon) { Label = label; return this; }
			/// <summary>
			/// The indicator view is ignored, so Label stays as it was, whereas Android shows the
			/// view as the tab.
			/// </summary>
			public TabSpec SetIndicator(View view) => this;
			public TabSpec SetContent(int viewId) { ContentViewId = viewId; return this; }
			public TabSpec SetContent(Intent intent) { Intent = intent; return this; }
		}
	}
	public class TabWidget : LinearLayout { public TabWidget(Context context) : base(context) { } public TabWidget(Context context, IAttributeSet attrs) : base(context, attrs) { } }
}

namespace Android.Database
{
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged() { }
		public virtual void OnInvalidated() { }
	}
	public interface ICursor : IJavaObject { }
}

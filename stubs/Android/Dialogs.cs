// Stand-in for Mono.Android (Android.App dialogs): dialogs shown and dismissed through ActivityHost, whose buttons and items a host can press.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		Window window;
		bool created;
		IDialogInterfaceOnCancelListener cancelListener;
		IDialogInterfaceOnDismissListener dismissListener;

		public Dialog(Context context) { Context = context; }
		/// <summary>
		/// The theme resource is ignored here, unlike Android, which builds the dialog's context
		/// from it.
		/// </summary>
		public Dialog(Context context, int themeResId) : this(context) { }
		protected Dialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : this(context) { Cancelable = cancelable; this.cancelListener = cancelListener; }
		protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public Context Context { get; }
		public Activity OwnerActivity => Context as Activity;
		public virtual Window Window => window ?? (window = new Window(Context));
		public virtual LayoutInflater LayoutInflater => LayoutInflater.From(Context);
		public bool IsShowing { get; private set; }
		public bool Cancelable { get; private set; } = true;
		public bool CanceledOnTouchOutside { get; private set; } = true;
		public string Title { get; private set; }
		public View CurrentFocus => Window.CurrentFocus;

		public event EventHandler DismissEvent;
		public event EventHandler CancelEvent;
		public event EventHandler ShowEvent;

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnStop() { }
		internal virtual void BuildContent() { }

		public virtual void Show()
		{
			if (!created) { created = true; BuildContent(); OnCreate(null); }
			if (IsShowing) return;
			IsShowing = true;
			OnStart();
			ActivityHost.AddDialog(this);
			ShowEvent?.Invoke(this, EventArgs.Empty);
		}
		public virtual void Hide() { IsShowing = false; ActivityHost.RemoveDialog(this); }
		public virtual void Dismiss()
		{
			if (!IsShowing) return;
			IsShowing = false;
			ActivityHost.RemoveDialog(this);
			OnStop();
			DismissEvent?.Invoke(this, EventArgs.Empty);
			dismissListener?.OnDismiss(this);
		}
		public virtual void Cancel()
		{
			CancelEvent?.Invoke(this, EventArgs.Empty);
			cancelListener?.OnCancel(this);
			Dismiss();
		}
		public virtual void OnBackPressed() { if (Cancelable) Cancel(); }
		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => keyCode == Keycode.Back;
		public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) { if (keyCode == Keycode.Back && IsShowing) { OnBackPressed(); return true; } return false; }
		public virtual bool DispatchKeyEvent(KeyEvent e) => e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : e.Action == KeyEventActions.Up && OnKeyUp(e.KeyCode, e);
		/// <summary>
		/// A touch never cancels in this stub. In Android, a touch outside a cancelable dialog
		/// whose CanceledOnTouchOutside is set cancels it and returns true.
		/// </summary>
		public virtual bool OnTouchEvent(MotionEvent e) => false;

		public virtual void SetContentView(int layoutResID) => Window.SetContentView(LayoutInflater.Inflate(layoutResID, null));
		public virtual void SetContentView(View view) => Window.SetContentView(view);
		public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) { view.LayoutParameters = @params; Window.SetContentView(view); }
		public virtual View FindViewById(int id) => Window.FindViewById(id);
		public virtual T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		public bool RequestWindowFeature(int featureId) => Window.RequestFeature((WindowFeatures)featureId);
		public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);
		public virtual void SetCanceledOnTouchOutside(bool cancel) { CanceledOnTouchOutside = cancel; }
		public virtual void SetCancelable(bool flag) { Cancelable = flag; }
		public virtual void SetTitle(string title) { Title = title; }
		public virtual void SetTitle(int titleId) { Title = Context.GetString(titleId); }
		public virtual void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { cancelListener = listener; }
		public virtual void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { dismissListener = listener; }
		public override string ToString() => GetType().Name + (Title != null ? " \"" + Title + "\"" : "");
	}

	// An alert's parts are laid out as views (title, message, custom view, item list, buttons with Android's ids) when first shown;
	// pressing a button (GetButton(which).PerformClick() or Press(which)) calls its handler and dismisses, as Android does.
	public class AlertDialog : Dialog
	{
		readonly Dictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
		readonly Dictionary<int, Button> buttonViews = new Dictionary<int, Button>();
		EventHandler<DialogClickEventArgs> itemHandler;
		bool choiceList;
		View customView;

		protected AlertDialog(Context context) : base(context) { }
		/// <summary>
		/// As in Dialog, the theme resource is ignored here, unlike Android.
		/// </summary>
		protected AlertDialog(Context context, int themeResId) : base(context) { }
		internal AlertDialog(Context context, bool internalUse) : base(context) { }

		public string Message { get; private set; }
		public string[] Items { get; private set; }
		public bool[] CheckedItems { get; private set; }
		public int CheckedItem { get; private set; } = -1;
		public ListView ListView { get; private set; }
		public IReadOnlyDictionary<int, string> ButtonTexts => buttons.ToDictionary(b => b.Key, b => b.Value.text);

		public void SetMessage(string message) { Message = message; if (FindViewById(Android.Resource.Id.Message) is TextView t) t.Text = message; }
		/// <summary>
		/// Both SetIcon overloads drop the icon, and no icon view is laid out. Android shows the
		/// icon beside the title.
		/// </summary>
		public void SetIcon(Graphics.Drawables.Drawable icon) { }
		public void SetIcon(int resId) { }
		public void SetView(View view) { customView = view; }
		public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons[whichButton] = (text, handler);
		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Positive, text, handler);
		public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Negative, text, handler);
		public void SetButton3(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Neutral, text, handler);
		internal void SetItems(string[] items, EventHandler<DialogClickEventArgs> handler, bool[] checkedItems, int checkedItem, bool choice) { Items = items; itemHandler = handler; CheckedItems = checkedItems; CheckedItem = checkedItem; choiceList = choice; }

		public Button GetButton(int whichButton)
		{
			if (!buttons.ContainsKey(whichButton)) return null;
			if (!buttonViews.TryGetValue(whichButton, out var b))
			{
				buttonViews[whichButton] = b = new Button(Context) { Id = whichButton == -1 ? Android.Resource.Id.Button1 : whichButton == -2 ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3, Text = buttons[whichButton].text };
				b.Click += (s, e) => { buttons[whichButton].handler?.Invoke(this, new DialogClickEventArgs(whichButton)); Dismiss(); };
			}
			return b;
		}
		public void Press(DialogButtonType which) => GetButton((int)which).PerformClick();

		// Picks an item of a list alert: the handler gets its index; a plain list (not single/multi choice) dismisses.
		public void ClickItem(int index)
		{
			if (CheckedItems != null) CheckedItems[index] = !CheckedItems[index]; else CheckedItem = index;
			itemHandler?.Invoke(this, new DialogClickEventArgs(index));
			if (!choiceList) Dismiss();
		}

		internal override void BuildContent()
		{
			var root = new LinearLayout(Context) { Orientation = Orientation.Vertical };
			if (Title != null) root.AddView(new TextView(Context) { Id = Android.Resource.Id.Title, Text = Title });
			if (Message != null) root.AddView(new TextView(Context) { Id = Android.Resource.Id.Message, Text = Message });
			if (customView != null) root.AddView(customView);
			if (Items != null)
			{
				ListView = new ListView(Context) { Id = Android.Resource.Id.List };
				ListView.Adapter = new ArrayAdapter<string>(Context, 0, Items);
				ListView.ItemClick += (s, e) => ClickItem(e.Position);
				root.AddView(ListView);
			}
			foreach (var which in new[] { -1, -3, -2 }) if (buttons.ContainsKey(which)) root.AddView(GetButton(which));
			Window.SetContentView(root);
		}

		public class Builder : Java.Lang.Object
		{
			readonly Context context;
			string title, message;
			bool cancelable = true;
			string[] items;
			bool[] checkedItems;
			int checkedItem = -1;
			bool choice;
			EventHandler<DialogClickEventArgs> itemHandler;
			View view;
			IDialogInterfaceOnCancelListener onCancel;
			readonly List<(int which, string text, EventHandler<DialogClickEventArgs> handler)> buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();

			public Builder(Context context) { this.context = context; }
			/// <summary>
			/// The theme resource is ignored, unlike Android's builder, which styles the dialog
			/// with it.
			/// </summary>
			public Builder(Context context, int themeResId) : this(context) { }
			public Context Context => context;
			public virtual Builder SetTitle(string title) { this.title = title; return this; }
			public virtual Builder SetTitle(int titleId) => SetTitle(context.GetString(titleId));
			public virtual Builder SetMessage(string message) { this.message = message; return this; }
			public virtual Builder SetMessage(int messageId) => SetMessage(context.GetString(messageId));
			/// <summary>
			/// Both SetIcon overloads return the builder without keeping the icon. In Android, the
			/// icon reaches the dialog's title area.
			/// </summary>
			public virtual Builder SetIcon(int iconId) => this;
			public virtual Builder SetIcon(Graphics.Drawables.Drawable icon) => this;
			public virtual Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
			public virtual Builder SetView(View view) { this.view = view; return this; }
			public virtual Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { this.items = items; itemHandler = handler; return this; }
			public virtual Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) { this.items = items; this.checkedItem = checkedItem; itemHandler = handler; choice = true; return this; }
			public virtual Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler)
			{
				this.items = items;
				this.checkedItems = checkedItems ?? new bool[items.Length];
				choice = true;
				var flags = this.checkedItems;
				itemHandler = (s, e) => handler?.Invoke(s, new DialogMultiChoiceClickEventArgs(e.Which, flags[e.Which]));
				return this;
			}
			Builder Button(int which, string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add((which, text, handler)); return this; }
			public virtual Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(-1, text, handler);
			public virtual Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(-2, text, handler);
			public virtual Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(-3, text, handler);
			public virtual Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(-1, context.GetString(textId), handler);
			public virtual Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(-2, context.GetString(textId), handler);
			public virtual Builder SetOnCancelListener(IDialogInterfaceOnCancelListener onCancelListener) { onCancel = onCancelListener; return this; }
			public virtual AlertDialog Create()
			{
				var d = new AlertDialog(context, true);
				if (title != null) d.SetTitle(title);
				d.SetMessage(message);
				d.SetCancelable(cancelable);
				if (view != null) d.SetView(view);
				if (items != null) d.SetItems(items, itemHandler, checkedItems, checkedItem, choice);
				foreach (var b in buttons) d.SetButton(b.which, b.text, b.handler);
				if (onCancel != null) d.SetOnCancelListener(onCancel);
				return d;
			}
			public virtual AlertDialog Show() { var d = Create(); d.Show(); return d; }
		}
	}

	public class DialogMultiChoiceClickEventArgs : EventArgs
	{
		public DialogMultiChoiceClickEventArgs(int which, bool isChecked) { Which = which; IsChecked = isChecked; }
		public int Which { get; }
		public bool IsChecked { get; }
	}

	public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

	/// <summary>
	/// No progress bar is laid out here, so Progress, Max, Indeterminate and Style are plain values
	/// that change nothing shown. Android's progress dialog draws a spinner or a bar from them.
	/// </summary>
	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { }
		public ProgressDialog(Context context, int theme) : base(context) { }
		public bool Indeterminate { get; set; } = true;
		public int Max { get; set; } = 100;
		public int Progress { get; set; }
		public ProgressDialogStyle Style { get; private set; }
		public void SetProgressStyle(ProgressDialogStyle style) { Style = style; }
		public void SetMessage(Java.Lang.ICharSequence message) => SetMessage(message?.ToString());
		public static ProgressDialog Show(Context context, string title, string message) => Show(context, title, message, true, false);
		public static ProgressDialog Show(Context context, string title, string message, bool indeterminate) => Show(context, title, message, indeterminate, false);
		public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
		{
			var d = new ProgressDialog(context) { Indeterminate = indeterminate };
			d.SetTitle(title);
			d.SetMessage(message);
			d.SetCancelable(cancelable);
			d.Show();
			return d;
		}
	}
}

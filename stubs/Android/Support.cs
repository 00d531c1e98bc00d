// Stand-in for Android Support V4 and Google Play Services (Android.Support.V4.*, Android.Gms.*): fragments with a working manager and back stack; GCM/instance-id services delivered in-process.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.App
{
	public class Fragment : Java.Lang.Object
	{
		internal enum FState { New, Created, ViewCreated, Started, Resumed }
		internal FState FragmentState;
		public Fragment() { }
		protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public FragmentActivity Activity { get; internal set; }
		public Context Context => Activity;
		public virtual Bundle Arguments { get; set; }
		public virtual View View { get; internal set; }
		public FragmentManager FragmentManager { get; internal set; }
		public FragmentManager ChildFragmentManager => child ?? (child = new FragmentManager(Activity));
		FragmentManager child;
		public int Id { get; internal set; }
		public string Tag { get; internal set; }
		public bool IsAdded => Activity != null && !IsRemoving;
		public bool IsRemoving { get; internal set; }
		public bool IsDetached { get; internal set; }
		public bool IsResumed => FragmentState == FState.Resumed;
		public bool IsVisible => IsAdded && View != null && View.Visibility == ViewStates.Visible;
		public bool IsHidden { get; internal set; }
		public bool RetainInstance { get; set; }
		public bool HasOptionsMenu { get; private set; }
		public Android.Content.Res.Resources Resources => (Activity ?? throw new Java.Lang.IllegalStateException("Fragment not attached to Activity")).Resources;
		public string GetString(int resId) => Resources.GetString(resId);
		public LayoutInflater LayoutInflater => LayoutInflater.From(Activity);
		public void SetHasOptionsMenu(bool hasMenu) { HasOptionsMenu = hasMenu; }

		public virtual void OnAttach(Android.App.Activity activity) { }
		public virtual void OnAttach(Context context) { }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated(Bundle savedInstanceState) { }
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroyView() { }
		public virtual void OnDestroy() { }
		public virtual void OnDetach() { }
		public virtual void OnSaveInstanceState(Bundle outState) { }
		public virtual void OnHiddenChanged(bool hidden) { }
		public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
		public virtual void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data) => OnActivityResult(requestCode, (int)resultCode, data);
		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
		public void StartActivity(Intent intent) => Activity.StartActivity(intent);
		public void StartActivityForResult(Intent intent, int requestCode) => Activity.StartActivityFromFragment(this, intent, requestCode);
	}

	// Fragments follow their activity: OnAttach, OnCreate, OnCreateView (the view goes into the container), OnViewCreated, OnActivityCreated,
	// then OnStart/OnResume as far as the activity is; removal runs the way back.
	public class FragmentManager : Java.Lang.Object
	{
		readonly FragmentActivity activity;
		readonly List<Fragment> added = new List<Fragment>();
		readonly List<BackStackRecord> backStack = new List<BackStackRecord>();
		internal FragmentManager(FragmentActivity activity) { this.activity = activity; }

		public IList<Fragment> Fragments => added.ToList();
		public virtual int BackStackEntryCount => backStack.Count;
		public event EventHandler BackStackChanged;
		public virtual FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
		public virtual Fragment FindFragmentById(int id) => added.LastOrDefault(f => f.Id == id);
		public virtual Fragment FindFragmentByTag(string tag) => added.LastOrDefault(f => f.Tag == tag);
		// Commits wait here until the activity starts, the current host step ends, or the code executes them.
		readonly List<Action> pending = new List<Action>();
		internal void Schedule(Action transaction) { pending.Add(transaction); ActivityHost.Enqueue(() => ExecutePendingTransactions()); }
		public virtual bool ExecutePendingTransactions()
		{
			if (activity.State == ActivityState.New || activity.IsDestroyed) return false;
			var ran = pending.Count > 0;
			while (pending.Count > 0) { var t = pending[0]; pending.RemoveAt(0); t(); }
			return ran;
		}
		public virtual void PopBackStack() => Schedule(() => PopBackStackImmediate());
		/// <summary>
		/// The name and flags are ignored here, so this pops only the top entry, while the support
		/// library pops back to the entry with the given name and, with the inclusive flag, that
		/// entry too.
		/// </summary>
		public virtual void PopBackStack(string name, int flags) => PopBackStack();
		public virtual bool PopBackStackImmediate()
		{
			ExecutePendingTransactions();
			if (backStack.Count == 0) return false;
			var record = backStack[backStack.Count - 1];
			backStack.RemoveAt(backStack.Count - 1);
			foreach (var op in Enumerable.Reverse(record.Ops))
				if (op.Add) Remove(op.Fragment); else Add(op.Fragment, op.ContainerId, op.Tag);
			BackStackChanged?.Invoke(this, EventArgs.Empty);
			return true;
		}

		internal sealed class Op { public bool Add; public Fragment Fragment; public int ContainerId; public string Tag; }
		internal sealed class BackStackRecord { public string Name; public List<Op> Ops = new List<Op>(); }

		internal void Run(List<Op> ops, bool toBackStack, string name)
		{
			if (toBackStack) backStack.Add(new BackStackRecord { Name = name, Ops = ops });
			foreach (var op in ops)
				if (op.Add) Add(op.Fragment, op.ContainerId, op.Tag); else Remove(op.Fragment);
			if (toBackStack) BackStackChanged?.Invoke(this, EventArgs.Empty);
		}

		internal void Add(Fragment f, int containerId, string tag)
		{
			f.Id = containerId; f.Tag = tag ?? f.Tag; f.FragmentManager = this; f.IsRemoving = false;
			added.Add(f);
			if (f.FragmentState == Fragment.FState.New)
			{
				f.Activity = activity;
				f.OnAttach((Android.App.Activity)activity);
				f.OnAttach((Context)activity);
				// Here OnCreate, OnCreateView, OnViewCreated and OnActivityCreated always get a
				// null bundle, so saved state is never handed back; the support library passes the
				// saved bundle when the activity is recreated.
				f.OnCreate(null);
				f.FragmentState = Fragment.FState.Created;
			}
			MoveToActivityState(f);
		}

		internal void Remove(Fragment f)
		{
			if (!added.Remove(f)) return;
			f.IsRemoving = true;
			MoveDown(f, Fragment.FState.Created);
			if (!backStack.Any(r => r.Ops.Any(o => o.Fragment == f)))
			{
				f.OnDestroy();
				f.OnDetach();
				f.Activity = null;
				f.FragmentState = Fragment.FState.New;
			}
		}

		void CreateView(Fragment f)
		{
			var container = f.Id != 0 ? activity.FindViewById(f.Id) as ViewGroup : null;
			if (f.Id != 0 && container == null) throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + f.Id.ToString("x") + " (" + ResourceIdManager.GetName(f.Id) + ") for fragment " + f);
			f.View = f.OnCreateView(LayoutInflater.From(activity), container, null);
			if (f.View != null)
			{
				container?.AddView(f.View);
				f.OnViewCreated(f.View, null);
			}
			f.OnActivityCreated(null);
			f.FragmentState = Fragment.FState.ViewCreated;
		}

		void MoveToActivityState(Fragment f)
		{
			var target = activity.State == ActivityState.Resumed ? Fragment.FState.Resumed
				: activity.State == ActivityState.Started || activity.State == ActivityState.Paused ? Fragment.FState.Started
				: activity.State == ActivityState.Created ? Fragment.FState.ViewCreated : Fragment.FState.Created;
			if (f.FragmentState < Fragment.FState.ViewCreated && target >= Fragment.FState.ViewCreated) CreateView(f);
			if (f.FragmentState < Fragment.FState.Started && target >= Fragment.FState.Started) { f.OnStart(); f.FragmentState = Fragment.FState.Started; }
			if (f.FragmentState < Fragment.FState.Resumed && target >= Fragment.FState.Resumed) { f.OnResume(); f.FragmentState = Fragment.FState.Resumed; }
			if (target < f.FragmentState) MoveDown(f, target);
		}

		void MoveDown(Fragment f, Fragment.FState target)
		{
			if (f.FragmentState == Fragment.FState.Resumed && target < Fragment.FState.Resumed) { f.OnPause(); f.FragmentState = Fragment.FState.Started; }
			if (f.FragmentState == Fragment.FState.Started && target < Fragment.FState.Started) { f.OnStop(); f.FragmentState = Fragment.FState.ViewCreated; }
			if (f.FragmentState == Fragment.FState.ViewCreated && target < Fragment.FState.ViewCreated)
			{
				f.OnDestroyView();
				if (f.View?.Parent is ViewGroup p) p.RemoveView(f.View);
				f.View = null;
				f.FragmentState = Fragment.FState.Created;
			}
		}

		internal void DispatchActivityState() { foreach (var f in added.ToList()) MoveToActivityState(f); }
		internal void DispatchDestroy()
		{
			foreach (var f in added.ToList()) { MoveDown(f, Fragment.FState.Created); f.OnDestroy(); f.OnDetach(); f.FragmentState = Fragment.FState.New; }
			added.Clear();
		}
		internal void DispatchSaveInstanceState(Bundle outState) { foreach (var f in added) f.OnSaveInstanceState(outState); }
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		readonly List<FragmentManager.Op> ops = new List<FragmentManager.Op>();
		bool toBackStack, committed;
		string name;
		internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }
		FragmentTransaction Op(bool add, Fragment f, int containerId, string tag) { ops.Add(new FragmentManager.Op { Add = add, Fragment = f, ContainerId = containerId, Tag = tag }); return this; }
		public virtual FragmentTransaction Add(int containerViewId, Fragment fragment) => Op(true, fragment, containerViewId, null);
		public virtual FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op(true, fragment, containerViewId, tag);
		public virtual FragmentTransaction Add(Fragment fragment, string tag) => Op(true, fragment, 0, tag);
		// Replace removes the fragments in the container at commit time, then adds.
		public virtual FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
		public virtual FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) { ops.Add(new FragmentManager.Op { Add = false, ContainerId = containerViewId }); return Op(true, fragment, containerViewId, tag); }
		public virtual FragmentTransaction Remove(Fragment fragment) => Op(false, fragment, fragment.Id, fragment.Tag);
		/// <summary>
		/// Hide and Show act at once and are not recorded as operations, so a commit does not delay
		/// them and popping the back stack does not undo them; in the support library they take
		/// effect at commit and are reversed on pop.
		/// </summary>
		public virtual FragmentTransaction Hide(Fragment fragment) { fragment.IsHidden = true; if (fragment.View != null) fragment.View.Visibility = ViewStates.Gone; fragment.OnHiddenChanged(true); return this; }
		public virtual FragmentTransaction Show(Fragment fragment) { fragment.IsHidden = false; if (fragment.View != null) fragment.View.Visibility = ViewStates.Visible; fragment.OnHiddenChanged(false); return this; }
		public virtual FragmentTransaction AddToBackStack(string name) { toBackStack = true; this.name = name; return this; }
		/// <summary>
		/// Animations and transitions are ignored in this stub.
		/// </summary>
		public virtual FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
		public virtual FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
		public virtual FragmentTransaction SetTransition(int transit) => this;
		public virtual int Commit()
		{
			if (committed) throw new Java.Lang.IllegalStateException("commit already called");
			committed = true;
			manager.Schedule(() =>
			{
				var resolved = new List<FragmentManager.Op>();
				foreach (var op in ops)
					if (!op.Add && op.Fragment == null) resolved.AddRange(manager.Fragments.Where(f => f.Id == op.ContainerId).Select(f => new FragmentManager.Op { Add = false, Fragment = f, ContainerId = f.Id, Tag = f.Tag }));
					else resolved.Add(op);
				manager.Run(resolved, toBackStack, name);
			});
			// Always 0 in this stub; the support library returns the back stack entry's identifier
			// when AddToBackStack was called, and a negative number otherwise.
			return 0;
		}
		/// <summary>
		/// Commit here never checks for state loss, so both calls behave alike; in the support
		/// library Commit throws IllegalStateException after the activity has saved its state, and
		/// only this variant allows it.
		/// </summary>
		public virtual int CommitAllowingStateLoss() => Commit();
	}

	public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
	{
		public const int StyleNormal = 0, StyleNoTitle = 1, StyleNoFrame = 2, StyleNoInput = 3;
		public DialogFragment() { }
		protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public Dialog Dialog { get; private set; }
		public virtual bool Cancelable { get; set; } = true;
		public bool ShowsDialog { get; set; } = true;
		public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
		/// <summary>
		/// Style and theme are ignored in this stub.
		/// </summary>
		public virtual void SetStyle(int style, int theme) { }
		// Shown as a fragment without container: the dialog from OnCreateDialog shows (with the fragment's view as content, if any).
		public virtual void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();
		public virtual int Show(FragmentTransaction transaction, string tag) => transaction.Add(this, tag).Commit();
		public virtual void Dismiss() { Dialog?.Dismiss(); if (FragmentManager != null && IsAdded) FragmentManager.BeginTransaction().Remove(this).Commit(); }
		public virtual void DismissAllowingStateLoss() => Dismiss();
		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			Dialog = OnCreateDialog(savedInstanceState);
			if (View != null) Dialog.SetContentView(View);
			Dialog.SetCancelable(Cancelable);
			Dialog.SetOnCancelListener(this);
			Dialog.SetOnDismissListener(this);
		}
		public override void OnStart() { base.OnStart(); Dialog?.Show(); }
		public override void OnStop() { base.OnStop(); Dialog?.Hide(); }
		public override void OnDestroyView() { base.OnDestroyView(); var d = Dialog; Dialog = null; d?.Dismiss(); }
		public virtual void OnCancel(IDialogInterface dialog) { }
		public virtual void OnDismiss(IDialogInterface dialog) { if (Dialog != null && FragmentManager != null && IsAdded) FragmentManager.BeginTransaction().Remove(this).Commit(); }
	}

	public class FragmentActivity : Android.App.Activity
	{
		FragmentManager fragments;
		readonly Dictionary<int, Fragment> resultFragments = new Dictionary<int, Fragment>();
		public FragmentActivity() { }
		protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public virtual FragmentManager SupportFragmentManager => fragments ?? (fragments = new FragmentManager(this));
		internal void StartActivityFromFragment(Fragment fragment, Intent intent, int requestCode) { resultFragments[requestCode] = fragment; StartActivityForResult(intent, requestCode); }
		protected override void OnStart() { base.OnStart(); fragments?.ExecutePendingTransactions(); fragments?.DispatchActivityState(); }
		protected override void OnResume() { base.OnResume(); }
		protected override void OnPostResume() { base.OnPostResume(); fragments?.DispatchActivityState(); }
		protected override void OnPause() { base.OnPause(); fragments?.DispatchActivityState(); }
		protected override void OnStop() { base.OnStop(); fragments?.DispatchActivityState(); }
		protected override void OnDestroy() { base.OnDestroy(); fragments?.DispatchDestroy(); }
		protected override void OnSaveInstanceState(Bundle outState) { base.OnSaveInstanceState(outState); fragments?.DispatchSaveInstanceState(outState); }
		protected override void OnPostCreate(Bundle savedInstanceState) { base.OnPostCreate(savedInstanceState); fragments?.DispatchActivityState(); }
		protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			if (resultFragments.TryGetValue(requestCode, out var f)) { resultFragments.Remove(requestCode); f.OnActivityResult(requestCode, resultCode, data); }
		}
		// Back pops the fragment back stack first.
		public override void OnBackPressed() { if (!SupportFragmentManager.PopBackStackImmediate()) base.OnBackPressed(); }
		/// <summary>
		/// Empty here; the support library has the options menu rebuilt.
		/// </summary>
		public virtual void SupportInvalidateOptionsMenu() { }
	}

	public class ActivityCompat : Java.Lang.Object
	{
		public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
		/// <summary>
		/// Always false in this stub; Android returns true after the user has denied the permission
		/// without choosing not to be asked again.
		/// </summary>
		public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
		public static void FinishAffinity(Android.App.Activity activity) => activity.FinishAffinity();
	}
	public class NotificationCompat : Java.Lang.Object
	{
		public class Builder : Notification.Builder { public Builder(Context context) : base(context) { } }
	}
}

namespace Android.Support.V4.Content
{
	public class ContextCompat : Java.Lang.Object
	{
		public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
		public static Graphics.Color GetColor(Context context, int id) => context.Resources.GetColor(id);
		public static Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
	}
}

namespace Android.Support.V4.Widget
{
	// Pull-to-refresh: the host pulls (PullToRefresh) to raise Refresh; the code ends it by setting Refreshing.
	public class SwipeRefreshLayout : ViewGroup
	{
		public SwipeRefreshLayout(Context context) : base(context) { }
		public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public virtual bool Refreshing { get; set; }
		public event EventHandler Refresh;
		public void PullToRefresh() { if (!Enabled || Refreshing) return; Refreshing = true; Refresh?.Invoke(this, EventArgs.Empty); }
		public virtual void SetColorSchemeResources(params int[] colorResIds) { }
		public virtual void SetColorSchemeColors(params int[] colors) { }
		public virtual void SetProgressBackgroundColorSchemeResource(int colorRes) { }
	}
}

namespace Android.Gms.Common
{
	public sealed class ConnectionResult : Java.Lang.Object { public const int Success = 0, ServiceMissing = 1, ServiceVersionUpdateRequired = 2, ServiceDisabled = 3, ServiceInvalid = 9; }
	public class GoogleApiAvailability : Java.Lang.Object
	{
		public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
		// What the device's Play services answer (the host may set another ConnectionResult code).
		public static int HostStatus { get; set; } = ConnectionResult.Success;
		public virtual int IsGooglePlayServicesAvailable(Context context) => HostStatus;
		public virtual bool IsUserResolvableError(int errorCode) => errorCode == ConnectionResult.ServiceMissing || errorCode == ConnectionResult.ServiceVersionUpdateRequired || errorCode == ConnectionResult.ServiceDisabled;
		/// <summary>
		/// Non-zero codes give "SERVICE_ERROR_" plus the number, unlike Play services, which
		/// returns the constant's name, such as SERVICE_MISSING.
		/// </summary>
		public virtual string GetErrorString(int errorCode) => errorCode == 0 ? "SUCCESS" : "SERVICE_ERROR_" + errorCode;
		/// <summary>
		/// The request code is ignored, and the dialog only shows the error string, with no action
		/// to resolve the error as in Play services.
		/// </summary>
		public virtual Dialog GetErrorDialog(Android.App.Activity activity, int errorCode, int requestCode) { var d = new AlertDialog.Builder(activity).SetMessage(GetErrorString(errorCode)).Create(); return d; }
	}
}

namespace Android.Gms.Gcm
{
	// A push arrives as the RECEIVE intent started on the service (ActivityHost.StartService): OnMessageReceived gets "from" and the other extras.
	public abstract class GcmListenerService : Service
	{
		public const string ActionReceive = "com.google.android.c2dm.intent.RECEIVE";
		protected GcmListenerService() { }
		public virtual void OnMessageReceived(string from, Bundle data) { }
		public virtual void OnDeletedMessages() { }
		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			if (intent?.Action == ActionReceive)
			{
				var data = intent.Extras ?? new Bundle();
				var from = data.GetString("from");
				data.Remove("from");
				OnMessageReceived(from, data);
			}
			return StartCommandResult.NotSticky;
		}
		// The host delivers a push message to the app's listener service.
		public static void Deliver(Type serviceType, string from, Bundle data)
		{
			var intent = new Intent(ActivityHost.Application, serviceType).SetAction(ActionReceive).PutExtra("from", from);
			if (data != null) intent.PutExtras(data);
			ActivityHost.Application.StartService(intent);
		}
	}
	public class GcmPubSub : Java.Lang.Object
	{
		static readonly GcmPubSub instance = new GcmPubSub();
		public static GcmPubSub GetInstance(Context context) => instance;
		public static List<string> Topics { get; } = new List<string>();
		/// <summary>
		/// Only an empty token is rejected, and the topic is just recorded in the shared Topics
		/// list; no server is contacted, unlike Play services.
		/// </summary>
		public virtual void Subscribe(string registrationToken, string topic, Bundle extras) { if (string.IsNullOrEmpty(registrationToken)) throw new Java.Lang.IllegalArgumentException("Invalid appInstanceToken"); lock (Topics) if (!Topics.Contains(topic)) Topics.Add(topic); }
		public virtual void Unsubscribe(string registrationToken, string topic) { lock (Topics) Topics.Remove(topic); }
	}
	public static class GoogleCloudMessaging { public const string InstanceIdScope = "GCM"; }
}

namespace Android.Gms.Gcm.Iid
{
	public abstract class InstanceIDListenerService : Service
	{
		public const string ActionInstanceId = "com.google.android.gms.iid.InstanceID";
		protected InstanceIDListenerService() { }
		public virtual void OnTokenRefresh() { }
		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			if (intent?.Action == ActionInstanceId) OnTokenRefresh();
			return StartCommandResult.NotSticky;
		}
	}
	// Tokens are "standin-token-<sender id>" unless the host sets Token.
	public class InstanceID : Java.Lang.Object
	{
		static readonly InstanceID instance = new InstanceID();
		public static string Token { get; set; }
		public static InstanceID GetInstance(Context context) => instance;
		/// <summary>
		/// A fixed id, where Play services gives each app instance its own.
		/// </summary>
		public virtual string Id => "standin-instance";
		public virtual string GetToken(string authorizedEntity, string scope, Bundle extras) => Token ?? "standin-token-" + authorizedEntity;
		public virtual string GetToken(string authorizedEntity, string scope) => GetToken(authorizedEntity, scope, null);
		/// <summary>
		/// Deleting does nothing here, so GetToken keeps returning the same token afterwards.
		/// </summary>
		public virtual void DeleteToken(string authorizedEntity, string scope) { }
		public virtual void DeleteInstanceID() { }
	}
}

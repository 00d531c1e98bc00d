/*
 * Wraps a Java FrameLayout subclass so C# code can create it and call its refresh-state, label and
 * text-color methods through JNI. Each Java method is mirrored by a virtual C# method that caches
 * its method ID, converts its arguments, and then calls the Java method. The call is virtual for a
 * plain instance and nonvirtual on the Java class for a managed subclass. Each method also has a
 * static n_ callback and a handler getter named in its Register attribute, so a Java call on a
 * managed subclass reaches the C# override. String arguments become Java local references, which a
 * finally block deletes once the call returns.
 */
using System;
using System.Text;

using Android.Runtime;


namespace Com.Dranerel.Pulltorefresh.Library.Internal {
	[global::Android.Runtime.Register ("com/dranerel/pulltorefresh/library/internal/LoadingLayout", DoNotGenerateAcw=true)]
	public class LoadingLayout : global::Android.Widget.FrameLayout {
		/// <summary>
		/// Cached Java class reference, filled by JNIEnv.FindClass on the first read of class_ref
		/// and reused after that; new hides the base wrapper's static field of the same name.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// Every method ID lookup in this class, including the constructor's, resolves against this
		/// class reference.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/dranerel/pulltorefresh/library/internal/LoadingLayout", ref java_class_handle);
			}
		}

		/// <summary>
		/// Java class whose implementation the nonvirtual calls below run when the instance is a
		/// managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Every method compares GetType() with this: equal means a plain LoadingLayout, and
		/// different means a managed subclass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (LoadingLayout); }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer decides whether this wrapper takes over
		/// ownership of javaReference.
		/// </summary>
		protected LoadingLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Constructor method ID, looked up on the first direct construction of a plain
		/// LoadingLayout and zero until then.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		/// <summary>
		/// Builds a new Java object from a context, an int and three strings; the base call with
		/// IntPtr.Zero leaves Handle empty so the body can create the Java object itself.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;ILjava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe LoadingLayout (global::Android.Content.Context p0, int p1, string p2, string p3, string p4) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means a Java object backs this wrapper, and creating
			// another one here would give two Java instances for one managed object.
			if (Handle != IntPtr.Zero)
				return;

			// The three strings become Java local references before the try, and the finally
			// deletes them whether or not construction succeeds.
			IntPtr native_p2 = JNIEnv.NewString (p2);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			IntPtr native_p4 = JNIEnv.NewString (p4);
			try {
				// Arguments are packed in the order of the JNI signature: Context, int, then the
				// three strings.
				JValue* __args = stackalloc JValue [5];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (native_p2);
				__args [3] = new JValue (native_p3);
				__args [4] = new JValue (native_p4);
				// For a managed subclass the runtime type is passed, so the Java class mapped to
				// that subclass is instantiated instead of plain LoadingLayout.
				if (GetType () != typeof (LoadingLayout)) {
					SetHandle (JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;ILjava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", __args), JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;ILjava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", __args);
				} else {
					if (id_ctor_Landroid_content_Context_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
						id_ctor_Landroid_content_Context_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;ILjava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
					// TransferLocalRef hands the new local reference to SetHandle, so the wrapper
					// owns it from here on.
					SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_, __args);
				}
			} finally {
				JNIEnv.DeleteLocalRef (native_p2);
				JNIEnv.DeleteLocalRef (native_p3);
				JNIEnv.DeleteLocalRef (native_p4);
			}
		}

		/// <summary>
		/// Delegate for n_PullToRefresh, built on the first request and reused for every later one.
		/// </summary>
		static Delegate cb_pullToRefresh;
		#pragma warning disable 0169
		/// <summary>
		/// Handler getter named in PullToRefresh's Register attribute; the runtime uses it when
		/// binding the Java method to managed code for a subclass.
		/// </summary>
		static Delegate GetPullToRefreshHandler ()
		{
			if (cb_pullToRefresh == null)
				cb_pullToRefresh = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_PullToRefresh);
			return cb_pullToRefresh;
		}

		/// <summary>
		/// Entry point for Java calls: finds the managed peer of native__this without taking
		/// ownership of the reference, then makes a virtual call so a C# override runs.
		/// </summary>
		static void n_PullToRefresh (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout __this = global::Java.Lang.Object.GetObject<global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PullToRefresh ();
		}
		#pragma warning restore 0169

		/// <summary>
		/// Method ID on class_ref, cached after the first call.
		/// </summary>
		static IntPtr id_pullToRefresh;
		[global::Android.Runtime.Register ("pullToRefresh", "()V", "GetPullToRefreshHandler")]
		public virtual unsafe void PullToRefresh ()
		{
			if (id_pullToRefresh == IntPtr.Zero)
				id_pullToRefresh = JNIEnv.GetMethodID (class_ref, "pullToRefresh", "()V");
			// A plain LoadingLayout gets a normal virtual Java call. A subclass gets a nonvirtual
			// call to the Java implementation, for example when its PullToRefresh override calls
			// base.PullToRefresh(). A virtual call there would re-enter n_PullToRefresh, run the
			// override again and recurse without end. The nonvirtual path looks up its method ID
			// on every call instead of caching it.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_pullToRefresh);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "pullToRefresh", "()V"));
		}

		/// <summary>
		/// Refreshing, ReleaseToRefresh and Reset below use the same callback, caching and dispatch
		/// steps as PullToRefresh, each against its own Java method name.
		/// </summary>
		static Delegate cb_refreshing;
		#pragma warning disable 0169
		static Delegate GetRefreshingHandler ()
		{
			if (cb_refreshing == null)
				cb_refreshing = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Refreshing);
			return cb_refreshing;
		}

		/// <summary>
		/// Java calls to refreshing arrive here and go to the managed peer's virtual Refreshing.
		/// </summary>
		static void n_Refreshing (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout __this = global::Java.Lang.Object.GetObject<global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Refreshing ();
		}
		#pragma warning restore 0169

		static IntPtr id_refreshing;
		[global::Android.Runtime.Register ("refreshing", "()V", "GetRefreshingHandler")]
		public virtual unsafe void Refreshing ()
		{
			if (id_refreshing == IntPtr.Zero)
				id_refreshing = JNIEnv.GetMethodID (class_ref, "refreshing", "()V");
			// Subclasses take the nonvirtual branch, so a base call from an override runs the Java
			// code rather than returning to n_Refreshing.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_refreshing);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "refreshing", "()V"));
		}

		static Delegate cb_releaseToRefresh;
		#pragma warning disable 0169
		static Delegate GetReleaseToRefreshHandler ()
		{
			if (cb_releaseToRefresh == null)
				cb_releaseToRefresh = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ReleaseToRefresh);
			return cb_releaseToRefresh;
		}

		/// <summary>
		/// Java calls to releaseToRefresh arrive here and reach any C# override through the virtual
		/// call.
		/// </summary>
		static void n_ReleaseToRefresh (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout __this = global::Java.Lang.Object.GetObject<global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ReleaseToRefresh ();
		}
		#pragma warning restore 0169

		static IntPtr id_releaseToRefresh;
		[global::Android.Runtime.Register ("releaseToRefresh", "()V", "GetReleaseToRefreshHandler")]
		public virtual unsafe void ReleaseToRefresh ()
		{
			if (id_releaseToRefresh == IntPtr.Zero)
				id_releaseToRefresh = JNIEnv.GetMethodID (class_ref, "releaseToRefresh", "()V");
			// Same split as PullToRefresh: a virtual call for a plain instance, and a nonvirtual
			// call for a subclass to avoid re-entering the override.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_releaseToRefresh);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "releaseToRefresh", "()V"));
		}

		static Delegate cb_reset;
		#pragma warning disable 0169
		static Delegate GetResetHandler ()
		{
			if (cb_reset == null)
				cb_reset = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Reset);
			return cb_reset;
		}

		/// <summary>
		/// Java calls to reset arrive here and go to the managed peer's virtual Reset.
		/// </summary>
		static void n_Reset (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout __this = global::Java.Lang.Object.GetObject<global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Reset ();
		}
		#pragma warning restore 0169

		static IntPtr id_reset;
		[global::Android.Runtime.Register ("reset", "()V", "GetResetHandler")]
		public virtual unsafe void Reset ()
		{
			if (id_reset == IntPtr.Zero)
				id_reset = JNIEnv.GetMethodID (class_ref, "reset", "()V");
			// A subclass's base.Reset() runs the Java implementation directly instead of bouncing
			// back through n_Reset.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_reset);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "reset", "()V"));
		}

		static Delegate cb_setPullLabel_Ljava_lang_String_;
		#pragma warning disable 0169
		static Delegate GetSetPullLabel_Ljava_lang_String_Handler ()
		{
			if (cb_setPullLabel_Ljava_lang_String_ == null)
				cb_setPullLabel_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPullLabel_Ljava_lang_String_);
			return cb_setPullLabel_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string to a managed string without taking ownership, because the
		/// reference belongs to the Java caller.
		/// </summary>
		static void n_SetPullLabel_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout __this = global::Java.Lang.Object.GetObject<global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetPullLabel (p0);
		}
		#pragma warning restore 0169

		static IntPtr id_setPullLabel_Ljava_lang_String_;
		[global::Android.Runtime.Register ("setPullLabel", "(Ljava/lang/String;)V", "GetSetPullLabel_Ljava_lang_String_Handler")]
		public virtual unsafe void SetPullLabel (string p0)
		{
			if (id_setPullLabel_Ljava_lang_String_ == IntPtr.Zero)
				id_setPullLabel_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setPullLabel", "(Ljava/lang/String;)V");
			// The label becomes a Java local reference, and the finally deletes it even when the
			// Java call throws, so repeated calls do not accumulate local references.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// A subclass gets the nonvirtual call, so an override of SetPullLabel that calls
				// the base method does not loop back through n_SetPullLabel_Ljava_lang_String_.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setPullLabel_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPullLabel", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_setRefreshingLabel_Ljava_lang_String_;
		#pragma warning disable 0169
		static Delegate GetSetRefreshingLabel_Ljava_lang_String_Handler ()
		{
			if (cb_setRefreshingLabel_Ljava_lang_String_ == null)
				cb_setRefreshingLabel_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetRefreshingLabel_Ljava_lang_String_);
			return cb_setRefreshingLabel_Ljava_lang_String_;
		}

		static void n_SetRefreshingLabel_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout __this = global::Java.Lang.Object.GetObject<global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// As with the pull label, the incoming Java string is read without taking ownership of
			// its reference.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetRefreshingLabel (p0);
		}
		#pragma warning restore 0169

		static IntPtr id_setRefreshingLabel_Ljava_lang_String_;
		[global::Android.Runtime.Register ("setRefreshingLabel", "(Ljava/lang/String;)V", "GetSetRefreshingLabel_Ljava_lang_String_Handler")]
		public virtual unsafe void SetRefreshingLabel (string p0)
		{
			if (id_setRefreshingLabel_Ljava_lang_String_ == IntPtr.Zero)
				id_setRefreshingLabel_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setRefreshingLabel", "(Ljava/lang/String;)V");
			// Local reference for the label, freed in the finally whatever the Java call does.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setRefreshingLabel_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setRefreshingLabel", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_setReleaseLabel_Ljava_lang_String_;
		#pragma warning disable 0169
		static Delegate GetSetReleaseLabel_Ljava_lang_String_Handler ()
		{
			if (cb_setReleaseLabel_Ljava_lang_String_ == null)
				cb_setReleaseLabel_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetReleaseLabel_Ljava_lang_String_);
			return cb_setReleaseLabel_Ljava_lang_String_;
		}

		static void n_SetReleaseLabel_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout __this = global::Java.Lang.Object.GetObject<global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java string reference stays owned by the caller; only a managed copy is passed
			// on.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetReleaseLabel (p0);
		}
		#pragma warning restore 0169

		static IntPtr id_setReleaseLabel_Ljava_lang_String_;
		[global::Android.Runtime.Register ("setReleaseLabel", "(Ljava/lang/String;)V", "GetSetReleaseLabel_Ljava_lang_String_Handler")]
		public virtual unsafe void SetReleaseLabel (string p0)
		{
			if (id_setReleaseLabel_Ljava_lang_String_ == IntPtr.Zero)
				id_setReleaseLabel_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setReleaseLabel", "(Ljava/lang/String;)V");
			// Same lifetime rule as the other label setters: create the local reference, make the
			// call, and delete the reference in the finally.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setReleaseLabel_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setReleaseLabel", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_setTextColor_I;
		#pragma warning disable 0169
		static Delegate GetSetTextColor_IHandler ()
		{
			if (cb_setTextColor_I == null)
				cb_setTextColor_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetTextColor_I);
			return cb_setTextColor_I;
		}

		/// <summary>
		/// The color arrives as a plain int, so only the peer lookup is needed before the virtual
		/// call.
		/// </summary>
		static void n_SetTextColor_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout __this = global::Java.Lang.Object.GetObject<global::Com.Dranerel.Pulltorefresh.Library.Internal.LoadingLayout> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetTextColor (p0);
		}
		#pragma warning restore 0169

		static IntPtr id_setTextColor_I;
		[global::Android.Runtime.Register ("setTextColor", "(I)V", "GetSetTextColor_IHandler")]
		public virtual unsafe void SetTextColor (int p0)
		{
			if (id_setTextColor_I == IntPtr.Zero)
				id_setTextColor_I = JNIEnv.GetMethodID (class_ref, "setTextColor", "(I)V");
			// An int fits directly in a JValue, so unlike the label setters no local reference is
			// made and no try/finally is needed.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Plain instances call virtually, and subclasses call the Java setTextColor
			// nonvirtually so an override can call its base without recursing.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setTextColor_I, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTextColor", "(I)V"), __args);
		}
	}
}

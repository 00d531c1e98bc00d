/*
 * Declares the managed form of a Java interface with two methods that each take an Android View.
 * The Register attributes tie the interface and each method to its Java name and JNI signature,
 * and name the invoker type and handler getters that connect Java and C# calls.
 */
using Android.Runtime;
using System;

namespace Com.Dranerel.Pulltorefresh.Library.Internal {
	[global::Android.Runtime.Register ("com/dranerel/pulltorefresh/library/internal/EmptyViewMethodAccessor", "", "Com.Dranerel.Pulltorefresh.Library.Internal.IEmptyViewMethodAccessorInvoker")]
	public interface IEmptyViewMethodAccessor : IJavaObject, IDisposable {
		[global::Android.Runtime.Register ("setEmptyViewExternal", "(Landroid/view/View;)V", "GetSetEmptyViewExternal_Landroid_view_View_Handler:Com.Dranerel.Pulltorefresh.Library.Internal.IEmptyViewMethodAccessorInvoker, pulltorefreshview")]
		void SetEmptyViewExternal (global::Android.Views.View p0);

		[global::Android.Runtime.Register ("setEmptyViewInternal", "(Landroid/view/View;)V", "GetSetEmptyViewInternal_Landroid_view_View_Handler:Com.Dranerel.Pulltorefresh.Library.Internal.IEmptyViewMethodAccessorInvoker, pulltorefreshview")]
		void SetEmptyViewInternal (global::Android.Views.View p0);
	}
}

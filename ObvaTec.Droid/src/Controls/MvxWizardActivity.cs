/*
 * Connects a wizard activity to MvvmCross data binding. The constructor creates a binding context
 * owned by the activity and hooks binding into its lifecycle events. DataContext and ViewModel
 * read and write through that context, and layout inflation also goes through it, so bindings in a
 * layout attach to the current view model.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Droid.UI.Measure.Base;
using ObvaTec.Droid.UI.Measure;
using ObvaTec.Droid.Utils;
using Object = Java.Lang.Object;

namespace ObvaTec.Droid.Controls
{
    public abstract class MvxWizardActivity : EventSourceWizardActivity, IMvxAndroidView
    {
        protected MvxWizardActivity()
        {
            // Created first, so DataContext, ViewModel and SetContentView always have a context to
            // use.
            BindingContext = new MvxAndroidBindingContext(this, this);
            this.AddEventListeners();
        }

        #region DataContext
        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }
        #endregion

        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            // Subclasses override OnViewModelSet to react once the new view model is already the
            // data context.
            set { DataContext = value; OnViewModelSet(); }
        }

        #region Activity

        public void MvxInternalStartActivityForResult(Intent intent, int requestCode)
        {
            base.StartActivityForResult(intent, requestCode);
        }

        public IMvxBindingContext BindingContext { get; set;}
        public override void SetContentView(int layoutResId)
        {
            var view = this.BindingInflate(layoutResId, null);
            SetContentView(view);
        }

        #endregion



        protected virtual void OnViewModelSet()
        {
        }
    }
}

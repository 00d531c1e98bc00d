/*
 * Gives a wizard step fragment a view model and data context that MvvmCross bindings can use. It
 * keeps its own copy of the data context so the value can be assigned before any binding context
 * exists.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.Droid.Fragging.Fragments.EventSource;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Droid.UI.Measure.Base;
using ObvaTec.Droid.UI.Measure;
using Object = Java.Lang.Object;

namespace ObvaTec.Droid.Controls
{
    public abstract class MvxWizardStep : EventSourceWizardStep, IMvxFragmentView
    {
        protected MvxWizardStep()
        {
        this.AddEventListeners();
        }

        public IMvxBindingContext BindingContext { get; set;}
        private object _dataContext;
        public object DataContext
        {
            get
            {
                return _dataContext;
            }
            set
            {
                _dataContext = value;
                // The binding context may still be null when the view model is assigned early. The
                // stored value is kept either way, so DataContext still returns it.
                if (BindingContext!=null)
                    BindingContext.DataContext = value;
            }
        }

        public virtual IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            set { DataContext = value; }
        }
    }
}

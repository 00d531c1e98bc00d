/*
 * Extends the generated form with baseline bindings: after the usual list bindings, each answer's
 * list is also bound to the BaseLineAutoFormModel property named after the answer's InternalName.
 * Multi-select lists go through a value converter looked up by name, while single-select lists
 * bind directly.
 */
using Android.App;
using Android.Content.PM;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.BindingContext;
using ObvaTec.Common.Utils.AutoForm;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid.Controls;

namespace ObvaTec.Droid.UI
{
	[Activity (Label = "", ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = false, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation)]			
	public class BaseFormActivityWithBaseLine : BaseFormActivity
	{
		public BaseFormViewModelWithBaseLine BaseFormViewModelWithBaseLine 
		{
			get
			{
				// The cast throws if the bound view model is not a BaseFormViewModelWithBaseLine.
				return (BaseFormViewModelWithBaseLine)this.ViewModel;
			}
		}

		protected override void IncludeBindings(Answer answer, MvxCheckedListView listView)
		{
			// Base bindings first, so items, click handling and choice mode are in place before
			// the baseline selection is bound.
			base.IncludeBindings (answer, listView);
			var bindingSet = this.CreateBindingSet<BaseFormActivityWithBaseLine, BaseFormViewModelWithBaseLine>();

			if (answer.MultiSelect) {
				// The converter is found by name: with InternalName "Pain" the lookup uses
				// "PainBaseLine" and the path is "BaseLineAutoFormModel.Pain".
				var converter = MvxSingleton<IMvxBindingSingletonCache>.Instance.ValueConverterLookup.Find(answer.InternalName + "BaseLine");
				bindingSet.Bind (listView).For(x => x.SelectedMultiBaseLine).To("BaseLineAutoFormModel." + answer.InternalName).WithConversion(converter);
			} else {
				bindingSet.Bind (listView).For(x => x.SelectedBaseLine).To("BaseLineAutoFormModel." + answer.InternalName);
			}

			bindingSet.Apply ();
		}
	}
}

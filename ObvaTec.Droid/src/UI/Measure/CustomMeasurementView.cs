/*
 * Measurement wizard activity whose steps come from the view model's Steps list, each turned into
 * a GeneralMeasureStep in one WizardFlow. Blood pressure and weight steps also get manual-entry
 * dialogs, which write back through small dialog view models. Confirm and error messages from the
 * main view model go to the alerts in the base class. The file also adds abstract wizard activity
 * and wizard step bases. These raise the IMvxEventSourceActivity and IMvxEventSourceFragment
 * events around the Android lifecycle calls, so listeners of those interfaces can follow the
 * wizard's lifecycle.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Droid.Views;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.Droid.Fragging.Fragments.EventSource;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.ViewModels.Health;
using ObvaTec.Common.ViewModels.Questions;
using ObvaTec.Droid.Controls;
using ObvaTec.Droid.UI.Health;
using ObvaTec.Droid.UI.Measure;
using ObvaTec.Droid.UI.Measure.Base;
using ObvaTec.Droid.UI.Utils;
using System.Resources;
using ObvaTec.Common.Services;

namespace ObvaTec.Droid.UI.Measure
{
	[MvxViewFor(typeof(CustomMeasurementViewModel))]
	[Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar",
		ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class CustomMeasurementView : BaseMeasureWizard
	{
		/// <summary>
		/// Subscription tokens are kept in fields so the weak subscriptions last as long as the
		/// activity.
		/// </summary>
		private IDisposable _errorSubscribe;
        private IDisposable _confirmSubscribe;

		private IDisposable _bloodPressureManualInputInteractionSubscription;
		private IDisposable _weightManualInputInteractionSubscription;

		/// <summary>
		/// These are set during OnSetup to the step view models of these exact types. The
		/// manual-input handlers read them when building their dialogs.
		/// </summary>
		private BloodPressureViewModel BloodPressureViewModel;
		private WeightViewModel WeightViewModel;
        
		protected CustomMeasurementViewModel CustomMeasurementViewModel
		{
			get { return (CustomMeasurementViewModel)ViewModel; }
		}

		protected override void OnCreate(Bundle bundle)
		{
			// The layout must be chosen before base.OnCreate, which passes _layoutId to
			// SetContentView.
			if (this.IsPhone())
			{
				_layoutId = Resource.Layout.screen_measure_portrait;
			}
			else
			{
				_layoutId = Resource.Layout.screen_measure_landscape;
			}

			base.OnCreate(bundle);
		    
            _confirmSubscribe = CustomMeasurementViewModel.ConfirmInteraction.WeakSubscribe(HandleConfirm);
            _errorSubscribe = CustomMeasurementViewModel.ErrorInteraction.WeakSubscribe(HandleError);
		}

		public override void OnBackPressed()
		{
			// Back is ignored while the view model is submitting or authenticating, so the user
			// cannot leave partway through that work.
			if (CustomMeasurementViewModel.IsSubmittingOrAuthenticating) return;

			base.OnBackPressed();
		}

		public override void OnSetup(WizardFlow flow)
		{
			// The incoming flow argument is replaced by the one built here. Steps are added in the
			// order of Steps, so wizard step indexes line up with the view model indexes used by
			// the SelectedStepIndex binding.
			WizardFlow.Builder builder = new WizardFlow.Builder().SetActivity(this).SetContainerId(Resource.Id.step_container);

			foreach (BaseStepViewModel q in CustomMeasurementViewModel.Steps)
			{
				builder.AddStep(GeneralMeasureStep.NewInstance(q));

                // GetType equality matches only these exact classes, not subclasses. If Steps
                // holds two of the same type, the later one replaces the earlier field and
                // subscription.
                if (q.GetType() == typeof(BloodPressureViewModel))
				{
					BloodPressureViewModel = ((BloodPressureViewModel)q);
					_bloodPressureManualInputInteractionSubscription = BloodPressureViewModel.ManualInputInteraction.WeakSubscribe(ShowManualBloodPressureInputView);
				}
				else
				if (q.GetType() == typeof(WeightViewModel))
				{
					WeightViewModel = ((WeightViewModel)q);
					_weightManualInputInteractionSubscription = WeightViewModel.ManualInputInteraction.WeakSubscribe(ShowManualWeightInputView);
				}

			}

			flow = builder.Create();
			
			base.OnSetup(flow);
		}

		private void ShowManualBloodPressureInputView(object sender, EventArgs eventArgs)
		{
			// The dialog's inputs are seeded from the Sys, Dia and Pulse of a DialogViewModel
			// built over BloodPressureViewModel.
			var dialog = new DialogViewModel(BloodPressureViewModel);
			// On OK the three entered values are copied into the dialog view model before
			// OKCommand runs, so the command sees them. The delegate returns true to BloodDialog
			// on every OK.
			Func<int, int, int, bool> okClicked = (p, q, r) =>
				{
					dialog.Sys = p;
					dialog.Dia = q;
					dialog.Pulse = r;
					dialog.OKCommand.Execute(null);
					return true;
				};

			var bloodDialog = new BloodDialog(this, "ManualBloodTextTitle".Local(), string.Empty, "Ok".Local(), "Cancel".Local(), okClicked, dialog.Sys, dialog.Dia, dialog.Pulse, 20, 280, 20, 280, 30, 220);
			bloodDialog.Show();
		}

		private void ShowManualWeightInputView(object sender, EventArgs eventArgs)
		{
			// The dialog starts from the Weight of a WeightDialogViewModel built over
			// WeightViewModel.
			var dialog = new WeightDialogViewModel(WeightViewModel);
			// On OK the entered text is stored as Reading before OKCommand runs, so the command
			// sees the new value.
			Func<string, bool> okClicked = p =>
				{
					dialog.Reading = p;
					dialog.OKCommand.Execute(null);
					return true;
				};
			var weightDialog = new WeightDialog(this, "ManualWeightTextTitle".Local(), string.Empty, "Ok".Local(), "Cancel".Local(), okClicked, dialog.Weight, 0.1f, 400f);
			weightDialog.Show();
		}
	}

    /// <summary>
    /// Adapts WizardActivity to IMvxEventSourceActivity by raising the matching event in each
    /// lifecycle override. Start, Restart, Resume, NewIntent and CreateCalled are raised after the
    /// base call. Pause, Stop, Destroy, SaveInstanceState, StartActivityForResult and
    /// ActivityResult are raised before it.
    /// </summary>
    public abstract class EventSourceWizardActivity : WizardActivity, IMvxEventSourceActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // CreateWillBeCalled fires before base.OnCreate so listeners can act before setup.
            // CreateCalled fires once setup is done.
            this.Raise(CreateWillBeCalled, bundle);
            base.OnCreate(bundle);
            this.Raise(CreateCalled, bundle);
        }

        protected override void OnDestroy()
        {
            this.Raise(DestroyCalled);
            base.OnDestroy();
        }

        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
            this.Raise(NewIntentCalled, intent);
        }

        protected override void OnResume()
        {
            base.OnResume();
            this.Raise(ResumeCalled);
        }

        protected override void OnPause()
        {
            this.Raise(PauseCalled);
            base.OnPause();
        }

        protected override void OnStart()
        {
            base.OnStart();
            this.Raise(StartCalled);
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            this.Raise(RestartCalled);
        }

        protected override void OnStop()
        {
            this.Raise(StopCalled);
            base.OnStop();
        }

        public override void StartActivityForResult(Android.Content.Intent intent, int requestCode)
        {
            this.Raise(StartActivityForResultCalled, new Cirrious.CrossCore.Droid.Views.MvxStartActivityForResultParameters(intent, requestCode));
            base.StartActivityForResult(intent, requestCode);
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            this.Raise(ActivityResultCalled,
                       new Cirrious.CrossCore.Droid.Views.MvxActivityResultParameters(requestCode, resultCode, data));
            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            this.Raise(SaveInstanceStateCalled, outState);
            base.OnSaveInstanceState(outState);
        }

        protected override void Dispose(bool disposing)
        {
            // DisposeCalled is raised only for explicit disposal, not when disposing is false
            // during finalization.
            if (disposing)
            {
                this.Raise(DisposeCalled);
            }
            base.Dispose(disposing);
        }

        public event EventHandler DisposeCalled;

        public event EventHandler<Cirrious.CrossCore.Core.MvxValueEventArgs<Bundle>> CreateWillBeCalled;

        public event EventHandler<Cirrious.CrossCore.Core.MvxValueEventArgs<Bundle>> CreateCalled;

        public event EventHandler DestroyCalled;

        public event EventHandler<Cirrious.CrossCore.Core.MvxValueEventArgs<Android.Content.Intent>> NewIntentCalled;

        public event EventHandler ResumeCalled;

        public event EventHandler PauseCalled;

        public event EventHandler StartCalled;

        public event EventHandler RestartCalled;

        public event EventHandler StopCalled;

        public event EventHandler<Cirrious.CrossCore.Core.MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;

        public event EventHandler<Cirrious.CrossCore.Core.MvxValueEventArgs<Cirrious.CrossCore.Droid.Views.MvxStartActivityForResultParameters>> StartActivityForResultCalled;

        public event EventHandler<Cirrious.CrossCore.Core.MvxValueEventArgs<Cirrious.CrossCore.Droid.Views.MvxActivityResultParameters>> ActivityResultCalled;

    }

    /// <summary>
    /// Fragment counterpart for wizard steps, implementing IMvxEventSourceFragment. In this class
    /// AttachCalled, CreateViewCalled, DestroyViewCalled and DisposeCalled are raised, each before
    /// the base call.
    /// </summary>
    public abstract class EventSourceWizardStep : WizardStep, IMvxEventSourceFragment
    {
        public event EventHandler<MvxValueEventArgs<Android.App.Activity>> AttachCalled;
        public event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;
        public event EventHandler<MvxValueEventArgs<Cirrious.MvvmCross.Droid.Fragging.MvxCreateViewParameters>>
            CreateViewCalled;
        public event EventHandler<MvxValueEventArgs<Bundle>> CreateWillBeCalled;
        public event EventHandler DestroyCalled;
        public event EventHandler DestroyViewCalled;
        public event EventHandler DetachCalled;
        public event EventHandler PauseCalled;
        public event EventHandler ResumeCalled;
        public event EventHandler<MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;
        public event EventHandler StartCalled;
        public event EventHandler StopCalled;

        public event EventHandler DisposeCalled;

        public override void OnAttach(Android.App.Activity activity)
        {
            this.Raise(AttachCalled, activity);
            base.OnAttach(activity);
            InstanceEvents();
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater,
                                                         Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            // Listeners get the inflater, container and saved state before base.OnCreateView
            // builds the view.
            this.Raise(CreateViewCalled,
                       new Cirrious.MvvmCross.Droid.Fragging.MvxCreateViewParameters(inflater, container,
                                                                       savedInstanceState));
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnDestroyView()
        {
            this.Raise(DestroyViewCalled);
            base.OnDestroyView();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Raise(DisposeCalled);
            }
            base.Dispose(disposing);
        }

        private void InstanceEvents()
        {

        }
    }
}

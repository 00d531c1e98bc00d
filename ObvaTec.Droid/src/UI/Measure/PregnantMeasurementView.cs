/*
 * Measurement wizard for PregnantMeasureViewModel. It picks a phone or tablet layout before the
 * base OnCreate runs, builds one GeneralMeasureStep for each step of the view model in OnSetup,
 * and subscribes to the view model's error and confirm interactions. The blood pressure step's
 * manual input request opens a BloodDialog whose values are written back through a
 * DialogViewModel.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.ViewModels.Questions;
using ObvaTec.Common.ViewModels.Health;
using ObvaTec.Droid.UI.Health;
using ObvaTec.Droid.Controls;
using ObvaTec.Common.Services;
using ObvaTec.Common.Interaction;
using ObvaTec.Droid.UI.Measure.Base;

namespace ObvaTec.Droid.UI.Measure
{
    [MvxViewFor(typeof(PregnantMeasureViewModel))]
    [Activity(Label = "Fensabex Care",
    Theme = "@android:style/Theme.Black.NoTitleBar",
        ConfigurationChanges =
            ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PregnantMeasurementView : BaseMeasureWizard
    {
        /// <summary>
        /// These are kept in fields because a weak subscription lasts only while its returned token
        /// is referenced.
        /// </summary>
        private IDisposable _errorSubscribe;
        private IDisposable _confirmSubscribe;
        private IDisposable _bloodPressureManualInputInteractionSubscription;
        private BloodPressureViewModel BloodPressureViewModel;

        protected PregnantMeasureViewModel PregnantMeasureViewModel
        {
            get { return (PregnantMeasureViewModel)ViewModel; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            if (this.IsPhone())
            {
                _layoutId = Resource.Layout.wizard_measure_pregnant;
            }
            else
            {
                _layoutId = Resource.Layout.wizard_measure_pregnant_tablet;
            }
            base.OnCreate(bundle);

            _errorSubscribe = PregnantMeasureViewModel.ErrorInteraction.WeakSubscribe(HandleError);
            _confirmSubscribe = PregnantMeasureViewModel.ConfirmInteraction.WeakSubscribe(HandleConfirm);
        }

        public override void OnSetup(WizardFlow flow)
        {
            // The activity is set before the steps are added, because AddStep throws without it.
            var builder = new WizardFlow.Builder().SetActivity(this).SetContainerId(Resource.Id.contentView);
            foreach (var s in PregnantMeasureViewModel.Steps)
            {
                // The type must match exactly, so subclasses of BloodPressureViewModel are not
                // picked up. If several steps match, the last one is used for the dialog.
                if (s.GetType() == typeof(BloodPressureViewModel))
                {
                    BloodPressureViewModel = (BloodPressureViewModel)s;
                    _bloodPressureManualInputInteractionSubscription =
                        BloodPressureViewModel.ManualInputInteraction.WeakSubscribe(ShowManualBloodPressureInputView);
                }
                builder.AddStep(GeneralMeasureStep.NewInstance(s));
            }
            // The flow is passed to base.OnSetup, which stores it for CreateWizard.
            flow = builder.Create();
            base.OnSetup(flow);
        }

        public override void OnBackPressed()
        {
            // Back does nothing while the view model reports that a submission or authentication
            // is in progress.
            if (PregnantMeasureViewModel.IsSubmittingOrAuthenticating)
            {
                return;
            }
            base.OnBackPressed();
        }

        private void ShowManualBloodPressureInputView(object sender, EventArgs eventArgs)
        {
            // The dialog starts from the view model's current systolic, diastolic and pulse
            // values. The allowed ranges passed below are 20–280 for systolic, 20–280 for
            // diastolic and 30–220 for pulse.
            var dialogViewModel = new DialogViewModel(BloodPressureViewModel);
            new BloodDialog(this,
                "ManualBloodTextTitle".Local(),
                string.Empty,
                "Ok".Local(),
                "Cancel".Local(),
                (sys, dia, pul) =>
                {
                    // On OK the three values are copied into the dialog view model before its
                    // OKCommand runs; the callback always returns true.
                    dialogViewModel.Sys = sys;
                    dialogViewModel.Dia = dia;
                    dialogViewModel.Pulse = pul;
                    dialogViewModel.OKCommand.Execute();
                    return true;
                },
                dialogViewModel.Sys, dialogViewModel.Dia, dialogViewModel.Pulse,
                20, 280,
                20, 280,
                30, 220)
                .Show();
        }
    }
}

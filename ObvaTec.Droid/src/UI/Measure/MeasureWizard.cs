/*
 * Hosts the measurement wizard for a MeasureViewModel. It picks a phone or tablet layout and
 * subscribes error and confirm interactions to HandleError and HandleConfirm. It builds a wizard
 * flow with one GeneralMeasureStep per step view model, in order, and ignores the back button
 * while submitting or authenticating.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.ViewModels.Questions;
using ObvaTec.Droid.UI.Measure.Base;
using System;

namespace ObvaTec.Droid.UI.Measure
{
    [MvxViewForAttribute(typeof(MeasureViewModel))]
    [Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
    public class MeasureWizard : BaseMeasureWizard
    {
        #region Interactions
        private IDisposable _errorSubscribe, _confirmSubscribe;
        #endregion

        protected MeasureViewModel MeasureViewModel
        {
            get
            {
                return (MeasureViewModel)base.ViewModel;
            }
        }


        protected override void OnCreate(Bundle bundle)
        {
            // The layout id is chosen before base.OnCreate runs, so it is already set during base
            // creation.
            if (this.IsPhone())
                _layoutId = Resource.Layout.activity_measure_wizard;
            else
                _layoutId = Resource.Layout.activity_measure_wizard_tablet;

            base.OnCreate(bundle);

            _errorSubscribe = MeasureViewModel.ErrorInteraction.WeakSubscribe<ErrorMessage>(HandleError);
            _confirmSubscribe = MeasureViewModel.ConfirmInteraction.WeakSubscribe<ConfirmMessage>(HandleConfirm);
        }

        public override void OnSetup(WizardFlow flow)
        {
            var flowBuilder = new WizardFlow.Builder()
                .SetActivity(this)
                .SetContainerId(Resource.Id.contentLayout);

            // Step order follows MeasureViewModel.Steps; a step of an unsupported type makes
            // NewInstance throw.
            foreach (var stepModel in MeasureViewModel.Steps)
            {
                flowBuilder.AddStep(GeneralMeasureStep.NewInstance(stepModel));
            }

            // The incoming parameter is replaced by the newly built flow before it is passed to
            // the base.
            flow = flowBuilder.Create();
            base.OnSetup(flow);
        }

        public override void OnBackPressed()
        {
            // Back presses are dropped instead of leaving the wizard mid-submission.
            if (MeasureViewModel.IsSubmittingOrAuthenticating)
                return;
            base.OnBackPressed();
        }


    }
}

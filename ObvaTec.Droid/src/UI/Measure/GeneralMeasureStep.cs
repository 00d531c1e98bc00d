/*
 * Builds one measurement wizard step for any supported step view model. LookupResourceId maps the
 * view model's type to a layout, choosing phone or tablet variants for question and yes/no steps,
 * and throws for unknown types. For Nonin or Zephyr view models the step subscribes to the
 * manual-input interaction and answers it with the matching dialog fragment. On resume, a
 * temperature step pushes the current temperature into its slider.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.Exceptions;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.BluetoothPlugin.Devices;
using ObvaTec.BluetoothPlugin.Devices.Nonin;
using ObvaTec.BluetoothPlugin.Devices.Zephyr;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Services;
using ObvaTec.Common.ViewModels.Health;
using ObvaTec.Common.ViewModels.Questions;
using ObvaTec.Droid.UI.Measure.Base;
using ObvaTec.Droid.Utils;
using ObvaTec.Droid.ValueConverters;
using System;
using System.Globalization;

namespace ObvaTec.Droid.UI.Measure
{
    public class GeneralMeasureStep : BaseWizardStep
    {
        #region Private interactions
        /// <summary>
        /// A single token is enough because each step subscribes to at most one interaction. It is
        /// kept so the weak subscription stays alive while the step exists.
        /// </summary>
        private IDisposable _manualInputInteractionSubscription;
        #endregion

        protected GeneralMeasureStep()
        {

        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Passes the looked-up layout to the base and sets IsStandAlone to false. NewInstance uses
        /// the parameterless constructor instead and leaves IsStandAlone as it is.
        /// </summary>
        protected GeneralMeasureStep(BaseStepViewModel viewModel)
            : base(viewModel, LookupResourceId(viewModel))
        {
            viewModel.IsStandAlone = false;

            if (viewModel is NoninViewModel)
                _manualInputInteractionSubscription = ((NoninViewModel) viewModel).ManualInputInteraction.WeakSubscribe(DoNoninManualInput);
            if (viewModel is ZephyrViewModel)
                _manualInputInteractionSubscription = ((ZephyrViewModel)viewModel).ManualInputInteraction.WeakSubscribe(DoZephyrManualInput);
        }

        public static GeneralMeasureStep NewInstance(BaseStepViewModel viewModel)
        {
            // The object initializer sets LayoutId and ViewModel after the parameterless
            // constructor has run. Init must therefore follow it, because it reads ViewModel to
            // choose which interaction to subscribe to.
            var step = new GeneralMeasureStep
            {
                LayoutId = LookupResourceId(viewModel),
                ViewModel = viewModel,
            };
            step.Init();

            return step;
        }

        /// <summary>
        /// Subscribes the same way the view-model constructor does; view models of any other type
        /// get no subscription.
        /// </summary>
        private void Init()
        {
            if (ViewModel is NoninViewModel)
                _manualInputInteractionSubscription = ((NoninViewModel)ViewModel).ManualInputInteraction.WeakSubscribe(DoNoninManualInput);
            if (ViewModel is ZephyrViewModel)
                _manualInputInteractionSubscription = ((ZephyrViewModel)ViewModel).ManualInputInteraction.WeakSubscribe(DoZephyrManualInput);
        }

        /// <summary>
        /// Checks run top to bottom and the first matching type wins. Nonin, Zephyr, temperature,
        /// blood pressure and weight steps use one layout each, while the question steps pick a
        /// phone or tablet variant from DroidUtils.isPhone.
        /// </summary>
        private static int LookupResourceId(BaseStepViewModel viewModel)
        {
            if (viewModel is NoninViewModel)
                return Resource.Layout.view_measure_heartrate;
            if (viewModel is ZephyrViewModel)
                return Resource.Layout.view_measure_fev1;
            if (viewModel is TemperatureViewModel)
                return Resource.Layout.view_measure_temperature;
            if (viewModel is IncreaseInBreathViewModel)
            {
                if (DroidUtils.isPhone())
                    return Resource.Layout.view_breath_question;
                else
                    return Resource.Layout.view_breath_question_tablet;
            }
            if (viewModel is IncreaseInCoughViewModel)
            {
                if (DroidUtils.isPhone())
                    return Resource.Layout.view_cough_question;
                else
                    return Resource.Layout.view_cough_question_tablet;
            }
            if (viewModel is ColorSpitViewModel)
            {
                if (DroidUtils.isPhone())
                    return Resource.Layout.view_spit_question;
                else
                    return Resource.Layout.view_spit_question_tablet;
            }
            if (viewModel is AbdominalPainQuestionViewModel)
            {
                if (DroidUtils.isPhone())
                    return Resource.Layout.view_pain_question;
                else
                    return Resource.Layout.view_pain_question_tablet;
            }
            if (viewModel is HeadacheQuestionViewModel)
            {
                if (DroidUtils.isPhone())
                    return Resource.Layout.view_headache_question;
                else
                    return Resource.Layout.view_headache_question_tablet;
            }
            if (viewModel is SightImpairmentsQuestionViewModel)
            {
                if (DroidUtils.isPhone())
                    return Resource.Layout.view_sight_question;
                else
                    return Resource.Layout.view_sight_question_tablet;
            }
            if (viewModel is DoYouFeelLifeQuestionViewModel)
            {
                if (DroidUtils.isPhone())
                    return Resource.Layout.view_feel_worse_question;
                else
                    return Resource.Layout.view_feel_worse_question_tablet;
            }
            if (viewModel is BloodPressureViewModel)
                return Resource.Layout.fragment_healthdata_bloodpressure;
            if (viewModel is WeightViewModel)
                return Resource.Layout.fragment_healthdata_weight;
            // The site's own wizards build plain yes/no steps too (CustomMeasurementsService.GetStepsViewModels).
            if (viewModel is YesNoAndCommentViewModel)
                return DroidUtils.isPhone() ? Resource.Layout.measure_yesnocomment : Resource.Layout.measure_yesnocomment_tablet;
            // Reached only when YesNoAndCommentViewModel did not match, so a view model of both
            // types gets the comment layout.
            if (viewModel is YesNoViewModel)
                return DroidUtils.isPhone() ? Resource.Layout.measure_yesno : Resource.Layout.measure_yesno_tablet;
            // Any unlisted type throws here, so each new step view model type needs its own branch
            // above.
            throw new MvxException("Unknown ViewModel type {0}", viewModel.GetType().Name);
        }

        void DoNoninManualInput(object sender, EventArgs eventArgs)
        {
            // Built with the hosting activity as context; the localized title also serves as the
            // fragment manager tag.
            var dialog = new NoninDialogFragment(Activity, (NoninViewModel) ViewModel);
            dialog.Show(Activity.SupportFragmentManager, LanguageExtensions.Local("ManualNoninTextTitle"));
        }
        void DoZephyrManualInput(object sender, EventArgs e)
        {
            var dialog = new ZephyrDialogFragment(Activity, (ZephyrViewModel)ViewModel);
            dialog.Show(Activity.SupportFragmentManager, LanguageExtensions.Local("ManualZephyrTextTitle"));
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, so the slider is re-synced each time the step comes back into
            // view.
            HackForceTemperatureSliderToUpdate();
        }

        private void HackForceTemperatureSliderToUpdate()
        {
            // Other step types return unchanged, as does a temperature layout that has no
            // sbTemperature slider.
            var viewModel = ViewModel as TemperatureViewModel;
            if (viewModel != null)
            {
                var slider = View.FindViewById<SeekBar>(Resource.Id.sbTemperature);
                if (slider != null)
                {
                    var valueConverter = new TemperatureSliderConvertValueConverter();
                    // The converter turns the view model's temperature into slider progress. Its
                    // object result is cast to int, so it must be a boxed int.
                    slider.Progress = (int) valueConverter.Convert(viewModel.Temperature, typeof (int), null, CultureInfo.CurrentUICulture);
                }
            }
        }
    }
}

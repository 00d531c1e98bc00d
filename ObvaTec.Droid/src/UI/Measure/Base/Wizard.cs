/*
 * Runs a multi-step wizard in which each step is a support Fragment shown in one container. A
 * WizardActivity subclass overrides OnSetup, builds a WizardFlow with WizardFlow.Builder and
 * passes it to base.OnSetup; CreateWizard then wraps it in a Wizard. The builder registers the
 * activity as each step's state listener. When a step calls Done or Abort, the resulting state
 * change reaches OnStepStateChanged, which moves forward, finishes the wizard, goes back or closes
 * the activity. The current step index is saved with the instance state and restored on
 * recreation.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Support.V4.App;

namespace ObvaTec.Droid.UI.Measure.Base
{
    public class Wizard
    {
        /// <summary>
        /// Index into flow.Steps; it starts at 0, the first step.
        /// </summary>
        private int currentStep;
        private FragmentManager fragmentManager;
        private WizardFlow flow;
        private int fragmentContainerId;

        public Wizard(WizardFlow wizardFlow)
        {
            flow = wizardFlow;
            fragmentContainerId = wizardFlow.FragmentContainerId;
            fragmentManager = flow.Context.SupportFragmentManager;
            var f = fragmentManager.FindFragmentById(fragmentContainerId);
            // After a recreation the fragment manager has already restored the shown fragment into
            // the container, so a fragment is added only when the container is empty, which avoids
            // a second copy.
            if (f == null)
            {
                // Adding first fragment
                fragmentManager.BeginTransaction().Add(fragmentContainerId, GetCurrentStep()).Commit();
                // Marking the step RUNNING notifies the listener, but OnStepStateChanged ignores
                // RUNNING, so this only records state.
                GetCurrentStep().State = WizardStep.STATE_RUNNING;
            }
        }

        public bool IsLastStep()
        {
            // With 3 steps, the last index is 2, so this is true only when currentStep is 2.
            return currentStep == flow.Steps.Count - 1;
        }

        public bool IsFirstStep()
        {
            return currentStep == 0;
        }

        /// <summary>
        /// There is no upper bound check, so callers must not be on the last step; StepCompleted
        /// checks IsLastStep first. Each call pushes a back stack entry, which Back later pops.
        /// </summary>
        public void Next()
        {
            currentStep = currentStep + 1;
            // Replacing the fragment and adding this operation to the Fragment's backstack
            fragmentManager.BeginTransaction().Replace(fragmentContainerId, GetCurrentStep()).AddToBackStack(null)
                .Commit();
            GetCurrentStep().State = WizardStep.STATE_RUNNING;
        }

        public void Back()
        {
            // On the first step this does nothing. Otherwise the step being left goes back to
            // PENDING, so a later visit changes its state again, and popping the back stack shows
            // the previous fragment.
            if (currentStep > 0)
            {
                GetCurrentStep().State = WizardStep.STATE_PENDING;
                currentStep = currentStep - 1;
                fragmentManager.PopBackStack();
                GetCurrentStep().State = WizardStep.STATE_RUNNING;
            }
        }

        public WizardStep GetCurrentStep()
        {
            return flow.Steps[currentStep];
        }

        public WizardStep GetStepAtId(int id)
        {
            // Indexes the step list directly, so an id outside 0..Count-1 throws.
            return flow.Steps[id];
        }

        public int CurrentStepId
        {
            get
            {
                return currentStep;
            }
            // Used to restore a saved index: every step is reset to PENDING, which the listener
            // ignores, and then the chosen step replaces the shown fragment with a new back stack
            // entry.
            set
            {
                foreach (WizardStep s in flow.Steps)
                {
                    s.State = WizardStep.STATE_PENDING;
                }
                currentStep = value;
                // Replacing the fragment and adding this operation to the Fragment's backstack
                fragmentManager.BeginTransaction().Replace(fragmentContainerId, GetCurrentStep()).AddToBackStack(null)
                    .Commit();
                GetCurrentStep().State = WizardStep.STATE_RUNNING;
            }
        }
    }

    public abstract class WizardActivity : FragmentActivity, WizardStep.IOnStepStateChangedListener
    {
        /// <summary>
        /// Bundle key under which the current step index is saved.
        /// </summary>
        private static string WIZARD_LAST_STEP = "WizardActivity#WIZARD_LAST_STEP";
        private WizardFlow flow;
        private Wizard wizard;

        protected void CreateWizard(Bundle savedInstanceState)
        {
            // The field is still null on this call; an override is expected to build the flow and
            // store it through base.OnSetup, and an exception is thrown if it does not.
            OnSetup(flow);
            if (flow == null)
            {
                throw new System.ArgumentException(
                    "Error setting up the Wizard's flow. You must override WizardActivity#onSetup and use WizardFlow.Builder to create the Wizard's flow followed by WizardActivity#super.onSetup(flow)");
            }
            wizard = new Wizard(flow);
            if (savedInstanceState != null)
            {
                // Jumps straight to the step that was current when the state was saved.
                wizard.CurrentStepId = savedInstanceState.GetInt(WIZARD_LAST_STEP);
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutInt(WIZARD_LAST_STEP, wizard.CurrentStepId);
        }

        public override bool OnKeyDown(Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
        {
            // The hardware Back key aborts the current step instead of doing the default action,
            // which leads through OnStepStateChanged to StepAborted.
            if (keyCode == Android.Views.Keycode.Back)
            {
                wizard.GetCurrentStep().Abort();
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }

        public void OnStepStateChanged(WizardStep step)
        {
            // Only COMPLETED and ABORTED cause navigation; PENDING and RUNNING changes are
            // ignored.
            switch (step.State)
            {
                case WizardStep.STATE_COMPLETED:
                    // Step completed
                    StepCompleted();
                    break;
                case WizardStep.STATE_ABORTED:
                    StepAborted();
                    break;
            }
        }

        public virtual void OnSetup(WizardFlow flow)
        {
            this.flow = flow;
        }

        public Wizard Wizard
        {
            get
            {
                return wizard;
            }
        }

        /// <summary>
        /// Called when the last step completes; the default does nothing and the activity stays
        /// open.
        /// </summary>
        public virtual void OnWizardDone()
        {

        }

        public void StepCompleted()
        {
            if (!wizard.IsLastStep())
            {
                wizard.Next();
                return;
            }
            OnWizardDone();
        }

        /// <summary>
        /// Aborting the first step closes the activity; aborting any later step returns to the
        /// previous one.
        /// </summary>
        public void StepAborted()
        {
            if (wizard.IsFirstStep())
            {
                Finish();
                return;
            }

            wizard.Back();
        }
    }

    /// <summary>
    /// Holds the steps, the container id and the activity; its constructor is private, so instances
    /// come only from Builder.Create.
    /// </summary>
    public class WizardFlow
    {
        private List<WizardStep> steps;
        private int fragmentContainerId;
        private FragmentActivity context;

        private WizardFlow(List<WizardStep> steps, int fragmentContainerId, FragmentActivity activity)
        {
            this.steps = steps;
            this.fragmentContainerId = fragmentContainerId;
            this.context = activity;

        }

        public List<WizardStep> Steps
        {
            get { return steps; }
        }

        public int FragmentContainerId
        {
            get { return fragmentContainerId; }
        }

        public FragmentActivity Context
        {
            get { return context; }
        }

        public class Builder
        {
            private List<WizardStep> wizardSteps;
            private int containerId;
            private WizardActivity activity;
            /// <summary>
            /// Becomes true once both the activity and a container id other than -1 are set, in
            /// either order, and AddStep also sets it.
            /// </summary>
            private bool valid;

            public Builder()
            {
                wizardSteps = new List<WizardStep>();
                valid = false;
                activity = null;
                containerId = -1;
            }

            public Builder SetContainerId(int fragmentContainerId)
            {
                containerId = fragmentContainerId;
                valid = activity != null;
                return this;
            }

            public Builder SetActivity(WizardActivity activity)
            {
                this.activity = activity;
                valid = containerId != -1;
                return this;
            }

            public Builder AddStep(WizardStep step)
            {
                if (activity == null)
                {
                    valid = false;
                    throw new System.Exception(
                        "You must call WizardFlow.Builder#setActivity before adding a step");
                }
                // Each step's listener is the activity, so its state changes reach
                // WizardActivity.OnStepStateChanged.
                wizardSteps.Add(step.SetOnStepDoneListener(activity));
                valid = true;
                return this;
            }

            public Builder AddStep(WizardStep step, Android.OS.IParcelable model)
            {
                // The model is stored in the step's Arguments before the step is added.
                return AddStep(step.SaveModel(model));
            }

            public WizardFlow Create()
            {
                if (IsValid())
                {
                    return new WizardFlow(wizardSteps, containerId, activity);
                }
                throw new System.Exception(
                    "Builder not ready. You must call WizardFlow.Builder#setActivity, WizardFlow.Builder#setContainerId and add at least one step by calling Wizard.Builder#addStep before creating the Wizard");
            }

            private bool IsValid()
            {
                return valid;
            }
        }
    }

    /// <summary>
    /// Base fragment for a wizard step. Its integer State runs PENDING, RUNNING, COMPLETED or
    /// ABORTED, and Done and Abort are the calls that end a step.
    /// </summary>
    public abstract class WizardStep : Fragment, IStepCompleted
    {
        public const int STATE_PENDING = 0;
        public const int STATE_RUNNING = 1;
        public const int STATE_COMPLETED = 2;
        public const int STATE_ABORTED = 3;
        /// <summary>
        /// The State setter calls this without a null check, so a step has to be added through the
        /// builder before its state changes.
        /// </summary>
        private IOnStepStateChangedListener _onStepStateChangedListener;

        /// <summary>
        /// Every step uses the same key, which is fine because each step has its own Arguments
        /// bundle.
        /// </summary>
        private string key = string.Format("{0}#WizardStepModel", "WizardStep");

        public interface IOnStepStateChangedListener
        {
            void OnStepStateChanged(WizardStep step);
        }

        public abstract bool IsDone();

        private int _state;
        public int State
        {
            get { return _state; }
            set
            {
                // Assigning the current state again does not notify, so a listener sees each
                // transition once.
                if (_state != value)
                {
                    _state = value;
                    _onStepStateChangedListener.OnStepStateChanged(this);
                }
            }
        }

        public WizardStep SetOnStepDoneListener(IOnStepStateChangedListener onStepStateChangedListener)
        {
            _onStepStateChangedListener = onStepStateChangedListener;
            return this;
        }

        public WizardStep SaveModel(Android.OS.IParcelable parcelable)
        {
            var bundle = new Bundle();
            bundle.PutParcelable(key, (Android.OS.IParcelable)parcelable);
            // Replaces any existing Arguments. Android accepts Arguments only before the fragment
            // is added, which holds here because this runs while the flow is being built.
            Arguments = bundle;
            return this;
        }

        public void Done()
        {
            State = STATE_COMPLETED;
        }

        public void Abort()
        {
            State = STATE_ABORTED;
        }

        public virtual void OnModelBound(Android.OS.IParcelable model)
        {
        }

        public override void OnAttach(Android.App.Activity activity)
        {
            base.OnAttach(activity);
            // The model is rebound on every attach, including after the fragment is recreated from
            // its saved Arguments.
            BindModel();
        }

        private void BindModel()
        {
            Android.OS.IParcelable parcelable;
            // A step without Arguments makes the lookup throw; that is caught and gives a null
            // model, so OnModelBound is always called.
            try
            {
                parcelable = Arguments.GetParcelable(key);
            }
            catch
            {
                parcelable = null;
            }
            OnModelBound(parcelable);
        }
    }
}

namespace ObvaTec.Droid.UI.Measure.Base
{
    /// <summary>
    /// A wizard step that tells whether it is done and is completed or aborted by its page.
    /// </summary>
    public interface IStepCompleted
    {
        bool IsDone();

        void Done();

        void Abort();
    }
}

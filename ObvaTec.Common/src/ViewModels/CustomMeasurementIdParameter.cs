namespace ObvaTec.Common.ViewModels
{
    /// <summary>
    /// Navigation parameters: ShowViewModel passes the properties by name to the target's Init(measurementId, currentUserId).
    /// </summary>
    public class CustomMeasurementIdParameter<T1, T2>
    {
        public CustomMeasurementIdParameter(T1 measurementId, T2 currentUserId)
        {
            this.measurementId = measurementId;
            this.currentUserId = currentUserId;
        }

        public T1 measurementId { get; private set; }

        public T2 currentUserId { get; private set; }
    }
}

namespace ObvaTec.Common.ViewModels
{
    /// <summary>
    /// Navigation parameters: ShowViewModel passes the property by name to the target's Init(currentUserId).
    /// </summary>
    public class IdParameter<T>
    {
        public IdParameter(T currentUserId)
        {
            this.currentUserId = currentUserId;
        }

        public T currentUserId { get; private set; }
    }
}

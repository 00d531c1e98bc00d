namespace ObvaTec.Common.ViewModels
{
    /// <summary>
    /// Navigation parameters: ShowViewModel passes the property by name to the target's Init(userId).
    /// </summary>
    public class RelativeIdParameter<T>
    {
        public RelativeIdParameter(T userId)
        {
            this.userId = userId;
        }

        public T userId { get; private set; }
    }
}

namespace ObvaTec.Common.ViewModels
{
    /// <summary>
    /// Navigation parameters: ShowViewModel passes the property by name to the target's Init(userid).
    /// </summary>
    public class ParticipantIdParameter<T>
    {
        public ParticipantIdParameter(T userid)
        {
            this.userid = userid;
        }

        public T userid { get; private set; }
    }
}

namespace ObvaTec.Common.ViewModels
{
    /// <summary>
    /// Navigation parameters: ShowViewModel passes the properties by name to the target's Init(userid, sex).
    /// </summary>
    public class UserIdParameter<T1, T2>
    {
        public UserIdParameter(T1 userid, T2 sex)
        {
            this.userid = userid;
            this.sex = sex;
        }

        public T1 userid { get; private set; }

        public T2 sex { get; private set; }
    }
}

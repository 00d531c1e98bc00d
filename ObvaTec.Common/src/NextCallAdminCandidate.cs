namespace ObvaTec.Common
{
    /// <summary>
    /// The call-centre admin on duty who should take the next video call.
    /// </summary>
    public class NextCallAdminCandidate
    {
        public int UserId { get; set; }
        public string Username { get; set; }
        public string FullName { get; set; }
    }
}

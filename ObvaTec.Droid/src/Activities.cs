namespace ObvaTec.Droid
{
    /// <summary>
    /// Request codes of the activities started for a result.
    /// </summary>
    public enum Activities
    {
        Ringtone = 1
    }
}

namespace ObvaTec.Droid.Utils
{
    /// <summary>
    /// Which of the sound settings DroidUtils.PlaySound plays.
    /// </summary>
    public enum EnumTypeOfSound
    {
        Message,
        Event,
        Call
    }
}

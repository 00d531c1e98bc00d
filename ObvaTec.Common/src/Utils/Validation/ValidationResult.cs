namespace ObvaTec.Common.Utils.Validation
{
    /// <summary>
    /// One field that failed validation and its localised message.
    /// </summary>
    public class ValidationResult
    {
        public string FieldName { get; set; }

        public string Message { get; set; }

        public override string ToString()
        {
            return Message;
        }
    }
}

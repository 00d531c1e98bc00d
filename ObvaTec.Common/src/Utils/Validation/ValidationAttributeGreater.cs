namespace ObvaTec.Common.Utils.Validation
{
    /// <summary>
    /// The number is invalid when it is greater than Limit (or equal to it, with orEqual). An unset
    /// value (0) is only checked when the field is required.
    /// </summary>
    public class ValidationAttributeGreater : ValidateAttribute
    {
        public ValidationAttributeGreater(string realName, int limit, bool orEqual, bool required)
            : base(realName)
        {
            Limit = limit;
            OrEqual = orEqual;
            Required = required;
        }

        public override string LiteralValidationError
        {
            get { return string.Empty; }
        }

        public int Limit { get; private set; }
        public bool OrEqual { get; private set; }
        public bool Required { get; private set; }

        public bool IsValid(double value)
        {
            return (!Required && value == 0) || (OrEqual ? value < Limit : value <= Limit);
        }
    }
}

/*
 * Checks a number against an inclusive or exclusive minimum and maximum, and can give
 * ValidationService a message to show instead of the field name.
 */
namespace ObvaTec.Common.Utils.Validation
{
    /// <summary>
    /// The number must lie within [Min, Max]; an excluded bound is itself invalid.
    /// </summary>
    public class ValidationAttributeRange : ValidateAttribute
    {
        string _literalValidationError;
        public ValidationAttributeRange(string realName, int min, int max, bool excludeMin, bool excludeMax, string literalValidationError = "")
            : base(realName)
        {
            Min = min;
            Max = max;
            ExcludeMin = excludeMin;
            ExcludeMax = excludeMax;
            // An empty message, the default, makes ValidationService fall back to RealName.
            _literalValidationError = literalValidationError;
        }

        public override string LiteralValidationError
        {
            get { return _literalValidationError; }
        }

        public int Min { get; private set; }
        public int Max { get; private set; }
        public bool ExcludeMin { get; private set; }
        public bool ExcludeMax { get; private set; }

        public bool IsValid(double value)
        {
            // With Min 1, Max 10 and ExcludeMin, 1 fails and 1.5 passes; 0 gets no exemption here,
            // so an unset field fails whenever 0 lies outside the range.
            return (ExcludeMin ? value > Min : value >= Min) && (ExcludeMax ? value < Max : value <= Max);
        }
    }
}

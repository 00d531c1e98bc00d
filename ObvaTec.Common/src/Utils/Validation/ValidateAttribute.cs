/*
 * Attributes that mark properties for form validation. Each one carries the field's display name
 * and an error message. The base class throws from LiteralValidationError, so every concrete
 * attribute here overrides it to return the message given to its constructor. That message
 * defaults to an empty string.
 */
using System;

namespace ObvaTec.Common.Utils.Validation
{
    public abstract class ValidateAttribute : Attribute
    {
        /// <summary>
        /// RealName is set only here and cannot be changed afterwards.
        /// </summary>
        public ValidateAttribute(string realName)
        {
            RealName = realName;
        }

        public string RealName { get; private set; }

        public virtual string LiteralValidationError
        {
            // Throws NotImplementedException for any subclass that does not override it.
            get { throw new NotImplementedException(); }
        }
    }

    /// <summary>
    /// Validation attribute bool.
    /// </summary>
    public class ValidationAttributeBool : ValidateAttribute
    {
        /// <summary>
        /// Holds the constructor's message; it stays empty when that argument is omitted.
        /// </summary>
        string _literalValidationError;
        public ValidationAttributeBool(string realName, string literalValidationError = "")
            : base(realName)
        {
            _literalValidationError = literalValidationError;
        }

        public override string LiteralValidationError
        {
            get { return _literalValidationError; }
        }

        /// <summary>
        /// The only extra setting. It is given as a named attribute argument and is false when
        /// omitted.
        /// </summary>
        public Boolean DefaultValue { get; set; }
    }

    /// <summary>
    /// Validation attribute required.
    /// </summary>
    public class ValidationAttributeRequired : ValidateAttribute
    {
        /// <summary>
        /// Holds the constructor's message; it stays empty when that argument is omitted.
        /// </summary>
        string _literalValidationError;
        public ValidationAttributeRequired(string realName, string literalValidationError = "")
            : base(realName)
        {
            _literalValidationError = literalValidationError;
        }

        public override string LiteralValidationError
        {
            get { return _literalValidationError; }
        }
    }


    /// <summary>
    /// A validation attribute check box must be true.
    /// </summary>
    public class ValidationAttributeCheckRequired : ValidateAttribute
    {
        /// <summary>
        /// Holds the constructor's message; it stays empty when that argument is omitted.
        /// </summary>
        string _literalValidationError;
        public ValidationAttributeCheckRequired(string realName, string literalValidationError = "")
            : base(realName)
        {
            _literalValidationError = literalValidationError;
        }

        public override string LiteralValidationError
        {
            get { return _literalValidationError; }
        }

    }
}

/*
 * Walks each property of a model, runs its validation attributes against the property's value and
 * collects one localised failure per failing property, skipping attributes whose RealName is
 * listed as optional.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObvaTec.Common.Services;

namespace ObvaTec.Common.Utils.Validation
{
    /// <summary>
    /// Checks the model's properties against their validation attributes and lists the failures,
    /// skipping the optional fields (named by the attributes' RealName, the form's answer name).
    /// </summary>
    public class ValidationService
    {
        public List<ValidationResult> Validate(object model, List<string> optionalFields = null)
        {
            var result = new List<ValidationResult>();
            foreach (var property in model.GetType().GetRuntimeProperties())
            {
                foreach (var attribute in property.GetCustomAttributes<ValidateAttribute>(true))
                {
                    // Optional fields are matched per attribute by RealName, not by property name.
                    if (optionalFields != null && optionalFields.Contains(attribute.RealName))
                        continue;
                    if (!IsValid(attribute, property.GetValue(model)))
                    {
                        // A custom message wins over the field name; either one is passed through
                        // Local() before it is stored.
                        var message = string.IsNullOrEmpty(attribute.LiteralValidationError) ? attribute.RealName : attribute.LiteralValidationError;
                        result.Add(new ValidationResult { FieldName = attribute.RealName, Message = message.Local() });
                        // Stopping at the first failure keeps each property to at most one result.
                        break;
                    }
                }
            }
            return result;
        }

        private static bool IsValid(ValidateAttribute attribute, object value)
        {
            // Required checks fail on null, a blank string, an empty collection or an int of -1.
            if (attribute is ValidationAttributeRequired || attribute is ValidationAttributeCheckRequired)
                return value != null && !(value is string && string.IsNullOrWhiteSpace((string)value))
                    && !(value is ICollection && ((ICollection)value).Count == 0) && !(value is int && (int)value == -1);
            // Numeric checks treat null as 0, so an unset nullable number is judged as zero.
            var number = value == null ? 0 : Convert.ToDouble(value);
            if (attribute is ValidationAttributeRange)
                return ((ValidationAttributeRange)attribute).IsValid(number);
            if (attribute is ValidationAttributeGreater)
                return ((ValidationAttributeGreater)attribute).IsValid(number);
            if (attribute is ValidationAttributeLess)
                return ((ValidationAttributeLess)attribute).IsValid(number);
            // Attribute types without a check here always pass.
            return true;
        }
    }
}

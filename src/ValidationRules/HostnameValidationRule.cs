/*
 * Checks a required hostname field. A non-string value fails with a fixed message and blank text
 * fails with a prompt to enter a name. Other text must match the shared hostname pattern and
 * contain no backslash, and each failure has its own localized message.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using IXVEVO.SCCM.Asset.Validator;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    public class HostnameValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (!(value is string))
            {
                return new ValidationResult(
                    false, "Abnormal case!!!, please restart the program");
            }
            var str = value as string;
            if (String.IsNullOrWhiteSpace(str))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("Please enter a Name."));
            }
            else if (!Regex.IsMatch(str, InputLimitation.ValidHostnameRegex))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("The inputted Name is invalid."));
            }
            else if (str.Contains("\\"))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("Input except backslash"));
            }
            return ValidationResult.ValidResult;
        }
    }
}

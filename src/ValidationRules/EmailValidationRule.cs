/*
 * WPF binding validation rule for a required email address. Any non-string value fails with a
 * fixed message. Blank or whitespace text fails with a localized prompt. Other text must match the
 * shared email pattern, ignoring case.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using IXVEVO.SCCM.Asset.Validator;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    public class EmailValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // A null value also fails here, because `is string` is false for null.
            if (!(value is string))
            {
                return new ValidationResult(
                    false, "Abnormal case!!!, please restart the program");
            }
            var str = value as string;
            if (String.IsNullOrWhiteSpace(str))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("Please enter a Email."));
            }
            else if (!Regex.IsMatch(str, InputLimitation.ValidateEmailRegex, RegexOptions.IgnoreCase))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("The inputted Email is invalid."));
            }
            return ValidationResult.ValidResult;
        }
    }
}

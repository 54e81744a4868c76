/*
 * Checks a required IP address field. A non-string value fails with a fixed message, blank text
 * fails with a prompt, and other text must match the shared IP pattern. No range or backslash test
 * follows.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using IXVEVO.SCCM.Asset.Validator;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    public class IpValidationRule : ValidationRule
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
                return new ValidationResult(false, ValidationMessageGetter.GetResource("Please enter a IP address."));
            }
            else if (!Regex.IsMatch(str, InputLimitation.ValidIPRegex))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("The inputted IP address is invalid."));
            }
            return ValidationResult.ValidResult;
        }
    }
}

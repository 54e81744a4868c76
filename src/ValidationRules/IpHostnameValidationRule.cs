/*
 * Checks a required field that takes an IP address or a hostname. Non-blank text passes unless it
 * matches the not-allowed-characters pattern or contains a backslash. No IP or hostname pattern is
 * tested, only these exclusions.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using IXVEVO.SCCM.Asset.Validator;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    public class IpHostnameValidationRule : ValidationRule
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
                return new ValidationResult(false, ValidationMessageGetter.GetResource("Please enter a Ip address or Hostname."));
            }
            else if (Regex.IsMatch(str, InputLimitation.NotAllowedCharactersRegx))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("The inputted IP address or Hostname is invalid."));
            }
            else if (str.Contains("\\"))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("Input except backslash"));
            }
            return ValidationResult.ValidResult;
        }
    }
}

/*
 * Checks a required port field. A non-string value fails with a fixed message and blank text fails
 * with a prompt. Other text must match the digits-only pattern, parse as an int and fall between 0
 * and 65535. It matches EmptyAllowPortNumberValidationRule except that blank input fails.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using IXVEVO.SCCM.Asset.Validator;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    public class PortNumberValidationRule : ValidationRule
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
                return new ValidationResult(false, ValidationMessageGetter.GetResource("Please enter a Port number"));
            }
            else if (!Regex.IsMatch(str, InputLimitation.NumberOnlyRegx))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("The inputted Port number is invalid."));
            }
            int port;
            if (!int.TryParse(str, out port))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("The inputted Port number is invalid."));
            }
            else if (0 > port || port > 65535)
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("Port range is between 0 and 65535"));
            }
            return ValidationResult.ValidResult;
        }
    }
}

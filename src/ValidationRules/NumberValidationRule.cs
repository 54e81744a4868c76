/*
 * Checks a required number field using the port-number messages. Blank text fails, and other text
 * must match the digits-only pattern and parse as an int. Unlike PortNumberValidationRule, no
 * 0–65535 range is applied.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using IXVEVO.SCCM.Asset.Validator;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    public class NumberValidationRule : ValidationRule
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
            // The parsed value is thrown away; the call only confirms the text fits in an int, so
            // a digit run too large for int fails here.
            if (!int.TryParse(str, out port))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("The inputted Port number is invalid."));
            }
            return ValidationResult.ValidResult;
        }
    }
}

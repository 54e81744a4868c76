/*
 * Checks an optional port field. Blank text passes. Otherwise the text must match the digits-only
 * pattern, parse as an int and lie between 0 and 65535, and each failure returns a localized
 * message.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using IXVEVO.SCCM.Asset.Validator;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    public class EmptyAllowPortNumberValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (!(value is string))
            {
                return new ValidationResult(
                    false, "Abnormal case!!!, please restart the program");
            }
            var str = value as string;
            if (string.IsNullOrWhiteSpace(str))
            {
                return ValidationResult.ValidResult;
            }
            else if (!Regex.IsMatch(str, InputLimitation.NumberOnlyRegx))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("The inputted Port number is invalid."));
            }
            int port;
            // If the pattern lets through a digit run too long for int, such as 99999999999,
            // TryParse fails and the invalid message is shown instead of the range one.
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

/*
 * Checks an optional email field. A non-string value, null included, fails with a fixed message,
 * blank or whitespace text passes, and anything else must match the shared email pattern, ignoring
 * case.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using IXVEVO.SCCM.Asset.Validator;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    public class EmptyAllowEmailValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (!(value is string))
            {
                return new ValidationResult(
                    false, "Abnormal case!!!, please restart the program");
            }
            var str = value as string;
            // Unlike EmailValidationRule, an empty value is valid here, so the field may be left
            // unset.
            if (string.IsNullOrWhiteSpace(str))
            {
                return ValidationResult.ValidResult;
            }
            else if (!Regex.IsMatch(str, InputLimitation.ValidateEmailRegex, RegexOptions.IgnoreCase))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("The inputted Email is invalid."));
            }
            return ValidationResult.ValidResult;
        }
    }
}

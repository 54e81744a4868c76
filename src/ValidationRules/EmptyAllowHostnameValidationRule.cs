/*
 * Checks an optional hostname field. A non-string value fails with a fixed message and blank text
 * passes. Other text must match the shared hostname pattern and must not contain a backslash.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using IXVEVO.SCCM.Asset.Validator;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    public class EmptyAllowHostnameValidationRule : ValidationRule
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

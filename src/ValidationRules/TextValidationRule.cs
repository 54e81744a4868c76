/*
 * Checks required free text. Blank text fails with a localized empty-text message. Non-blank text
 * fails if it matches the not-allowed-characters pattern anywhere or contains a backslash. It is
 * EmptyAllowTextValidationRule with blank input rejected instead of accepted.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using IXVEVO.SCCM.Asset.Validator;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    public class TextValidationRule : ValidationRule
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
                return new ValidationResult(false, ValidationMessageGetter.GetResource("Text_Empty"));
            }
            else if (Regex.IsMatch(str, InputLimitation.NotAllowedCharactersRegx))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("Text_NotAllowdChars"));
            }
            else if (str.Contains("\\"))
            {
                return new ValidationResult(false, ValidationMessageGetter.GetResource("Text_NotAllowdChars"));
            }
            return ValidationResult.ValidResult;
        }
    }
}

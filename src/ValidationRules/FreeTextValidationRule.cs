/*
 * Accepts any string, blank included, unless it contains a backslash; a non-string value fails
 * with a fixed message. No character pattern is applied, unlike the text rules.
 */
using System;
using System.Windows.Controls;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    public class FreeTextValidationRule : ValidationRule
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
                return ValidationResult.ValidResult;
            }
            else if (str.Contains("\\"))
            {
                // ValidationMessageGetter turns this key into its localized text, or returns the
                // key itself when it has no entry for it.
                return new ValidationResult(false, ValidationMessageGetter.GetResource("Text_NotAllowdChars"));
            }
            return ValidationResult.ValidResult;
        }
    }
}

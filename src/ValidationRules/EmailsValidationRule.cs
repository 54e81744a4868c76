/*
 * Validates several email addresses typed into one field, and accepts blank input. The text is
 * split on spaces, commas, semicolons and tabs, and every non-blank piece must match the shared
 * email pattern. The first piece that fails ends the check with the localized invalid-email
 * message.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using IXVEVO.SCCM.Asset.Validator;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    public class EmailsValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (!(value is string))
            {
                return new ValidationResult(
                    false, "Abnormal case!!!, please restart the program");
            }
            var str = value as string;
            var separators = new[] { ' ', ',', ';', '\t' };
            var emailAddresses = new List<string>();
            
            if (String.IsNullOrWhiteSpace(str))
            {
                return ValidationResult.ValidResult;
            }
            else
            {
                emailAddresses.AddRange(str.Split(separators));
                if(emailAddresses.Count>0)
                {
                    foreach(var addr in emailAddresses)
                    {
                        if(!String.IsNullOrWhiteSpace(addr))
                        {
                            if (!Regex.IsMatch(addr, InputLimitation.ValidateEmailRegex, RegexOptions.IgnoreCase))
                            {
                                return new ValidationResult(false, ValidationMessageGetter.GetResource("The inputted Email is invalid."));
                            }
                        }
                    }
                }
            }
            return ValidationResult.ValidResult;
        }
    }
}

using System;
using System.Windows.Controls;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    /// <summary>
    /// Checks a secret against its confirmation entry; whether it may be empty is judged by each
    /// credential section.
    /// </summary>
    public class PasswordValidationRule
    {
        public static ValidationResult Validate(string password, string confirm)
        {
            if (!String.Equals(password, confirm))
            {
                return new ValidationResult(
                    false, ValidationMessageGetter.GetResource("Password_NotMatch"));
            }
            return ValidationResult.ValidResult;
        }
    }
}

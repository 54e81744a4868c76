/*
 * Validates a group name against two pieces of static state that callers set before validation
 * runs: the group's original name and the list of existing names. After the blank check, the
 * trimmed name is rejected, in this order, if it contains a backslash, equals the original name,
 * duplicates an existing name, or matches the not-allowed-characters pattern. Name comparisons
 * ignore case by lowercasing both sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using IXVEVO.SCCM.Asset.Validator;
using IXVEVO.SCCM.SELBELIAInterface.Resources;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    public class GroupNameValidationRule : ValidationRule
    {
        /// <summary>
        /// Shared by every instance. When it is null or empty, the same-as-original check is
        /// skipped.
        /// </summary>
        static string orgGroupName;

        public static string OrgGroupName
        {
            get
            {
                return orgGroupName;
            }
            set
            {
                orgGroupName = value;
            }
        }

        private static List<string> _GroupNameList = new List<string>();
        public static IEnumerable<string> GroupNameList
        {
            get
            {
                return _GroupNameList;
            }
            // The setter copies the given names into the list in lowercase instead of keeping the
            // caller's sequence. Later changes to that sequence have no effect, and Contains below
            // can compare against lowercased input.
            set
            {
                _GroupNameList.Clear();
                foreach (var i in value)
                {
                    _GroupNameList.Add(i.ToLower());
                }
            }
        }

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
                return new ValidationResult(false, ValidationMessageGetter.GetResource("Please enter a group name."));
            }
            else
            {
                // Leading and trailing whitespace is ignored: "  Lab " is checked as "Lab", and as
                // "lab" in the case-insensitive comparisons.
                var src = str.TrimEnd().TrimStart();
                if (src.Contains("\\"))
                {
                    return new ValidationResult(false, MUIManager.Instance.GetString("invalidgroupname"));
                }
                else if (!String.IsNullOrEmpty(orgGroupName) && orgGroupName.ToLower() == src.ToLower())
                {
                    return new ValidationResult(false,
                        ValidationMessageGetter.GetResource("Original Name. Please provide another name."));
                }
                else if (GroupNameList.Contains(src.ToLower()))
                {
                    return new ValidationResult(false, MUIManager.Instance.GetString("duplicatedgroupname"));
                }
                else if (Regex.IsMatch(src, InputLimitation.NotAllowedCharactersRegx))
                {
                    return new ValidationResult(false, MUIManager.Instance.GetString("invalidgroupname"));
                }
            }
            return ValidationResult.ValidResult;
        }
    }
}

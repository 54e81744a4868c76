/*
 * Checks that two dotted IPv4 strings form an ascending range whose ends share the first two
 * octets. It is a plain static helper, not a ValidationRule, so callers pass both ends and read
 * the returned ValidationResult themselves.
 */
using System;
using System.Windows.Controls;

namespace IXVEVO.SCCM.DeviceGroup.ValidationRules
{
    public class IpRangeValidationRule
    {
        public static ValidationResult Validate(string startIp, string endIp)
        {
            if(String.IsNullOrEmpty(startIp) || String.IsNullOrEmpty(endIp))
            {
                return new ValidationResult(
                    false, ValidationMessageGetter.GetResource("Ip_Empty"));
            }
            // Each end must split into exactly four parts; for example, "10.0.0" gives three parts
            // and fails as invalid.
            string[] startIpOctets = startIp.Split(new []{'.'});
            string[] endIpOctets = endIp.Split(new []{'.'});
            if (startIpOctets.Length != 4 || endIpOctets.Length != 4)
            {
                return new ValidationResult(
                    false, ValidationMessageGetter.GetResource("Ip_Invalid"));
            }
            byte startIp1, startIp2, startIp3, startIp4;
            byte endIp1, endIp2, endIp3, endIp4;
            if (!(byte.TryParse(startIpOctets[0], out startIp1)
                && byte.TryParse(startIpOctets[1], out startIp2)
                && byte.TryParse(startIpOctets[2], out startIp3)
                && byte.TryParse(startIpOctets[3], out startIp4)
                && byte.TryParse(endIpOctets[0], out endIp1)
                && byte.TryParse(endIpOctets[1], out endIp2)
                && byte.TryParse(endIpOctets[2], out endIp3)
                && byte.TryParse(endIpOctets[3], out endIp4)))
            {
                return new ValidationResult(
                    false, ValidationMessageGetter.GetResource("Ip_Invalid"));
            }
            if (startIp1 != endIp1 || startIp2 != endIp2)
            {
                return new ValidationResult(
                   false, ValidationMessageGetter.GetResource("Ip_Range_Invalid"));
            }

            if (startIp3 > endIp3)
            {
                
                return new ValidationResult(
                    false, ValidationMessageGetter.GetResource("Ip_Range_Invalid"));
            }

            if (startIp3 == endIp3 && startIp4 > endIp4)
            {
                return new ValidationResult(
                    false, ValidationMessageGetter.GetResource("Ip_Range_Invalid"));
            }
            return ValidationResult.ValidResult;
        }
    }
}

/*
 * Wraps one device record from the device management service for data binding. Most properties
 * pass the record's fields through unchanged. A few turn flags and codes into display strings,
 * resource-key strings or icon enums, and GroupName and GroupInfoDetail condense the device's
 * group list. Only IsSelected and the GroupName setter raise change notifications.
 */
using IXVEVO.SCCM.Asset.ViewModel;
using System;
using System.Text;

namespace IXVEVO.SCCM.DeviceGroup.ViewModel
{
    public class DeviceItem : ViewModelBase
    {
        private IXVEVO.Selbelia.Web.DeviceMgmt.Device _deviceItem;
        private bool isSelected;
        public DeviceItem(IXVEVO.Selbelia.Web.DeviceMgmt.Device deviceItem)
        {
            // Every getter reads this record, so a null device makes them throw.
            _deviceItem = deviceItem;
        }
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public IXVEVO.Selbelia.Web.DeviceMgmt.Device DeviceItem_
        {
            get
            {
                return _deviceItem;
            }

            // Replacing the record raises no change, so bound values keep their old text until
            // something else notifies.
            set
            {
                _deviceItem = value;
            }
        }

        public string ID
        {
            get
            {
                return _deviceItem.id;
            }
        }
        public string IpAddress
        {
            get
            {
                return _deviceItem.ipAddress;
            }
        }

        public string Hostname
        {
            get
            {
                return _deviceItem.hostName;
            }
        }
        public string MacAddress
        {
            get { return _deviceItem.macAddress; }
        }
        public string Name
        {
            get { return _deviceItem.name; }
        }
        public string Model
        {
            get { return _deviceItem.model; }
        }
        public string NetworkModel
        {
            get { return _deviceItem.networkModel; }
        }
        public string SerialNumber
        {
            get { return _deviceItem.serialNumber; }
        }
        public string DeviceFirmwareVersion
        {
            get { return _deviceItem.deviceFirmwareVersion; }
        }
        public string NetworkFirmwareVersion
        {
            get { return _deviceItem.networkFirmwareVersion; }
        }
        public bool IsInstantOnAutoDiscovered
        {
            get { return _deviceItem.isInstantOnAutoDiscovered; }
        }
        public string DiscoveryDate
        {
            get { return _deviceItem.discoveryDate; }
        }
        public string IsAuthorized
        {
            get
            {
                // Maps false to "NotAuthorized". Any other value gives "Authorized".
                if (_deviceItem.isAuthorized == false)
                { return "NotAuthorized"; }
                return "Authorized";

            }
        }

        public string IsLicensed
        {
            get
            {
                if (_deviceItem.isLicensed == false)
                { return "Unlicensed"; }
                return "Licensed";
            }
        }

        public string DeviceStatus
        {
            // Prefixes the extended status with "devstatus", so an extended status of "X" yields
            // "devstatusX".
            get { return "devstatus" + _deviceItem.deviceStatusExtended; }
        }
        public string DeviceStatusExtended
        {
            get
            {
                return _deviceItem.deviceStatusExtended;
            }
        }
        public string DeviceSupportedStatus
        {
            get
            {
                // Same prefixing as DeviceStatus, using "SupportStatus".
                return "SupportStatus" + _deviceItem.deviceSupportedStatus;
            }
        }
        public string HasCredentials
        {
            get
            {
                return _deviceItem.hasCredentials.ToString();
            }
        }

        public string CredentialStatus
        {
            get
            {
                return _deviceItem.credentialStatus;
            }
        }
        public string AssessmentStatus
        {
            get
            {
                return _deviceItem.assessmentStatus;
            }
        }
        public string LastAssessedDate
        {
            get
            {
                try
                {
                    // Parsing uses the current culture. A value that cannot be converted ends in
                    // the catch and shows as an empty string.
                    DateTime tmp = System.Convert.ToDateTime(_deviceItem.lastAssessedDate);
                    // A date in year 9999 is also shown as empty. Any other date is formatted with
                    // the current culture.
                    if (tmp.Year == 9999)
                    {
                        return "";
                    }
                    else
                    {
                        return tmp.ToString();
                    }
                }
                catch
                {
                    return "";
                }
            }
        }
        public string LastAssessedPolicyName
        {
            get
            {
                return _deviceItem.lastAssessedPolicyName;
            }
        }
        public string NumberOfRecommendations
        {
            get
            {
                return _deviceItem.numberOfRecommendations.ToString();
            }
        }
        public bool EnforceSslCertifcateValidation
        {
            get { return _deviceItem.enforceSslCertifcateValidation; }
            // The only setter that writes through to the wrapped record. It raises no change
            // notification.
            set { _deviceItem.enforceSslCertifcateValidation = value; }
        }
        public string GroupName
        {
            get
            {
                String retVal;
                // Null group list gives null here, while GroupInfoDetail gives an empty string.
                if (_deviceItem.groups == null)
                {
                    return null;
                }

                // One group gives "All Devices" only when it is the root group. A single non-root
                // group falls to the final else and gives an empty string.
                if (_deviceItem.groups.Count == 1 && _deviceItem.groups[_deviceItem.groups.Count - 1].groupType == "RootAllDevices")
                {
                    retVal = "All Devices";
                }
                else if (_deviceItem.groups.Count == 2)
                {

                    // With two groups, the one that is not the root is shown. For example,
                    // [RootAllDevices, Lab] gives "Lab" and [Lab, RootAllDevices] also gives
                    // "Lab".
                    if (_deviceItem.groups[0].groupType == "RootAllDevices")
                    {
                        retVal = _deviceItem.groups[1].name;
                    }
                    else
                    {
                        retVal = _deviceItem.groups[0].name;
                    }
                }
                else if (_deviceItem.groups.Count > 2)
                {
                    // Three or more groups show a localized label instead of any group name.
                    retVal = IXVEVO.SCCM.SELBELIAInterface.Resources.MUIManager.Instance.GetString("MultipleGroups");
                }
                else
                {
                    retVal = "";
                }
                return retVal;
            }
            set
            {
                // Ignores the value and only raises a change, so bindings re-read the computed
                // getter.
                OnPropertyChanged("GroupName");
            }
        }

        public string GroupInfoDetail
        {
            get
            {
                string retVal = "";
                // Empty when there is no group list, which GroupName also allows. Entries are
                // joined with CRLF, and there is no trailing break.
                if (_deviceItem.groups == null)
                {
                    return retVal;
                }
                int count = _deviceItem.groups.Count;
                int i = 0;
                // For example, [RootAllDevices, Lab] gives "All Devices\r\nLab". The counter i
                // makes the last entry skip the break.
                foreach (IXVEVO.Selbelia.Web.GroupMgmt.Group group in _deviceItem.groups)
                {
                    i++;
                    if (group.groupType == "RootAllDevices")
                    {
                        retVal += "All Devices";
                    }
                    else
                    {
                        retVal += group.name;
                    }
                    if (i != (count)) { retVal += "\r\n"; }
                }
                return retVal;
            }
        }
        public string DeviceHostName
        {
            get
            {
                return _deviceItem.deviceHostName;
            }
        }

        public AccesmentStatus_Icon AccessStatus
        {
            get
            {
                //Passed
                //High Risk,Medium,Low
                //Not Accessed
                AccesmentStatus_Icon retVal;
                // assessmentStatus must be non-null because Equals is called on it. Matching
                // ignores case, so "HIGH" and "high" both give High_Risk.
                if (_deviceItem.assessmentStatus.Equals("pass", StringComparison.InvariantCultureIgnoreCase))
                {
                    retVal = AccesmentStatus_Icon.Passed;
                }
                else if (_deviceItem.assessmentStatus.Equals("high", StringComparison.InvariantCultureIgnoreCase))
                {
                    retVal = AccesmentStatus_Icon.High_Risk;
                }
                else if (_deviceItem.assessmentStatus.Equals("medium", StringComparison.InvariantCultureIgnoreCase))
                {
                    retVal = AccesmentStatus_Icon.Medium_Risk;
                }
                else if (_deviceItem.assessmentStatus.Equals("low", StringComparison.InvariantCultureIgnoreCase))
                {
                    retVal = AccesmentStatus_Icon.Low_Risk;
                }
                else
                {
                    //not assessed
                    retVal = AccesmentStatus_Icon.Not_Accessed;
                }


                return retVal;
            }
        }

        public DeviceStatus_Icon DevStatus
        {
            get
            {
                DeviceStatus_Icon retVal;
                // Case-insensitive match on deviceStatus, which must be non-null. Any string other
                // than the two matched here gives Error.
                if (_deviceItem.deviceStatus.Equals("success", StringComparison.InvariantCultureIgnoreCase))
                {
                    retVal = DeviceStatus_Icon.Success;
                }
                else if (_deviceItem.deviceStatus.Equals("noinformation", StringComparison.InvariantCultureIgnoreCase))
                {
                    retVal = DeviceStatus_Icon.NoInfo;
                }
                else
                {
                    retVal = DeviceStatus_Icon.Error;
                }
                return retVal;
            }
        }

        public enum AccesmentStatus_Icon
        {
            /// <summary>
            /// Not_Accessed is -1, and the rest count up from 0, so High_Risk is 0 and Passed is 3.
            /// </summary>
            Not_Accessed = -1, High_Risk, Medium_Risk, Low_Risk, Passed
        };

        public enum DeviceStatus_Icon
        {
            /// <summary>
            /// Error is -1, and Success, NoInfo and Warning follow as 0, 1 and 2.
            /// </summary>
            Error = -1, Success, NoInfo, Warning
        };
    }

}

// Stand-in for the device-management web service's data classes (in-memory service, see SELBELIAManager).
using System.Collections.Generic;
using IXVEVO.Selbelia.Web.GroupMgmt;

namespace IXVEVO.Selbelia.Web.DeviceMgmt
{
    public class Device
    {
        public string id;
        public string ipAddress;
        public string hostName;
        public string macAddress;
        public string name;
        public string model;
        public string networkModel;
        public string serialNumber;
        public string deviceFirmwareVersion;
        public string networkFirmwareVersion;
        public string discoveryDate;
        public string deviceStatus;
        public string deviceStatusExtended;
        public string deviceSupportedStatus;
        public string credentialStatus;
        public string assessmentStatus;
        public string lastAssessedDate;
        public string lastAssessedPolicyName;
        public string deviceHostName;
        public bool isInstantOnAutoDiscovered;
        public bool isAuthorized;
        public bool isLicensed;
        public bool hasCredentials;
        public bool enforceSslCertifcateValidation;
        public int numberOfRecommendations;
        public List<Group> groups;
    }

    public class VerifyDevices
    {
        public List<string> DeviceIDs;
        public string Name;
    }

    /// <summary>
    /// The verification job that the service records for a VerifyDevices request.
    /// </summary>
    public class VerifyJob
    {
        public string name;
    }
}

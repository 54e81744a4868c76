// Stand-in for the device-management web service's data classes (in-memory service, see SELBELIAManager).
using System.Collections.Generic;

namespace IXVEVO.Selbelia.Web.CredentialMgmt
{
    public class Credential
    {
        public string id;
        public SnmpV1ReadCommunityDevicecredential snmpV1ReadCommunityDevicecredential;
        public SnmpV1ReadWriteCommunityDeviceCredential snmpV1ReadWriteCommunityDeviceCredential;
        public Ewscredential ewscredential;
        public FileSystemCredential fileSystemCredential;
        public BootLoadercredential bootLoadercredential;
        public Pjlcredential pjlcredential;
        public SnmpV3Devicecredential snmpV3Devicecredential;
    }

    public class SnmpV1ReadCommunityDevicecredential
    {
        public bool isSnmpV1GetCommunityNameSet;
        public bool isSnmpV1GetCommunityNameUpdated;
        public string readCommunityName;
    }

    public class SnmpV1ReadWriteCommunityDeviceCredential
    {
        public bool isSnmpV1SetCommunityNameSet;
        public bool isSnmpV1SetCommunityNameSetUpdated;
        public string readWriteCommunityName;
    }

    /// <summary>
    /// The fields shared by the four password sections.
    /// </summary>
    public class PasswordCredential
    {
        public bool isPasswordSet;
        public bool isPasswordUpdated;
        public string password;
    }

    public class Ewscredential : PasswordCredential
    {
    }

    public class FileSystemCredential : PasswordCredential
    {
    }

    public class BootLoadercredential : PasswordCredential
    {
    }

    public class Pjlcredential : PasswordCredential
    {
    }

    public class SnmpV3Devicecredential
    {
        public bool isSnmpV3UserNameSet;
        public string userName;
        public bool isSnmpV3UserNameUpdated;
        public bool isSnmpV3AuthenticationPasswordSet;
        public string authenticationPassword;
        public bool isSnmpV3AuthenticationPasswordUpdated;
        public bool isSnmpV3AuthenticationProtocolSet;
        public string authenticationProtocolType;
        public bool isSnmpV3AuthenticationProtocolUpdated;
        public bool isSnmpV3PrivacyPasswordSet;
        public string privacyPassword;
        public bool isSnmpV3PrivacyPasswordUpdated;
        public bool isSnmpV3PrivacyProtocolSet;
        public string privacyProtocolType;
        public bool isSnmpV3PrivacyProtocolUpdated;
    }

    public class DeviceCredential
    {
        public List<string> DeviceIds;
        public Credential credential;
    }
}

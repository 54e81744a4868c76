// Stand-in for the maker's client library of the device-management web service. The service manages
// printers over the network and cannot be had here: this in-memory service keeps its state in memory,
// so that every call of the program reaches a result computed from its input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using IXVEVO.Selbelia.Web.CredentialMgmt;
using IXVEVO.Selbelia.Web.DeviceMgmt;
using IXVEVO.Selbelia.Web.DiscoveryMgmt;
using IXVEVO.Selbelia.Web.GroupMgmt;

namespace IXVEVO.SCCM.SELBELIAInterface
{
    /// <summary>
    /// Every call does its work on a pool thread under one lock, throws a SELBELIAException inside
    /// the task for a refused request, and returns fresh copies, never a stored object.
    /// </summary>
    public class SELBELIAManager
    {
        private static readonly SELBELIAManager _instance = new SELBELIAManager();

        private readonly object _lock = new object();
        private int _lastId;
        private readonly List<Group> _groups = new List<Group>();
        private readonly List<Device> _devices = new List<Device>();
        // Device id to the ids of the groups it was added to, in the order they were added.
        private readonly Dictionary<string, List<string>> _memberships = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, Credential> _credentials = new Dictionary<string, Credential>();
        private readonly Credential _globalCredential;
        private readonly List<VerifyJob> _verifyJobs = new List<VerifyJob>();
        private readonly List<DiscoveryJob> _discoveryJobs = new List<DiscoveryJob>();

        private SELBELIAManager()
        {
            _groups.Add(new Group { id = NewId(), name = "All Devices", groupType = "RootAllDevices", parentGroupId = "", parentGroupName = "" });
            _groups.Add(new Group { id = NewId(), name = "All Groups", groupType = "RootCustom", parentGroupId = "", parentGroupName = "" });
            _globalCredential = NewCredential();
        }

        public static SELBELIAManager Instance
        {
            get { return _instance; }
        }

        #region Groups
        public Task<List<Group>> GetGroups()
        {
            return Run(() => _groups.Select(Show).ToList());
        }

        public Task<Group> CreateGroup(Group group)
        {
            return Run(() =>
            {
                CheckParent(FindGroup(group.parentGroupId));
                Group stored = Copy(group);
                stored.id = NewId();
                _groups.Add(stored);
                return Show(stored);
            });
        }

        /// <summary>
        /// Renames and moves a custom group; it cannot be moved into itself, below itself or under
        /// the RootAllDevices group.
        /// </summary>
        public Task UpdateGroup(string id, Group group)
        {
            return Run(() =>
            {
                Group stored = FindGroup(id);
                if (IsRoot(stored))
                {
                    throw new SELBELIAException("A root group cannot be changed.");
                }
                Group parent = FindGroup(group.parentGroupId);
                CheckParent(parent);
                if (Subtree(stored).Contains(parent))
                {
                    throw new SELBELIAException("A group cannot be moved into itself or into one of its subgroups.");
                }
                stored.name = group.name;
                stored.parentGroupId = parent.id;
            });
        }

        /// <summary>
        /// Deletes the group with its subgroups and their memberships. A group already deleted with
        /// its parent is nothing to delete.
        /// </summary>
        public Task DeleteGroup(string id)
        {
            return Run(() =>
            {
                Group stored = _groups.FirstOrDefault(g => g.id == id);
                if (stored == null)
                {
                    return;
                }
                if (IsRoot(stored))
                {
                    throw new SELBELIAException("A root group cannot be deleted.");
                }
                foreach (Group group in Subtree(stored))
                {
                    _groups.Remove(group);
                    foreach (List<string> membership in _memberships.Values)
                    {
                        membership.Remove(group.id);
                    }
                }
            });
        }
        #endregion

        #region Devices
        /// <summary>
        /// Each device lists the RootAllDevices group first, then the groups it was added to.
        /// </summary>
        public Task<List<Device>> GetAllDeviceList()
        {
            return Run(() => _devices.Select(device =>
            {
                Device copy = Copy(device);
                copy.groups = new List<Group> { Show(_groups[0]) };
                copy.groups.AddRange(_memberships[device.id].Select(id => Show(FindGroup(id))));
                return copy;
            }).ToList());
        }

        public Task AddDevicesToGroup(string groupId, List<string> deviceIds)
        {
            return Run(() =>
            {
                Group group = FindGroup(groupId);
                CheckDevices(deviceIds);
                foreach (string id in deviceIds)
                {
                    AddMember(group, id);
                }
            });
        }

        public Task RemoveDevicesFromGroup(string groupId, RemoveDevice remove)
        {
            return Run(() =>
            {
                Group group = FindGroup(groupId);
                CheckDevices(remove.deviceIds);
                List<string> groupIds = remove.removeFromChildrenGroups ? Subtree(group).Select(g => g.id).ToList() : new List<string> { groupId };
                foreach (string id in remove.deviceIds)
                {
                    _memberships[id].RemoveAll(groupIds.Contains);
                }
            });
        }

        public Task DeleteDevices(List<string> deviceIds)
        {
            return Run(() =>
            {
                CheckDevices(deviceIds);
                foreach (string id in deviceIds)
                {
                    _devices.Remove(FindDevice(id));
                    _memberships.Remove(id);
                    _credentials.Remove(id);
                }
            });
        }

        public Task EnableTLSEnforcement(List<string> deviceIds)
        {
            return SetTLSEnforcement(deviceIds, true);
        }

        public Task DisableTLSEnforcement(List<string> deviceIds)
        {
            return SetTLSEnforcement(deviceIds, false);
        }

        public Task<VerifyJob> VerifyJobs(VerifyDevices request)
        {
            return Run(() =>
            {
                CheckDevices(request.DeviceIDs);
                VerifyJob job = new VerifyJob { name = request.Name };
                _verifyJobs.Add(job);
                return Copy(job);
            });
        }

        /// <summary>
        /// An "Immediate" job adds a device, in the job's group, for each address that no device
        /// has yet. "Automatic" and "Range" jobs are only recorded: there is no network to scan.
        /// </summary>
        public Task<DiscoveryJob> DiscoverDevices(DiscoveryJob job)
        {
            return Run(() =>
            {
                Group group = FindGroup(job.groupId);
                DiscoveryJob stored = Copy(job);
                stored.discoveryJobId = NewId();
                _discoveryJobs.Add(stored);
                if (job.discoveryType == "Immediate" && job.ipAddresses != null)
                {
                    foreach (string address in job.ipAddresses)
                    {
                        if (!_devices.Any(d => d.ipAddress == address))
                        {
                            AddDevice(address, group);
                        }
                    }
                }
                return Copy(stored);
            });
        }
        #endregion

        #region Credentials
        public Task<Credential> GetDeviceCredentials(string deviceId)
        {
            return Run(() =>
            {
                FindDevice(deviceId);
                return WithoutSecrets(_credentials[deviceId]);
            });
        }

        public Task<Credential> GetGlobalCredentials()
        {
            return Run(() => WithoutSecrets(_globalCredential));
        }

        public Task SetDeviceCredentials(string deviceId, Credential credential)
        {
            return SetDeviceCredentials(new DeviceCredential { DeviceIds = new List<string> { deviceId }, credential = credential });
        }

        public Task SetDeviceCredentials(DeviceCredential request)
        {
            return Run(() =>
            {
                CheckDevices(request.DeviceIds);
                foreach (string id in request.DeviceIds)
                {
                    Apply(_credentials[id], request.credential);
                    FindDevice(id).hasCredentials = HasAnySet(_credentials[id]);
                }
            });
        }

        public Task SetGlobalCredentials(Credential credential)
        {
            return Run(() => Apply(_globalCredential, credential));
        }

        public Task CopyAndPasteDeviceCredentials(string sourceId, List<string> targetIds)
        {
            return Run(() =>
            {
                FindDevice(sourceId);
                CheckDevices(targetIds);
                foreach (string id in targetIds)
                {
                    Credential copy = Copy(_credentials[sourceId]);
                    copy.id = NewId();
                    _credentials[id] = copy;
                    FindDevice(id).hasCredentials = HasAnySet(copy);
                }
            });
        }
        #endregion

        #region Helpers
        private Task<T> Run<T>(Func<T> request)
        {
            return Task.Run(() =>
            {
                lock (_lock)
                {
                    return request();
                }
            });
        }

        private Task Run(Action request)
        {
            return Run<object>(() =>
            {
                request();
                return null;
            });
        }

        private string NewId()
        {
            return (++_lastId).ToString();
        }

        private static T Copy<T>(T value)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, value);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }

        private Group FindGroup(string id)
        {
            Group group = _groups.FirstOrDefault(g => g.id == id);
            if (group == null)
            {
                throw new SELBELIAException("The group does not exist.");
            }
            return group;
        }

        private Device FindDevice(string id)
        {
            Device device = _devices.FirstOrDefault(d => d.id == id);
            if (device == null)
            {
                throw new SELBELIAException("The device does not exist.");
            }
            return device;
        }

        private void CheckDevices(IEnumerable<string> deviceIds)
        {
            foreach (string id in deviceIds)
            {
                FindDevice(id);
            }
        }

        private static bool IsRoot(Group group)
        {
            return group.groupType == "RootAllDevices" || group.groupType == "RootCustom";
        }

        /// <summary>
        /// Custom groups are kept under the RootCustom group, never under RootAllDevices.
        /// </summary>
        private static void CheckParent(Group parent)
        {
            if (parent.groupType == "RootAllDevices")
            {
                throw new SELBELIAException("Groups go under All Groups, not under All Devices.");
            }
        }

        /// <summary>
        /// The group followed by all its subgroups.
        /// </summary>
        private List<Group> Subtree(Group group)
        {
            List<Group> result = new List<Group> { group };
            for (int i = 0; i < result.Count; i++)
            {
                result.AddRange(_groups.Where(g => g.parentGroupId == result[i].id));
            }
            return result;
        }

        /// <summary>
        /// A copy of the group with its parent's name and its device count.
        /// </summary>
        private Group Show(Group group)
        {
            Group copy = Copy(group);
            copy.parentGroupName = _groups.Where(g => g.id == group.parentGroupId).Select(g => g.name).FirstOrDefault() ?? "";
            copy.devicesCount = group.groupType == "RootAllDevices" ? _devices.Count : _memberships.Values.Count(m => m.Contains(group.id));
            return copy;
        }

        /// <summary>
        /// The device found at the address: nothing is known of it until it is assessed.
        /// </summary>
        private void AddDevice(string address, Group group)
        {
            Device device = new Device
            {
                id = NewId(),
                ipAddress = address,
                discoveryDate = DateTime.Now.ToString("s"),
                deviceStatus = "noinformation",
                deviceStatusExtended = "noinformation",
                deviceSupportedStatus = "unknown",
                assessmentStatus = "",
                lastAssessedDate = "9999-12-31T00:00:00",
            };
            _devices.Add(device);
            _memberships[device.id] = new List<string>();
            AddMember(group, device.id);
            _credentials[device.id] = NewCredential();
        }

        private void AddMember(Group group, string deviceId)
        {
            // Every device is in the RootAllDevices group already.
            if (group.groupType != "RootAllDevices" && !_memberships[deviceId].Contains(group.id))
            {
                _memberships[deviceId].Add(group.id);
            }
        }

        private Task SetTLSEnforcement(List<string> deviceIds, bool enforce)
        {
            return Run(() =>
            {
                CheckDevices(deviceIds);
                foreach (string id in deviceIds)
                {
                    FindDevice(id).enforceSslCertifcateValidation = enforce;
                }
            });
        }

        /// <summary>
        /// Every section off, every secret empty, protocols SHA and DES.
        /// </summary>
        private Credential NewCredential()
        {
            return new Credential
            {
                id = NewId(),
                snmpV1ReadCommunityDevicecredential = new SnmpV1ReadCommunityDevicecredential { readCommunityName = "" },
                snmpV1ReadWriteCommunityDeviceCredential = new SnmpV1ReadWriteCommunityDeviceCredential { readWriteCommunityName = "" },
                ewscredential = new Ewscredential { password = "" },
                fileSystemCredential = new FileSystemCredential { password = "" },
                bootLoadercredential = new BootLoadercredential { password = "" },
                pjlcredential = new Pjlcredential { password = "" },
                snmpV3Devicecredential = new SnmpV3Devicecredential { userName = "", authenticationPassword = "", authenticationProtocolType = "SHA", privacyPassword = "", privacyProtocolType = "DES" },
            };
        }

        /// <summary>
        /// The service never sends a stored secret back.
        /// </summary>
        private static Credential WithoutSecrets(Credential stored)
        {
            Credential copy = Copy(stored);
            copy.snmpV1ReadCommunityDevicecredential.readCommunityName = "";
            copy.snmpV1ReadWriteCommunityDeviceCredential.readWriteCommunityName = "";
            copy.ewscredential.password = "";
            copy.fileSystemCredential.password = "";
            copy.bootLoadercredential.password = "";
            copy.pjlcredential.password = "";
            copy.snmpV3Devicecredential.authenticationPassword = "";
            copy.snmpV3Devicecredential.privacyPassword = "";
            return copy;
        }

        private static bool HasAnySet(Credential credential)
        {
            return credential.snmpV1ReadCommunityDevicecredential.isSnmpV1GetCommunityNameSet
                || credential.snmpV1ReadWriteCommunityDeviceCredential.isSnmpV1SetCommunityNameSet
                || credential.ewscredential.isPasswordSet
                || credential.fileSystemCredential.isPasswordSet
                || credential.bootLoadercredential.isPasswordSet
                || credential.pjlcredential.isPasswordSet
                || credential.snmpV3Devicecredential.isSnmpV3UserNameSet;
        }

        /// <summary>
        /// Stores each section whose updated flag is set; a null section is reset to the default.
        /// </summary>
        private void Apply(Credential stored, Credential sent)
        {
            Credential reset = NewCredential();

            SnmpV1ReadCommunityDevicecredential read = sent.snmpV1ReadCommunityDevicecredential;
            if (read == null)
            {
                stored.snmpV1ReadCommunityDevicecredential = reset.snmpV1ReadCommunityDevicecredential;
            }
            else if (read.isSnmpV1GetCommunityNameUpdated)
            {
                stored.snmpV1ReadCommunityDevicecredential.isSnmpV1GetCommunityNameSet = read.isSnmpV1GetCommunityNameSet;
                stored.snmpV1ReadCommunityDevicecredential.readCommunityName = read.readCommunityName;
            }

            SnmpV1ReadWriteCommunityDeviceCredential readWrite = sent.snmpV1ReadWriteCommunityDeviceCredential;
            if (readWrite == null)
            {
                stored.snmpV1ReadWriteCommunityDeviceCredential = reset.snmpV1ReadWriteCommunityDeviceCredential;
            }
            else if (readWrite.isSnmpV1SetCommunityNameSetUpdated)
            {
                stored.snmpV1ReadWriteCommunityDeviceCredential.isSnmpV1SetCommunityNameSet = readWrite.isSnmpV1SetCommunityNameSet;
                stored.snmpV1ReadWriteCommunityDeviceCredential.readWriteCommunityName = readWrite.readWriteCommunityName;
            }

            stored.ewscredential = Apply(stored.ewscredential, sent.ewscredential, reset.ewscredential);
            stored.fileSystemCredential = Apply(stored.fileSystemCredential, sent.fileSystemCredential, reset.fileSystemCredential);
            stored.bootLoadercredential = Apply(stored.bootLoadercredential, sent.bootLoadercredential, reset.bootLoadercredential);
            stored.pjlcredential = Apply(stored.pjlcredential, sent.pjlcredential, reset.pjlcredential);

            SnmpV3Devicecredential v3 = sent.snmpV3Devicecredential;
            if (v3 == null)
            {
                stored.snmpV3Devicecredential = reset.snmpV3Devicecredential;
                return;
            }
            SnmpV3Devicecredential storedV3 = stored.snmpV3Devicecredential;
            if (v3.isSnmpV3UserNameUpdated)
            {
                storedV3.isSnmpV3UserNameSet = v3.isSnmpV3UserNameSet;
                storedV3.userName = v3.userName;
            }
            if (v3.isSnmpV3AuthenticationPasswordUpdated)
            {
                storedV3.isSnmpV3AuthenticationPasswordSet = v3.isSnmpV3AuthenticationPasswordSet;
                storedV3.authenticationPassword = v3.authenticationPassword;
            }
            if (v3.isSnmpV3AuthenticationProtocolUpdated)
            {
                storedV3.isSnmpV3AuthenticationProtocolSet = v3.isSnmpV3AuthenticationProtocolSet;
                storedV3.authenticationProtocolType = v3.authenticationProtocolType;
            }
            if (v3.isSnmpV3PrivacyPasswordUpdated)
            {
                storedV3.isSnmpV3PrivacyPasswordSet = v3.isSnmpV3PrivacyPasswordSet;
                storedV3.privacyPassword = v3.privacyPassword;
            }
            if (v3.isSnmpV3PrivacyProtocolUpdated)
            {
                storedV3.isSnmpV3PrivacyProtocolSet = v3.isSnmpV3PrivacyProtocolSet;
                storedV3.privacyProtocolType = v3.privacyProtocolType;
            }
        }

        private static T Apply<T>(T stored, T sent, T reset) where T : PasswordCredential
        {
            if (sent == null)
            {
                return reset;
            }
            if (sent.isPasswordUpdated)
            {
                stored.isPasswordSet = sent.isPasswordSet;
                stored.password = sent.password;
            }
            return stored;
        }
        #endregion
    }
}

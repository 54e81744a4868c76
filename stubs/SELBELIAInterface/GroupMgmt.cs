// Stand-in for the device-management web service's data classes (in-memory service, see SELBELIAManager).
using System.Collections.Generic;

namespace IXVEVO.Selbelia.Web.GroupMgmt
{
    public class Group
    {
        public string id;
        public string name;
        public string groupType;
        public string parentGroupId;
        public string parentGroupName;
        public int devicesCount;
    }

    public class RemoveDevice
    {
        public List<string> deviceIds;
        public bool removeFromChildrenGroups;
    }
}

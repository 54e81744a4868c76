// Stand-in for the device-management web service's data classes (in-memory service, see SELBELIAManager).
using System.Collections.Generic;

namespace IXVEVO.Selbelia.Web.DiscoveryMgmt
{
    public class DiscoveryJob
    {
        public string groupId;
        public string discoveryType;
        public string discoveryJobName;
        public string startIPRange;
        public string endIPRange;
        public string discoveryJobId;
        public int hops;
        public List<string> ipAddresses;
    }
}

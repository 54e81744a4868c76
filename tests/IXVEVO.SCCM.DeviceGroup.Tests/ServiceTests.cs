/*
 * Runs view model and model calls against the live service through SELBELIAManager.Instance and
 * SELBELIAModel. RootOf finds a root group by type. CreateGroup blocks until the service returns
 * the new group. Discover runs an immediate discovery of one address into the all-devices root and
 * then looks the device up by that address. The tests cover root listing, the group chain, lookup
 * of a missing group, verifying with nothing selected, SSL/TLS enforcement and a rename the
 * service refuses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.SCCM.DeviceGroup.Model;
using IXVEVO.SCCM.DeviceGroup.ViewModel;
using IXVEVO.SCCM.SELBELIAInterface;
using IXVEVO.Selbelia.Web.DeviceMgmt;
using IXVEVO.Selbelia.Web.DiscoveryMgmt;
using IXVEVO.Selbelia.Web.GroupMgmt;
using Xunit;

namespace IXVEVO.SCCM.DeviceGroup.Tests
{
    /// <summary>
    /// Paths that reach the service behind SELBELIAManager.Instance. The service is shared, so each
    /// test adds its own groups and addresses and assumes nothing beyond the two root groups.
    /// </summary>
    public class ServiceTests
    {
        private static Group RootOf(string groupType)
        {
            // Single throws unless exactly one group has that type.
            return new SELBELIAModel().GetGroupList().Single(g => g.groupType == groupType);
        }

        private static Group CreateGroup(string name, Group parent)
        {
            // Result blocks on the task, so a service failure surfaces as an AggregateException.
            return SELBELIAManager.Instance.CreateGroup(new Group { name = name, groupType = "Custom", parentGroupId = parent.id }).Result;
        }

        private static Device Discover(string address)
        {
            SELBELIAManager.Instance.DiscoverDevices(new DiscoveryJob { groupId = RootOf("RootAllDevices").id, discoveryType = "Immediate", ipAddresses = new List<string> { address } }).Wait();
            // SingleOrDefault gives null if discovery found no device at the address, and throws
            // if two devices share it.
            return new SELBELIAModel().GetDeviceList().SingleOrDefault(d => d.ipAddress == address);
        }

        [Fact]
        public void ModelReturnsTheRootGroupsAndADiscoveredDevice()
        {
            List<Group> groups = new SELBELIAModel().GetGroupList();
            Assert.Contains(groups, g => g.groupType == "RootAllDevices" && g.parentGroupName == "");
            Assert.Contains(groups, g => g.groupType == "RootCustom" && g.parentGroupName == "");

            Assert.NotNull(Discover("198.51.100.1"));
        }

        [Fact]
        public void GroupsIncludingMeRunFromAllGroupsDownToTheGroup()
        {
            Group top = CreateGroup("ServiceTests Top", RootOf("RootCustom"));
            Group below = CreateGroup("ServiceTests Below", top);

            // The chain starts with an entry named "All Groups", followed by the ids from the
            // RootCustom root down to the group itself.
            List<Group> chain = new DeviceListVM().GetGroupsIncludingMe(below.id);

            Assert.Equal("All Groups", chain[0].name);
            Assert.Equal(new[] { RootOf("RootCustom").id, top.id, below.id }, chain.Skip(1).Select(g => g.id));
        }

        [Fact]
        public void FindGroupsWithIdGivesNullForAnUnknownGroup()
        {
            Group group = CreateGroup("ServiceTests Find", RootOf("RootCustom"));
            DeviceListVM vm = new DeviceListVM();

            Assert.Equal(group.id, vm.FindGroupsWithId(group.id).id);
            Assert.Null(vm.FindGroupsWithId("no such group"));
        }

        [Fact]
        public async Task VerifyWithNothingSelectedFailsWithAReason()
        {
            DeviceListVM vm = new DeviceListVM();

            // With no device in the list, verify returns false and records its reason, which
            // GetLastError then returns.
            Assert.False(await vm.VerifyDeviceInListAsync());
            Assert.Contains("No device is selected", vm.GetLastError());
        }

        [Fact]
        public async Task SslTlsEnforcementReachesTheSelectedDevices()
        {
            DeviceListVM vm = new DeviceListVM();
            DeviceItem item = new DeviceItem(Discover("198.51.100.2")) { IsSelected = true };
            vm.DeviceItems.Add(item);

            Assert.True(await vm.EnforceSSLTLSValidAsync());
            // Each device list is re-read through a new model, so the assertions see what the
            // service stored, not the view model's copy.
            Assert.True(new SELBELIAModel().GetDeviceList().Single(d => d.id == item.ID).enforceSslCertifcateValidation);

            Assert.True(await vm.DisableSSLTLSValidAsync());
            Assert.False(new SELBELIAModel().GetDeviceList().Single(d => d.id == item.ID).enforceSslCertifcateValidation);
        }

        [Fact]
        public void TreeRenameFailsWhenTheServiceRefuses()
        {
            GroupWithSelectVM missing = new GroupWithSelectVM(new Group { id = "no such group", name = "Old" }) { IsSelected = true };
            GroupWithSelectVM root = new GroupWithSelectVM(RootOf("RootCustom"));
            root.Children.Add(missing);
            GroupTreeWithSelectVM vm = new GroupTreeWithSelectVM();
            vm.GroupList.Add(root);

            // GetBaseException unwraps any wrapping around the service's SELBELIAException. If
            // nothing is thrown, the ?. yields null and IsType fails; the group must keep its old
            // name.
            Assert.IsType<SELBELIAException>(Record.Exception(() => vm.UpdateGroup("New"))?.GetBaseException());
            Assert.Equal("Old", missing.Name);
        }
    }
}

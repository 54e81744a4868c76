/*
 * Checks what DeviceItem shows for a device, how the sort comparers order device and discovery
 * rows, and how DeviceListVM ties selection to the selected group and toolbar buttons. Root, Lab
 * and Office give every test the same group set: one all-devices root and two custom groups. Item
 * wraps a Device in a DeviceItem. Sorted copies items into an ArrayList, sorts them with a
 * non-generic IComparer and projects one column. The resulting order can then be compared as plain
 * strings.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.SCCM.DeviceGroup.View.Content;
using IXVEVO.SCCM.DeviceGroup.ViewModel;
using IXVEVO.SCCM.SELBELIAInterface.Resources;
using IXVEVO.Selbelia.Web.DeviceMgmt;
using IXVEVO.Selbelia.Web.GroupMgmt;
using Xunit;

namespace IXVEVO.SCCM.DeviceGroup.Tests
{
    public class DeviceListTests
    {
        private static readonly Group Root = new Group { id = "root", groupType = "RootAllDevices", name = "" };
        private static readonly Group Lab = new Group { id = "lab", groupType = "Custom", name = "Lab", devicesCount = 1 };
        private static readonly Group Office = new Group { id = "office", groupType = "Custom", name = "Office" };

        private static DeviceItem Item(params Group[] groups)
        {
            return new DeviceItem(new Device { groups = groups.ToList() });
        }

        private static DeviceItem Item(Device device)
        {
            return new DeviceItem(device);
        }

        private static List<string> Sorted(IComparer comparer, IEnumerable<DeviceItem> items, System.Func<DeviceItem, string> key)
        {
            // An ArrayList is used because the comparers are non-generic IComparer
            // implementations, which List<T>.Sort does not take.
            ArrayList list = new ArrayList(items.ToList());
            list.Sort(comparer);
            return list.Cast<DeviceItem>().Select(key).ToList();
        }

        [Fact]
        public void GroupNameShowsAllDevicesTheOneCustomGroupOrMultipleGroups()
        {
            // The root alone shows the fixed "All Devices" text. With the root plus one custom
            // group, in either order, that group's name shows. Two custom groups give the
            // localized MultipleGroups string.
            Assert.Equal("All Devices", Item(Root).GroupName);
            Assert.Equal("Lab", Item(Root, Lab).GroupName);
            Assert.Equal("Lab", Item(Lab, Root).GroupName);
            Assert.Equal(MUIManager.Instance.GetString("MultipleGroups"), Item(Root, Lab, Office).GroupName);
        }

        [Fact]
        public void NeverAssessedDateShowsBlank()
        {
            // The 9999-12-31 date marks a device that was never assessed and is shown as blank; a
            // real date gives non-empty text.
            Assert.Equal("", Item(new Device { lastAssessedDate = "9999-12-31T00:00:00" }).LastAssessedDate);
            Assert.NotEqual("", Item(new Device { lastAssessedDate = "2024-05-01T00:00:00" }).LastAssessedDate);
        }

        [Fact]
        public void StatusIconsFollowTheirStrings()
        {
            // The strings are given in mixed case ("PASS", "high", "Medium"), so matching ignores
            // case. An empty assessment status gives Not_Accessed, and "offline" gives Error.
            Assert.Equal(DeviceItem.AccesmentStatus_Icon.Passed, Item(new Device { assessmentStatus = "PASS" }).AccessStatus);
            Assert.Equal(DeviceItem.AccesmentStatus_Icon.High_Risk, Item(new Device { assessmentStatus = "high" }).AccessStatus);
            Assert.Equal(DeviceItem.AccesmentStatus_Icon.Medium_Risk, Item(new Device { assessmentStatus = "Medium" }).AccessStatus);
            Assert.Equal(DeviceItem.AccesmentStatus_Icon.Low_Risk, Item(new Device { assessmentStatus = "low" }).AccessStatus);
            Assert.Equal(DeviceItem.AccesmentStatus_Icon.Not_Accessed, Item(new Device { assessmentStatus = "" }).AccessStatus);

            Assert.Equal(DeviceItem.DeviceStatus_Icon.Success, Item(new Device { deviceStatus = "Success" }).DevStatus);
            Assert.Equal(DeviceItem.DeviceStatus_Icon.NoInfo, Item(new Device { deviceStatus = "noinformation" }).DevStatus);
            Assert.Equal(DeviceItem.DeviceStatus_Icon.Error, Item(new Device { deviceStatus = "offline" }).DevStatus);
        }

        [Fact]
        public void IpAddressesSortByNumberWithEmptyAddressesLastAscending()
        {
            string[] addresses = { "10.0.0.10", "", "10.0.0.9", "9.200.0.1" };
            IEnumerable<DeviceItem> items = addresses.Select(a => Item(new Device { ipAddress = a }));

            Assert.Equal(new[] { "9.200.0.1", "10.0.0.9", "10.0.0.10", "" }, Sorted(new SortIpaddresses(true), items, i => i.IpAddress));
            Assert.Equal(new[] { "", "10.0.0.10", "10.0.0.9", "9.200.0.1" }, Sorted(new SortIpaddresses(false), items, i => i.IpAddress));
        }

        [Fact]
        public void AssessDatesSortAsDatesWithNeverAssessedLastAscending()
        {
            string[] dates = { "2023-01-15T00:00:00", "9999-12-31T00:00:00", "2024-05-01T00:00:00", "2022-12-03T00:00:00" };
            // Each id is the date's year, so the sorted order can be read from ID; the
            // never-assessed 9999 date sorts last ascending.
            IEnumerable<DeviceItem> items = dates.Select(d => Item(new Device { id = d.Substring(0, 4), lastAssessedDate = d }));

            Assert.Equal(new[] { "2022", "2023", "2024", "9999" }, Sorted(new SortDeviceAssessDate(true), items, i => i.ID));
        }

        [Fact]
        public void OtherColumnsSortByTheirTextWithEmptyValuesLastAscending()
        {
            IEnumerable<DeviceItem> items = new[] { "Beta", "", "alpha" }.Select(n => Item(new Device { name = n }));

            // "alpha" comes before "Beta", so the text comparison ignores case rather than putting
            // uppercase first; the empty name goes last.
            Assert.Equal(new[] { "alpha", "Beta", "" }, Sorted(new SortOtherDeviceItem(SortOtherDeviceItem.DeviceItemColumn.Name, true), items, i => i.Name));
        }

        [Fact]
        public void DiscoveryAddressesSortByNumberWithEmptyAddressesAlwaysLast()
        {
            ArrayList list = new ArrayList { new IpHostname("10.0.0.10", "a"), new IpHostname("", "b"), new IpHostname("10.0.0.9", "c") };

            // Unlike the device address sorter, the discovery sorter keeps the empty address last
            // in both directions.
            list.Sort(new SortDiscoveryIpaddresses(true));
            Assert.Equal(new[] { "10.0.0.9", "10.0.0.10", "" }, list.Cast<IpHostname>().Select(i => i.IPAddress));
            list.Sort(new SortDiscoveryIpaddresses(false));
            Assert.Equal(new[] { "10.0.0.10", "10.0.0.9", "" }, list.Cast<IpHostname>().Select(i => i.IPAddress));
        }

        [Fact]
        public void SelectAllUnderAGroupCountsAndChecksOnlyThatGroupsDevices()
        {
            DeviceListVM vm = new DeviceListVM();
            DeviceItem inLab = Item(Root, Lab);
            DeviceItem elsewhere = Item(Root);
            vm.DeviceItems.Add(inLab);
            vm.DeviceItems.Add(elsewhere);
            vm.SelectedGroup = new GroupVM(Lab);

            // With Lab selected, only Lab's devices count, so checking the one Lab device makes
            // IsAllSelected true even though the other device is unchecked.
            inLab.IsSelected = true;
            Assert.True(vm.IsAllSelected);

            elsewhere.IsSelected = true;
            inLab.IsSelected = false;
            // Setting IsAllSelected checks the Lab device and unchecks the device outside Lab.
            vm.IsAllSelected = true;
            Assert.True(inLab.IsSelected);
            Assert.False(elsewhere.IsSelected);

            vm.IsAllSelected = false;
            Assert.False(inLab.IsSelected);
        }

        [Fact]
        public void ToolbarStatesFollowTheSelectionTheGroupAndTheCopiedDevice()
        {
            DeviceListVM vm = new DeviceListVM();
            DeviceItem first = Item(new Device { id = "1", groups = new List<Group> { Root, Lab } });
            DeviceItem second = Item(new Device { id = "2", groups = new List<Group> { Root, Lab } });
            vm.DeviceItems.Add(first);
            vm.DeviceItems.Add(second);
            vm.SelectedGroup = new GroupVM(Lab);
            // Nothing is selected yet, so the function buttons are off.
            Assert.False(vm.IsFunctionButtonEnalbed);

            first.IsSelected = true;
            Assert.True(vm.IsFunctionButtonEnalbed);
            Assert.True(vm.IsRemoveButtonEnalbed);
            Assert.True(vm.IsCopyButtonEnalbed);
            Assert.False(vm.IsPasteButtonEnalbed);

            second.IsSelected = true;
            // With both devices selected and a device id copied, copy turns off and paste turns
            // on.
            vm.CopiedDeviceId = "1";
            Assert.False(vm.IsCopyButtonEnalbed);
            Assert.True(vm.IsPasteButtonEnalbed);

            // Under the all-devices root, removal is disabled even with devices selected.
            vm.SelectedGroup = new GroupVM(Root);
            Assert.False(vm.IsRemoveButtonEnalbed);
        }
    }
}

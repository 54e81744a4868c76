/*
 * Checks group view models: the fixed display names of the two root group types, move-target
 * disabling in the flat GroupListVM, and selection and local removal in the GroupTreeWithSelectVM
 * tree. Node builds a custom group whose id is also its name and attaches the given children. This
 * lets the trees below be written as nested calls.
 */
using System.Linq;
using IXVEVO.SCCM.DeviceGroup.ViewModel;
using IXVEVO.Selbelia.Web.GroupMgmt;
using Xunit;

namespace IXVEVO.SCCM.DeviceGroup.Tests
{
    public class GroupTests
    {
        private static GroupWithSelectVM Node(string id, params GroupWithSelectVM[] children)
        {
            GroupWithSelectVM node = new GroupWithSelectVM(new Group { id = id, name = id, groupType = "Custom" });
            foreach (GroupWithSelectVM child in children)
            {
                node.Children.Add(child);
            }
            return node;
        }

        [Fact]
        public void RootGroupsShowTheirFixedNames()
        {
            Assert.Equal("All Devices", new GroupVM(new Group { groupType = "RootAllDevices", name = "x" }).Name);
            Assert.Equal("All Groups", new GroupVM(new Group { groupType = "RootCustom", name = "x" }).Name);
            Assert.Equal("Lab", new GroupVM(new Group { groupType = "Custom", name = "Lab" }).Name);
        }

        [Fact]
        public void MoveTargetsExcludeTheGroupAndItsWholeSubtreeOnly()
        {
            GroupListVM list = new GroupListVM();
            // The flat list is in display order, and Level gives each entry's depth. The subtree
            // of "a" is every following entry deeper than level 1 (a1, a1x, a2), up to b, which
            // returns to level 1.
            var tree = new[] { ("root", 0), ("a", 1), ("a1", 2), ("a1x", 3), ("a2", 2), ("b", 1), ("b1", 2), ("c", 0) };
            foreach (var (id, level) in tree)
            {
                list.GroupList.Add(new GroupVM(new Group { id = id }) { Level = level });
            }

            list.SetGroupItemDisableToMove("a");

            // Only "a" and its subtree are disabled; the sibling b, its child b1 and the separate
            // top-level c stay enabled.
            Assert.Equal(new[] { "root", "b", "b1", "c" }, list.GroupList.Where(g => g.Enabled).Select(g => g.ID));
        }

        [Fact]
        public void SelectionCountsCheckedDescendantsButNeverARoot()
        {
            GroupWithSelectVM child = Node("child");
            GroupWithSelectVM parent = Node("parent", child);
            GroupWithSelectVM nested = Node("nested");
            // "unchecked" stays unselected, but its selected child "nested" is still counted.
            GroupWithSelectVM root = Node("root", parent, Node("unchecked", nested));
            GroupTreeWithSelectVM vm = new GroupTreeWithSelectVM();
            vm.GroupList.Add(root);

            root.IsSelected = true;
            parent.IsSelected = true;
            child.IsSelected = true;
            nested.IsSelected = true;

            // Root is selected yet not counted, so the count is 3 (parent, child, nested),
            // returned in tree order.
            Assert.Equal(3, vm.GetSelectedItemsCount());
            Assert.Equal(new[] { parent, child, nested }, vm.GetSelectedItems());
        }

        [Fact]
        public void LocalRemovalTakesEverySelectedGroupOutOfTheTree()
        {
            GroupWithSelectVM nested = Node("nested");
            GroupWithSelectVM branch = Node("branch", nested);
            GroupWithSelectVM root = Node("root", Node("a"), Node("b"), Node("kept"), branch);
            GroupTreeWithSelectVM vm = new GroupTreeWithSelectVM();
            vm.GroupList.Add(root);
            // Selects the first two children, a and b, plus nested, which sits one level deeper
            // under branch.
            foreach (GroupWithSelectVM item in root.Children.Take(2).Concat(new[] { nested }))
            {
                item.IsSelected = true;
            }

            vm.RemoveParentItemOfSelectedChild();

            // The selected groups a and b are gone from the root. Branch stays but loses its
            // selected child, so it ends up empty.
            Assert.Equal(new[] { "kept", "branch" }, root.Children.Select(g => g.ID));
            Assert.Empty(branch.Children);
        }
    }
}

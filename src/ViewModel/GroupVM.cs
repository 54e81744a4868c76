/*
 * Wraps one Group record for the flat group list and exposes its fields read-only, plus two values
 * GroupListVM sets: Level, the depth in the tree, and Enabled, which SetGroupItemDisableToMove
 * toggles.
 */
using IXVEVO.SCCM.Asset.ViewModel;
using IXVEVO.Selbelia.Web.GroupMgmt;
using System.Windows.Threading;
using IXVEVO.SCCM.SELBELIAInterface;


namespace IXVEVO.SCCM.DeviceGroup.ViewModel
{
    public class GroupVM : ViewModelBase
    {
        private IXVEVO.Selbelia.Web.GroupMgmt.Group _groupItem;
        private bool _enabled;
        /// <summary>
        /// -1 means the item has not been placed in the tree; GroupListVM only attaches items still
        /// at -1, which keeps an item from being added twice.
        /// </summary>
        private int _level=-1;
        public GroupVM(IXVEVO.Selbelia.Web.GroupMgmt.Group groupItem)
        {
            _groupItem = groupItem;
        }

        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }

        public IXVEVO.Selbelia.Web.GroupMgmt.Group GroupItem
        {
            get { return _groupItem; }
            set { _groupItem = value; }
        }
       
        public string ID
        {
            get
            {
                return _groupItem.id;
            }
        }

        public string Name
	    {
            get 
            {
                // The two root types show fixed display names in place of the stored name, and
                // GroupListVM sorts and compares by this value.
                if (_groupItem.groupType == "RootAllDevices")
                {
                    return "All Devices";
                }
                else if (_groupItem.groupType == "RootCustom")
                {
                    return "All Groups";
                }
                else
                {
                    return _groupItem.name;
                }
	        }
	 
	    }

        public string GroupType
        {
            get
            {
                return _groupItem.groupType;
            }
        }

        public string ParentGroupId
        {
            get
            {
                return _groupItem.parentGroupId;
            }
        }

        public string ParentGroupName
        {
            get
            {
                return _groupItem.parentGroupName;
            }
        }

        public int DevicesCount
        {
            get
            {
                return _groupItem.devicesCount;
            }
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }
    }
}

/*
 * Wraps one Group record for a tree with selection and holds nested instances in Children, so each
 * node can carry its own subtree. Setting IsSelected, Level, Children, Name or DevicesCount raises
 * a change notification through OnPropertyChanged. ID, GroupType and the parent fields read
 * straight from the wrapped record.
 */
using IXVEVO.SCCM.Asset.ViewModel;
using IXVEVO.Selbelia.Web.GroupMgmt;
using System.Collections.ObjectModel;

namespace IXVEVO.SCCM.DeviceGroup.ViewModel
{
    public class GroupWithSelectVM : ViewModelBase
    {
        private Group _groupItem;

        /// <summary>
        /// Replacing the whole collection raises a notification here; adds and removes are reported
        /// by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<GroupWithSelectVM> Children
        {
            get { return _Children; }
            set
            {
                _Children = value;
                this.OnPropertyChanged("Children");
            }
        }
        private ObservableCollection<GroupWithSelectVM> _Children = new ObservableCollection<GroupWithSelectVM>();

        /// <summary>
        /// -1 marks a node whose depth has not been assigned yet.
        /// </summary>
        private int _level = -1;
        private bool isSelected;

        public GroupWithSelectVM(IXVEVO.Selbelia.Web.GroupMgmt.Group groupItem)
        {
            _groupItem = groupItem;
        }

        public IXVEVO.Selbelia.Web.GroupMgmt.Group GroupItem
        {
            get { return _groupItem; }
            set { _groupItem = value; }
        }


        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }

        public int Level
        {
            get { return _level; }
            set
            {
                _level = value;
                this.OnPropertyChanged("Level");
            }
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
                return _groupItem.name;
            }
            // Writes through to the wrapped Group record instead of keeping a separate name here.
            set
            {
                _groupItem.name = value;
                this.OnPropertyChanged("Name");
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
            // Like Name, this changes the wrapped Group record's count itself.
            set
            {
                _groupItem.devicesCount = value;
                this.OnPropertyChanged("DevicesCount");
            }
        }
    }
}

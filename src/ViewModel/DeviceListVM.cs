using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Threading.Tasks;
using IXVEVO.Selbelia.Web.DeviceMgmt;

using System.Xaml;
using System.Windows.Documents;

using System.Collections.Specialized;
using IXVEVO.SCCM.Asset.ViewModel;
using IXVEVO.SCCM.Asset;

using IXVEVO.SCCM.SELBELIAInterface;

namespace IXVEVO.SCCM.DeviceGroup.ViewModel
{
    public class DeviceListVM : MainViewVM
    {
        private readonly Dispatcher _Dispatcher;

        private string _CopiedDeviceId = "";

        /// <summary>
        /// Get if all items are selected or not.
        /// </summary>
        public bool IsAllSelected
        {
            get 
            {
                if (_DeviceItems.Count == 0)
                    return false;

                // A selected group with no devices reports false, so the header checkbox is not
                // shown as checked for an empty view.
                if (SelectedGroup != null && SelectedGroup.DevicesCount == 0)
                    return false;

                foreach (var deviceitem in _DeviceItems)
                {
                    if (SelectedGroup != null)
                    {
                        // When a group is selected, only the devices in that group count. Devices
                        // outside it never make the result false, so "all selected" means all
                        // devices of the shown group are checked.
                        if (deviceitem.DeviceItem_.groups.Where(l => l.id == SelectedGroup.ID).Count() <= 0)
                            continue;

                        if (!deviceitem.IsSelected)
                            return false;
                    }
                    else
                    {
                        if (!deviceitem.IsSelected)
                            return false;
                    }
                }
                return true;
            } 
            set 
            {
                foreach (var deviceitem in _DeviceItems)
                {
                    if (SelectedGroup != null)
                    {
                        if (deviceitem.DeviceItem_.groups.Where(l => l.id == SelectedGroup.ID).Count() > 0)
                            deviceitem.IsSelected = value;
                        else
                        {
                            // Checking "select all" under a group filter checks only that group's
                            // devices and unchecks the others, so nothing hidden stays selected.
                            // Unchecking it clears every device.
                            if (value)
                                deviceitem.IsSelected = false;
                            else
                                deviceitem.IsSelected = value;
                        }
                    }
                    else
                    {
                        deviceitem.IsSelected = value;
                    }
                }

                OnPropertyChanged("IsAllSelected");
            }
        }

        /// <summary>
        /// Get if Function Button(Assign,...) in DeviceToolbar is enabled or not.
        /// </summary>
        public bool IsFunctionButtonEnalbed
        {
            get
            {
                // Buttons that act on a selection are off when the list is empty or nothing is
                // checked.
                if (_DeviceItems.Count == 0)
                    return false;

                if (GetSelectedItemsCount() <= 0)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Get if Remove Button in DeviceToolbar is enabled or not.
        /// </summary>
        public bool IsRemoveButtonEnalbed
        {
            get
            {
                if (_DeviceItems.Count == 0)
                    return false;

                if (SelectedGroup == null)
                    return false;

                if (SelectedGroup.GroupType == "RootAllDevices")
                    return false;

                if(GetSelectedItemsCount() <= 0)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Get if Copy Button in DeviceToolbar is enabled or not.
        /// </summary>
        public bool IsCopyButtonEnalbed
        {
            get
            {
                if (_DeviceItems.Count == 0)
                    return false;

                // Copy needs exactly one checked device, because only one credential source can be
                // held.
                if (GetSelectedItemsCount() != 1)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Get if Paste Button in DeviceToolbar is enabled or not.
        /// </summary>
        public bool IsPasteButtonEnalbed
        {
            get
            {
                if (_DeviceItems.Count == 0)
                    return false;

                // Paste needs a target selection and a copied source ID.
                if(GetSelectedItemsCount() <= 0 || string.IsNullOrEmpty(_CopiedDeviceId))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Set and get copied device(Paramter) id.
        /// </summary>
        public string CopiedDeviceId
        {
            set 
            {
                _CopiedDeviceId = value;
                // The Paste button depends on this value, so it is re-evaluated on every
                // assignment.
                OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.IsPasteButtonEnalbed));
            }
            get { return _CopiedDeviceId; }
        }

        private ObservableCollection<DeviceItem> _DeviceItems = new ObservableCollection<DeviceItem>();
        /// <summary>
        /// Set and get device item list.
        /// </summary>
        public ObservableCollection<DeviceItem> DeviceItems
        {
            get { return _DeviceItems; }
            set
            {
                _DeviceItems = value;
                OnPropertyChanged("DeviceItems");
            }
        }

        private ObservableCollection<GroupVM> _MyGroupList = new ObservableCollection<GroupVM>();
        /// <summary>
        /// Set and get my chosen group list.
        /// </summary>
        public ObservableCollection<GroupVM> MyGroupList
        {
            get { return _MyGroupList; }
            set
            {
                _MyGroupList = value;
                OnPropertyChanged("MyGroupList");
            }
        }

        private int _SelectedGroupIndex = 0;
        /// <summary>
        /// Set and get current group index which is selected in view.
        /// </summary>
        public int SelectedGroupIndex
        {
            get { return _SelectedGroupIndex; }
            set
            {
                _SelectedGroupIndex = value;
                OnPropertyChanged("SelectedGroupIndex");
            }
        }

        private GroupVM _selectGroup = null;
        /// <summary>
        /// Set and get current selected group item.
        /// </summary>
        public GroupVM SelectedGroup
        {
            set 
            {
                _selectGroup = value;
                OnPropertyChanged("SelectedGroup");
            }
            get { return _selectGroup; }
        }

        /// <summary>
        /// Set and Get group list view model class.
        /// </summary>
        public GroupListVM GroupListVM
        {
            // Stored on the parent view model, so it is shared with the other views of that
            // parent.
            set { this.ParentVM.GroupListVM = value; }
            get { return this.ParentVM.GroupListVM; }
        }

        /// <summary>
        /// Get Device count which is selected.
        /// </summary>
        public int SelectedItemsCount
        {
            get { return GetSelectedItemsCount(); }
        }

        /// <summary>
        /// Set and get if enable enforce ssl cert' validation.
        /// </summary>
        public bool EnableEnforceSslCertifcateValidation
        {
            set 
            {
                // The assigned value is not used. Every selected item is set to true.
                foreach (var item in _DeviceItems.Where(l => l.IsSelected).ToList())
                {
                    item.EnforceSslCertifcateValidation = true;
                }
                OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.EnableEnforceSslCertifcateValidation));
            } 
            get
            {
                // With no selected devices this returns true.
                // DisableEnforceSslCertifcateValidation behaves the same way, so both can be true
                // at once.
                bool is_enable = true;
                foreach (var item in _DeviceItems.Where(l => l.IsSelected).ToList())
                {
                    if (!item.EnforceSslCertifcateValidation)
                    {
                        is_enable = false;
                        break;
                    }
                }
                return is_enable;
            }
        }

        /// <summary>
        /// Set and get if disable enforce ssl cert' validation.
        /// </summary>
        public bool DisableEnforceSslCertifcateValidation
        {
            set 
            {
                // The assigned value is not used. Every selected item is set to false.
                foreach (var item in _DeviceItems.Where(l => l.IsSelected).ToList())
                {
                    item.EnforceSslCertifcateValidation = false;
                }
                OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.DisableEnforceSslCertifcateValidation));
            }
            get
            {
                bool is_enable = true;
                foreach (var item in _DeviceItems.Where(l => l.IsSelected).ToList())
                {
                    if (item.EnforceSslCertifcateValidation)
                    {
                        is_enable = false;
                        break;
                    }
                }
                return is_enable;
            }
        }

        
        #region Constructors / Destructura
        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceListVM()
        {
            _Dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewLabel">This label is displayed in view</param>
        /// <param name="parent">Parent class's instance</param>
        /// <param name="vmtype">View model type</param>
        public DeviceListVM(string viewLabel, DeviceGroupWindowVM parent, ViewModelType vmtype)
        {
            this.ViewLabel = viewLabel;
            this.ParentVM = parent;
            this._vmType = vmtype;
            _Dispatcher = Dispatcher.CurrentDispatcher;

            // Only the parameterized constructor subscribes. An instance made with the default
            // constructor never forwards item changes to the toolbar properties.
            _DeviceItems.CollectionChanged += new NotifyCollectionChangedEventHandler(On_DeviceList_Changed);
        }

        private void On_DeviceList_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled. Clear raises Reset, which carries no OldItems, so
            // cleared items keep this handler attached.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (DeviceItem newitem in e.NewItems)
                {
                    newitem.PropertyChanged += new PropertyChangedEventHandler(OnDeviceItem_PropertyChanged);   
                }   
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (DeviceItem olditem in e.OldItems)
                {
                    olditem.PropertyChanged -= new PropertyChangedEventHandler(OnDeviceItem_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Any property change on any item re-evaluates every toolbar state, because selection and
        /// SSL state both come from the items.
        /// </summary>
        private void OnDeviceItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsPasteButtonEnalbed is not raised here. It is raised only from the CopiedDeviceId
            // setter and after a delete.
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.IsAllSelected));
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.IsFunctionButtonEnalbed));
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.IsRemoveButtonEnalbed));
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.IsCopyButtonEnalbed));
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.EnableEnforceSslCertifcateValidation));
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.DisableEnforceSslCertifcateValidation));
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.SelectedItemsCount));
        }
        #endregion // Constructors / Destructura

        #region Get and Set Device List
        /// <summary>
        /// Update device list and group list.
        /// </summary>
        /// <returns>If receive data is successed or not.</returns>
        public async Task<bool> AllRefresh()
        {
            // The busy flag is cleared on every return path. Exceptions are caught inside the
            // tasks, so the awaits return false instead of throwing.
            this.IsAyncOperationRunning = true;
            // Devices load before groups, and the group refresh runs only if the device load
            // succeeded.
            if (await GetDeviceListAsync())
            {
                if (await GroupRefreshAsync())
                {
                    this.IsAyncOperationRunning = false;
                    return true;
                }
            }
            this.IsAyncOperationRunning = false;
            return false;
        }

        /// <summary>
        /// Update device item list only.
        /// </summary>
        /// <returns>If receive data is successed or not.</returns>
        public async Task<bool> DeviceRefresh()
        {
            this.IsAyncOperationRunning = true;
            if (await GetDeviceListAsync())
            {
                this.IsAyncOperationRunning = false;
                return true;
            }
            this.IsAyncOperationRunning = false;
            return false;
        }

        /// <summary>
        /// Update device item list in asynchronous operation.
        /// </summary>
        /// <returns>If receive data is successed or not.</returns>
        public Task<bool> GetDeviceListAsync()
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                // The collection is bound to the view, so it is cleared and filled on the
                // dispatcher thread that created this object, while the API calls block on a pool
                // thread.
                _Dispatcher.Invoke((Action)delegate
                {
                    _DeviceItems.Clear();
                });
                try
                {
                    /* Receive data from Api */
                    var job = SELBELIAManager.Instance.GetAllDeviceList();
                    // Wait blocks a pool thread, not the UI thread, because this runs inside
                    // StartNew.
                    job.Wait();

                    var devicelist = job.Result;
                    var rootgroup = FindRootAllDevicesGroup();
                    // Without the root group the load stops with false. The list was already
                    // cleared above, so the view stays empty and errorMsg holds the reason from
                    // FindRootAllDevicesGroup.
                    if (rootgroup == null)
                    {
                        return false;
                    }
                    foreach (var device in devicelist)
                    {
                        // A device returned without groups is given the "RootAllDevices" group.
                        // Code that reads DeviceItem_.groups, such as IsAllSelected and
                        // GetMyGroupList, can then rely on the list not being null, and the device
                        // still shows under the all-devices group.
                        if (device.groups == null)
                        {
                            device.groups = new List<Selbelia.Web.GroupMgmt.Group>();
                            device.groups.Add(rootgroup);
                        }

                        _Dispatcher.Invoke((Action)delegate
                        {
                            // Each Add raises CollectionChanged, so On_DeviceList_Changed attaches
                            // the selection handler to the new item.
                            DeviceItems.Add(new DeviceItem(device));
                        });

                    }
                    // These notifications run on the pool thread, after all items have been added,
                    // so the button states reflect the new list.
                    OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.IsAllSelected));
                    OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.IsFunctionButtonEnalbed));
                    OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.IsRemoveButtonEnalbed));
                    OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.IsCopyButtonEnalbed));
                    OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.SelectedItemsCount));
                    
                    return true;
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    // The innermost exception is used because Wait wraps failures in
                    // AggregateException. Its message replaces the outer one only when it is an
                    // SELBELIAException.
                    while (e.InnerException != null)
                        e = e.InnerException;
                    if (e is SELBELIAException)
                        errorMsg = e.ToString();

                }
                return false;
            });
        }
        #endregion // Get and Set Device List

        #region Get and Set Group
        /// <summary>
        /// Update group list.
        /// </summary>
        /// <returns>If receive data is successed or not.</returns>
        public async Task<bool> GroupRefresh()
        {
            this.IsAyncOperationRunning = true;
            if (await GroupRefreshAsync())
            {
                this.IsAyncOperationRunning = false;
                return true;
            }
            this.IsAyncOperationRunning = false;
            return false;
        }

        /// <summary>
        /// Update group list in asynchronous operation
        /// </summary>
        /// <returns>If receive data is successed or not.</returns>
        private Task<bool> GroupRefreshAsync()
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    // Get a current selected group
                    var currentSelectedGroup = SelectedGroup;

                    var job = this.GroupListVM.Refresh();
                    job.Wait();
                    if (!job.Result)
                    {
                        errorMsg = "Failed to get Group list\r\n - " + this.GroupListVM.GetLastError();
                        return false;
                    }

                    // The selection falls back to index 0 when nothing was selected, the new list
                    // is empty, or the stored index is larger than the new count. Example: an
                    // index of 5 with 3 groups resets to 0. An index equal to the count is not
                    // reset here.
                    if (currentSelectedGroup == null || 
                        this.GroupListVM.GroupList.Count == 0 || 
                        this.GroupListVM.GroupList.Count < SelectedGroupIndex)
                    {
                        SelectedGroupIndex = 0;
                    }
                    else
                    {
                        // The group is matched by ID, not by reference. When the previously
                        // selected group no longer exists, index 0 is selected instead.
                        var selectedGroupList = (from o in this.GroupListVM.GroupList where o.ID == currentSelectedGroup.ID select o).ToList<GroupVM>();
                        if (selectedGroupList.Count > 0)
                        {
                            SelectedGroup = selectedGroupList[0];
                        }
                        else
                        {
                            SelectedGroupIndex = 0;
                        }
                    }

                    return true;
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    while (e.InnerException != null)
                        e = e.InnerException;
                    if (e is SELBELIAException)
                        errorMsg = e.ToString();

                }
                return false;
            });
        }
        #endregion // Get and Set Group

        #region Find Group
        /// <summary>
        /// Search and Get root group.
        /// </summary>
        /// <returns>root group item or null</returns>
        public Selbelia.Web.GroupMgmt.Group FindRootAllDevicesGroup()
        {
            try
            {
                /* Receive group list data from Api */
                var getGroupListJob = SELBELIAManager.Instance.GetGroups();
                getGroupListJob.Wait();
                var groupList = getGroupListJob.Result;
                // An empty group list counts as a failure.
                if (groupList.Count < 1)
                {
                    errorMsg = "Failed to get group list.";
                    return null;
                }

                // The first group with type "RootAllDevices" is returned. Null means it was not
                // found, the list was empty, or the call failed, and errorMsg is set only in the
                // last two cases.
                foreach (var item in groupList.Where(l => l.groupType == "RootAllDevices").ToList())
                {
                    return item;
                }
            }
            catch (Exception e)
            {
                errorMsg = e.Message;
                while (e.InnerException != null)
                    e = e.InnerException;
                if (e is SELBELIAException)
                    errorMsg = e.ToString();

            }
            return null;
        }
        #endregion Find Group

        #region Check Function Button
        /// <summary>
        /// Get selected devices count which is checked.
        /// </summary>
        /// <returns></returns>
        public int GetSelectedItemsCount()
        {
            // Counts the checked devices in the full list, including devices outside the selected
            // group.
            return _DeviceItems.Where(l => l.IsSelected).Count();
        }
        #endregion Check Function Button

        #region Verification
        /// <summary>
        /// Verify device in asynchronous operation.
        /// </summary>
        /// <returns>If task is successed or not.</returns>
        public async Task<bool> VerifyDeviceInList()
        {
            this.IsAyncOperationRunning = true;
            if (await VerifyDeviceInListAsync())
            {
                this.IsAyncOperationRunning = false;
                return true;
            }
            this.IsAyncOperationRunning = false;
            return false;
        }

        /// <summary>
        /// Verify device in List by selected items
        /// </summary>
        /// <returns>If task is successed or not.</returns>
        public Task<bool> VerifyDeviceInListAsync()
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    var selecteddevices = new List<string>();
                    // The selection is copied with ToList so later changes to the collection do
                    // not affect the request.
                    foreach (var deviceitem in _DeviceItems.Where(l => l.IsSelected).ToList())
                    {
                        selecteddevices.Add(deviceitem.ID);
                    }

                    if (selecteddevices.Count > 0)
                    {
                        /* Verify selected devices in Api Server */
                        VerifyDevices verifydevices = new VerifyDevices();
                        verifydevices.DeviceIDs = selecteddevices;
                        // The job name carries the device count. Example: 3 devices give "Verify
                        // Jobs - 3&All Devices".
                        verifydevices.Name = "Verify Jobs - " + selecteddevices.Count;
                        verifydevices.Name += "&All Devices";
                        var job = SELBELIAManager.Instance.VerifyJobs(verifydevices);
                        job.Wait();

                        var jobResponse = job.Result;
                        // Clear selected devices
                        ClearSelectedItems();

                        // An empty job name in the response is treated as a failed verification.
                        if (!string.IsNullOrEmpty(jobResponse.name))
                        {
                            return true;
                        }
                        else
                        {
                            errorMsg = "A verification task has been failed.\r\nJob(s) are invalid.";
                            return false;
                        }
                    }
                    else
                    {
                        errorMsg = "A verification task has been failed.\r\nNo device is selected.";
                    }
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    while (e.InnerException != null)
                        e = e.InnerException;
                    if (e is SELBELIAException)
                        errorMsg = e.ToString();
                }
                return false;
            });
        }
        #endregion Verification

        #region Add Device In Group
        /// <summary>
        /// Search and get my group's info by passed ID.
        /// </summary>
        /// <param name="groupId">A group ID to serch.</param>
        /// <returns>A group item or null</returns>
        public Selbelia.Web.GroupMgmt.Group FindGroupsWithId(string groupId)
        {
            /* Receive data from Api */
            var job = SELBELIAManager.Instance.GetGroups();
            job.Wait();
            var groupList = job.Result;
            if (groupList.Count < 1)
            {
                return null;
            }

            foreach (var item in groupList.Where(l => l.id == groupId).ToList())
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// Search and get my group's info list including my group and all my parent groups.
        /// </summary>
        /// <param name="groupId">A group ID to serch.</param>
        /// <returns>A group list</returns>
        public List<Selbelia.Web.GroupMgmt.Group> GetGroupsIncludingMe(string groupId)
        {
            /* Receive data from Api */
            var job = SELBELIAManager.Instance.GetGroups();
            job.Wait();
            var groupList = job.Result;
            var result = new List<Selbelia.Web.GroupMgmt.Group>();
            // A group list with no entries gives null, not an empty list, so callers must check
            // for both.
            if (groupList.Count < 1)
            {
                return null;
            }

            // The target group is added first. FindParentGroup then puts its ancestors in front,
            // so the result runs from the top ancestor down to the group.
            foreach (var item in groupList )
            {
                if (item.id == groupId)
                {
                    result.Add(item);
                    FindParentGroup(result, groupList);
                    break;
                }
            }

            // The "RootCustom" group is put first and renamed in place. The rename changes the
            // object fetched from GetGroups.
            foreach (var allgroupitem in groupList)
            {
                if (allgroupitem.groupType == "RootCustom")
                {
                    allgroupitem.name = "All Groups";
                    result.Insert(0, allgroupitem);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Search a passed group parent recursively and add it to the parameter list.
        /// </summary>
        /// <param name="mylist">My chosen groups</param>
        /// <param name="allList">All group list</param>
        public void FindParentGroup(List<Selbelia.Web.GroupMgmt.Group> mylist, List<Selbelia.Web.GroupMgmt.Group> allList)
        {
            // Each call looks up the parent of the current first entry and puts it in front. The
            // recursion ends only when no group's id equals that parentGroupId, so the parent
            // chain must end.
            foreach (var item in allList)
            {
                // mylist must not be empty, because element 0 is read on every call.
                if (mylist[0].parentGroupId == item.id)
                {
                    mylist.Insert(0, item);
                    FindParentGroup(mylist, allList);
                    break;
                }
            }
        }

        /// <summary>
        /// Add selected devices into group in asynchronous operation.
        /// </summary>
        /// <param name="groupId">The group ID which you want to add into.</param>
        /// <returns>If task is successed or not. Return value means amount of added devices</returns>
        public async Task<int> AddDeviceToGroup(string groupId)
        {
            this.IsAyncOperationRunning = true;
            var addedcount = await AddDeviceToGroupAsync(groupId);
            this.IsAyncOperationRunning = false;
            return addedcount;
        }

        /// <summary>
        /// Add selected devices to group in asynchronous operation when have the group ID
        /// </summary>
        /// <param name="groupId">The group ID which you want to add into.</param>
        /// <returns>If task is successed or not. Return value means amount of added devices</returns>
        private Task<int> AddDeviceToGroupAsync(string groupId)
        {
            return Task<int>.Factory.StartNew(() =>
            {
                int addedAmount = 0;
                try
                {
                    var selected = _DeviceItems.Where(l => l.IsSelected).ToList();
                    var deviceids = new List<string>();

                    if(selected.Count < 1)
                    {
                        errorMsg = "No device is selected.";
                        return 0;
                    }

                    foreach (var item in selected)
                    {
                        deviceids.Add(item.ID);
                    }
                    if (deviceids.Count > 0)
                    {
                        // The group is fetched again from the API before the add request, so a
                        // group deleted since the last refresh is reported as invalid and no
                        // request is sent.
                        if (FindGroupsWithId(groupId) != null)
                        {
                            /* Request adding selected devices in Api server */
                            /// Add selected devices to group in Api server.
                            SELBELIAManager.Instance.AddDevicesToGroup(groupId, deviceids).Wait();

                            {
                                // Groups are refreshed before devices. GetDeviceListAsync reads
                                // the root group from the API, and the device counts per group
                                // come from the group refresh.
                                var grouprefresh = GroupRefreshAsync();
                                grouprefresh.Wait();
                                if (!grouprefresh.Result)
                                {
                                    return 0;
                                }

                                var devicerefresh = GetDeviceListAsync();
                                devicerefresh.Wait();
                                if (!devicerefresh.Result)
                                {
                                    return 0;
                                }
                                // The count is the number of devices sent in the request, not a
                                // count reported by the server.
                                addedAmount = selected.Count;
                            }
                        }
                        else
                        {
                            errorMsg = "Device(s) have been failed to be added to the group.\r\nGroup is invalid.";
                        }
                    }
                    else
                    {
                        errorMsg = "No device is selected.";
                    }
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    while (e.InnerException != null)
                        e = e.InnerException;
                    if (e is SELBELIAException)
                        errorMsg = e.ToString();

                }
                return addedAmount;
            });
        }
        #endregion Add Device In Group

        #region Get My Group List
        /// <summary>
        /// Search and get an amont and name of group which selected devices belong to.
        /// </summary>
        /// <returns>Group being shared by chosen devices</returns>
        public int GetMyGroupList()
        {
            var selected = _DeviceItems.Where(l => l.IsSelected).ToList();
            List<Selbelia.Web.GroupMgmt.Group> mygrouplist = new List<Selbelia.Web.GroupMgmt.Group>();

            // Clear my group list
            _Dispatcher.Invoke((Action)delegate
            {
                _MyGroupList.Clear();
            });
            
            // The result is the intersection of the groups of all selected devices. The first
            // device seeds the list from the full group list, and each later device removes the
            // groups it lacks. Example: A in {1,2,3} and B in {2,3,4} gives {2,3}.
            bool isFirstLoop = true;
            foreach (var device in selected)
            {
                // If isFirstLoop is true, load all my groups
                if (isFirstLoop)
                {
                    foreach (var wholeGroup in this.GroupListVM.GroupList)
                    {
                        if (device.DeviceItem_.groups.Where(l => l.id == wholeGroup.ID).ToList().Count > 0)
                        {
                            mygrouplist.Add(wholeGroup.GroupItem);
                        }
                    }
                    isFirstLoop = false;
                }
                else
                {
                    // Removals are collected first and applied after the loop, because removing
                    // from mygrouplist while enumerating it would throw.
                    List<Selbelia.Web.GroupMgmt.Group> deletinglist = new List<Selbelia.Web.GroupMgmt.Group>();
                    foreach (var mygroup in mygrouplist)
                    {
                        // Check for groups in my group which are not included in each group
                        if (device.DeviceItem_.groups.Where(l => l.id == mygroup.id).Count() == 0)
                        {
                            // Add id will be deleted
                            deletinglist.Add(mygroup);
                        }
                    }
                    // Delete a group which is not included in group info.
                    if (deletinglist.Count > 0)
                    {
                        foreach (var item in deletinglist)
                        {
                            mygrouplist.Remove(item);
                        }
                    }
                }

                /* If a count of mygrouplist is 1 or less, just stop loop for saving time */
                if (mygrouplist.Count <= 1)
                    break;
            }
            // With no selected devices the loop never runs, so the list stays empty and the return
            // value is 0.
            foreach (var item in mygrouplist)
            _Dispatcher.Invoke((Action)delegate
            {
                _MyGroupList.Add(new GroupVM(item));
            });
            // The count comes from the local list. The dispatcher calls above are synchronous, so
            // _MyGroupList holds the same entries when this returns.
            return mygrouplist.Count;
        }

        /// <summary>
        /// Get my group list count.
        /// </summary>
        /// <returns></returns>
        public int GetMyGroupCount()
        {
            return MyGroupList.Count;
        }

        /// <summary>
        /// Get a name mostly belonged group by all checkd devices. Not include a root group.
        /// </summary>
        /// <returns>A group ID belonged most group by all checked devices</returns>
        public string GetMyGroupName()
        {
            // The first non-root shared group in list order is returned. An empty string means the
            // selected devices share only the root group or nothing.
            var exceptroot = _MyGroupList.Where(l => l.GroupType != "RootAllDevices").ToList();
            if (exceptroot.Count() > 0)
            {
                return exceptroot[0].ID;
            }
            return "";
        }
        #endregion Get My Group List

        #region Remove Device From Group
        /// <summary>
        /// Remove selected devices from group in asynchronous operation.
        /// This function used by checking current group which is selected by drop-down list in Action Toolbar or not. 
        /// </summary>
        /// <returns>Task result. Non zero success.</returns>
        public async Task<int> RemoveDeviceFromGroupByFilteredGroup()
        {
            if (SelectedGroup == null)
            {
                return 0;
            }

            if(SelectedGroup.GroupType == "RootAllDevices")
            {
                return 0;
            }

            IsAyncOperationRunning = true;
            // Group-filtered removal only happens once a real group is selected. The
            // "RootAllDevices" group holds every device, so removing from it is blocked both here
            // and by IsRemoveButtonEnalbed.
            var removecount = await RemoveDeviceFromGroupAsync(SelectedGroup.ID);
            IsAyncOperationRunning = false;
            return removecount;
        }

        public async Task<int> RemoveDeviceFromGroup(string groupId)
        {
            IsAyncOperationRunning = true;
            var removecount = await RemoveDeviceFromGroupAsync(groupId);
            IsAyncOperationRunning = false;
            return removecount;
        }

        /// <summary>
        /// Remove selected devices in asynchronous operation
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns>If task is successed or not. Return value means amount of removed devices</returns>
        private Task<int> RemoveDeviceFromGroupAsync(string groupId)
        {
            return Task<int>.Factory.StartNew(() =>
            {
                int removeAmount = 0;
                try
                {
                    /* Create gramater for Request */
                    Selbelia.Web.GroupMgmt.RemoveDevice remove = new Selbelia.Web.GroupMgmt.RemoveDevice();
                    remove.deviceIds = new List<string>();
                    var selected = _DeviceItems.Where(l => l.IsSelected).ToList();
                    if(string.IsNullOrEmpty(groupId))
                    {
                        errorMsg = "No group is selected.";
                        return 0;
                    }
                    if (selected.Count < 1)
                    {
                        errorMsg = "No device is selected.";
                        return 0;
                    }

                    foreach (var device in selected)
                    {
                        remove.deviceIds.Add(device.ID);
                    }

                    if (remove.deviceIds.Count > 0)
                    {
                        /* Request removing selected devices in group from Api server */
                        remove.removeFromChildrenGroups = true;
                        SELBELIAManager.Instance.RemoveDevicesFromGroup(groupId, remove).Wait();
                    }
                    
                    {
                        var job_Group = GroupRefreshAsync();
                        // The refreshes run even when no request was sent. With no selection, the
                        // method already returned 0 above.
                        job_Group.Wait();
                        if (!job_Group.Result)
                        {
                            return 0;
                        }

                        var job_Device = GetDeviceListAsync();
                        job_Device.Wait();
                        if (!job_Device.Result)
                        {
                            return 0;
                        }
                        // The reported amount is the selection size taken before the list reloads.
                        // The reload recreates all items, which also clears the selection.
                        removeAmount = selected.Count;
                    }
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    while (e.InnerException != null)
                        e = e.InnerException;
                    if (e is SELBELIAException)
                        errorMsg = e.ToString();
                }
                return removeAmount;
            });
        }
        #endregion Remove Device From Group

        #region Copy and Paste a Device Credential
        /// <summary>
        /// Copy a device credential into DeviceToolbar.
        /// </summary>
        public void CopyDeviceCredential()
        {
            var selected = _DeviceItems.Where(l => l.IsSelected).ToList();
            if(selected.Count != 1)
                return;
            
            CopiedDeviceId = selected[0].ID;
            // The source device is unchecked so that a later paste does not target it.
            // ClearSelectedItems then clears the rest and raises the notifications.
            selected[0].IsSelected = false;
            ClearSelectedItems();
        }

        /// <summary>
        /// Paste a copied device credential into devices which are checked in asynchronous operation.
        /// </summary>
        public async Task<bool> PasteDeviceCredential()
        {
            this.IsAyncOperationRunning = true;
            if (await PasteDeviceCredentialAsync())
            {
                this.IsAyncOperationRunning = false;
                return true;
            }
            this.IsAyncOperationRunning = false;
            return false;
        }

        /// <summary>
        /// Paste copied a device credential into devices which are checked in asynchronous operation.
        /// </summary>
        private Task<bool> PasteDeviceCredentialAsync()
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    /* Preparing related data from Api server */
                    var devicelist = new List<string>();
                    foreach (var deviceitem in _DeviceItems.Where(l => l.IsSelected).ToList())
                    {
                        devicelist.Add(deviceitem.ID);
                    }
                    // With no devices selected, nothing is sent and the result is still true.
                    if (devicelist.Count > 0)
                    {
                        /* Request pasting to Api server */
                        SELBELIAManager.Instance.CopyAndPasteDeviceCredentials(CopiedDeviceId, devicelist).Wait();
                        // Clear selected devices
                        ClearSelectedItems();

                    }
                    return true;
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    while (e.InnerException != null)
                        e = e.InnerException;
                    if (e is SELBELIAException)
                        errorMsg = e.ToString();
                }
                return false;
            });
        }
        #endregion Copy and Paste a Device Credential

        #region Clear Selected Items
        /// <summary>
        /// Clear selected items in device list
        /// </summary>
        public void ClearSelectedItems()
        {
            // The selected items are collected on the calling thread. The flags are then changed
            // on the dispatcher thread, because each change raises PropertyChanged on a bound
            // item.
            var SelectedItems = _DeviceItems.Where(l => l.IsSelected).ToList();
            _Dispatcher.Invoke((Action)delegate
            {
                foreach (DeviceItem item in SelectedItems)
                {
                    item.IsSelected = false;
                }
                OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.IsAllSelected));
                OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.SelectedItemsCount));
            });
        }
        #endregion Clear Selected Items

        #region Reset Device Credential
        /// <summary>
        /// Reset device credential which are checked in asynchronous operation.
        /// </summary>
        public async Task<bool> ResetDeviceCredential()
        {
            this.IsAyncOperationRunning = true;
            if (await ResetDeviceCredentialAsync())
            {
                this.IsAyncOperationRunning = false;
                return true;
            }
            this.IsAyncOperationRunning = false;
            return false;
        }

        /// <summary>
        /// Reset device credential which are checked in asynchronous operation.
        /// </summary>
        private Task<bool> ResetDeviceCredentialAsync()
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    /* Create a request to set device credential. */
                    Selbelia.Web.CredentialMgmt.DeviceCredential devicecred = new Selbelia.Web.CredentialMgmt.DeviceCredential();
                    devicecred.DeviceIds = new List<string>();
                    foreach (var deviceitem in _DeviceItems.Where(l => l.IsSelected).ToList())
                    {
                        devicecred.DeviceIds.Add(deviceitem.ID);
                    }
                    if (devicecred.DeviceIds.Count > 0)
                    {
                        // The request carries a new, unfilled Credential object for the selected
                        // devices.
                        devicecred.credential = new Selbelia.Web.CredentialMgmt.Credential();
                        /* Set request in SCCM WebApi server. */
                        SELBELIAManager.Instance.SetDeviceCredentials(devicecred).Wait();
                        // Clear selected items
                        ClearSelectedItems();
                    }
                    return true;
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    while (e.InnerException != null)
                        e = e.InnerException;
                    if (e is SELBELIAException)
                        errorMsg = e.ToString();
                }
                return false;
            });
        }
        #endregion Reset Device Credential

        #region Remove Device
        /// <summary>
        /// Remove selected devices in asynchronous operation.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RemoveDevieInList()
        {
            this.IsAyncOperationRunning = true;
            if (await RemoveDevieInListAsync())
            {
                this.IsAyncOperationRunning = false;
                return true;
            }
            this.IsAyncOperationRunning = false;
            return false;
        }

        /// <summary>
        /// Remove selected devices in asynchronous operation.
        /// </summary>
        /// <returns></returns>
        public Task<bool> RemoveDevieInListAsync()
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    // A fresh list of IDs, in the order of the device list.
                    List<string> selecteddeviceids = GetSelectedDeviceIds();
                    if (selecteddeviceids.Count > 0)
                    {
                        /* Remove selected devices in Api SCCM server */
                        SELBELIAManager.Instance.DeleteDevices(selecteddeviceids).Wait();

                        // If deleted devices are included copied device, clear copied device credential.
                        if (!string.IsNullOrEmpty(CopiedDeviceId) && selecteddeviceids.Where(l => l == CopiedDeviceId).ToList().Count > 0)
                        {
                            CopiedDeviceId = "";
                            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.IsPasteButtonEnalbed));
                        }
                        {
                            // Both refreshes run only after a successful delete. Any failure
                            // returns false, and errorMsg is set by the refresh that failed.
                            var grouprefresh = GroupRefreshAsync();
                            grouprefresh.Wait();
                            if (!grouprefresh.Result)
                            {
                                return false;
                            }

                            var devicerefresh = GetDeviceListAsync();
                            devicerefresh.Wait();
                            if (!devicerefresh.Result)
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    while (e.InnerException != null)
                        e = e.InnerException;
                    if (e is SELBELIAException)
                        errorMsg = e.ToString();
                }
                return false;
            });
        }

        /// <summary>
        /// Get selected devices' ids.
        /// </summary>
        /// <returns></returns>
        public List<string> GetSelectedDeviceIds()
        {
            var selecteddeviceids = new List<string>();
            foreach (var deviceitem in _DeviceItems.Where(l => l.IsSelected).ToList())
            {
                selecteddeviceids.Add(deviceitem.ID);
            }
            return selecteddeviceids;
        }
        #endregion Remove Device
        
        #region Enforce SSL TLS valid
        /// <summary>
        /// Enforce SSL TLS valid in asynchronous operation.
        /// </summary>
        /// <returns>If task is successed or not.</returns>
        public Task<bool> EnforceSSLTLSValidAsync()
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    List<string> selecteddeviceids = GetSelectedDeviceIds();
                    if (selecteddeviceids.Count > 0)
                    {
                        // The call is made only when some device is selected. The result is true
                        // in both cases.
                        SELBELIAManager.Instance.EnableTLSEnforcement(selecteddeviceids).Wait();
                    }
                    // Only the local notification is raised. The EnforceSslCertifcateValidation
                    // flags of the items are not changed here.
                    OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.EnableEnforceSslCertifcateValidation));
                    return true;
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    while (e.InnerException != null)
                        e = e.InnerException;
                    if (e is SELBELIAException)
                        errorMsg = e.ToString();

                }
                return false;
            });
        }
        #endregion Enforce SSL TLS valid

        #region Disable SSL TLS valid
        /// <summary>
        /// Disable SSL TLS valid in asynchronous operation.
        /// </summary>
        public Task<bool> DisableSSLTLSValidAsync()
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    List<string> selecteddeviceids = GetSelectedDeviceIds();
                    if (selecteddeviceids.Count > 0)
                    {
                        SELBELIAManager.Instance.DisableTLSEnforcement(selecteddeviceids).Wait();
                    }
                    // Only the local notification is raised. The EnforceSslCertifcateValidation
                    // flags of the items are not changed here.
                    OnPropertyChanged(MemberInfoGetting.GetMemberName(() => this.DisableEnforceSslCertifcateValidation));
                    return true;
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    while (e.InnerException != null)
                        e = e.InnerException;
                    if (e is SELBELIAException)
                        errorMsg = e.ToString();

                }
                return false;
            });
        }
        #endregion Disable SSL TLS valid

    }
}

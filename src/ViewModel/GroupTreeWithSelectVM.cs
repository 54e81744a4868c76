/*
 * Loads device groups from the SELBELIA service, turns them into a name-sorted tree of selectable
 * items rooted at custom root groups, and sends create, move, rename and delete requests to the
 * service. Each public async method sets IsAyncOperationRunning around a private worker. That
 * worker runs on a pool thread, blocks on the service tasks and then rebuilds the whole tree
 * through GetGroupListAsync. Collection changes and button-flag notifications go through the
 * dispatcher captured at construction, while selection queries walk the tree recursively from
 * GroupList. Caught failures become errorMsg text with a false or zero result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using IXVEVO.Selbelia.Web.GroupMgmt;
using IXVEVO.SCCM.Asset.ViewModel;
using IXVEVO.SCCM.DeviceGroup.Util;
using IXVEVO.SCCM.SELBELIAInterface;

namespace IXVEVO.SCCM.DeviceGroup.ViewModel
{
    /// <summary>
    /// GroupList ViewModel
    /// </summary>
    public class GroupTreeWithSelectVM : MainViewVM
    {
        /// <summary>
        /// Holds only the top-level tree items; every other group sits in some ancestor's Children
        /// collection, and the selection and rename walks all start from here.
        /// </summary>
        private ObservableCollection<GroupWithSelectVM> _GroupList = new ObservableCollection<GroupWithSelectVM>();
        private int _groupCount;
        /// <summary>
        /// Dispatcher of the thread that built this instance; the pool-thread workers route list
        /// changes and property notifications through it.
        /// </summary>
        private readonly Dispatcher _Dispatcher;

        public ObservableCollection<GroupWithSelectVM> GroupList
        {
            get { return _GroupList; }
            set
            {
                _GroupList = value;
                OnPropertyChanged("GroupList");
            }
        }

        /// <summary>
        /// The Number Of Groups
        /// </summary>
        public int GroupCount
        {
            get { return _groupCount; }
            set
            {
                _groupCount = value;
                OnPropertyChanged("GroupCount");
            }
        }

        /// <summary>
        /// The Flag whether the button for selected single item is activated.
        /// </summary>
        public bool IsForSingleSelectButtonEnalbed
        {
            // True only when exactly one group below the roots is selected, the same condition the
            // move and rename workers check before calling the service.
            get
            {
                if(_GroupList.Count == 0)
                    return false;
                if(GetSelectedItemsCount() != 1)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// The Flag whether the button for selected multi items is activated.
        /// </summary>
        public bool IsForMulitSelectButtonEnalbed
        {
            // True when one or more groups below the roots are selected, the same condition the
            // delete worker checks before calling the service.
            get
            {
                if(_GroupList.Count == 0)
                    return false;

                if(GetSelectedItemsCount() < 1)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// The group list view model of the parent window
        /// </summary>
        public GroupListVM GroupListVM
        {
            // Forwards to the parent window's view model; ParentVM is assigned here only by the
            // three-argument constructor.
            get { return ParentVM.GroupListVM; }
            set { ParentVM.GroupListVM = value; }
        }

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public GroupTreeWithSelectVM()
        {
            // Captures the dispatcher of the constructing thread, so the instance should be
            // created on the thread that owns the bound collections.
            _Dispatcher = Dispatcher.CurrentDispatcher;
        }

        public GroupTreeWithSelectVM(string viewLabel, DeviceGroupWindowVM parent, ViewModelType vmtype)
        {
            ViewLabel = viewLabel;
            ParentVM = parent;
            _vmType = vmtype;
            _Dispatcher = Dispatcher.CurrentDispatcher;
        }

        #endregion

        #region Event

        /// <summary>
        /// Event handler for item property changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGroupItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change of any tree item, including IsSelected, re-raises both button
            // flags, because they are computed from the current selection on each read.
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsForSingleSelectButtonEnalbed));
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsForMulitSelectButtonEnalbed));
        }

        #endregion


        #region Asynchronous Methods

        /// <summary>
        /// Refresh
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Refresh()
        {
            // The running flag is cleared only after the worker finishes; the worker catches
            // service errors itself and reports them as false.
            IsAyncOperationRunning = true;

            bool ret = await GetGroupListAsync();

            IsAyncOperationRunning = false;
            return ret;
        }

        /// <summary>
        /// GetGroupList
        /// </summary>
        /// <returns></returns>
        public Task<bool> GetGroupListAsync()
        {
            // Runs on a pool thread and blocks on the service call; the list is emptied first, so
            // the view shows no groups until the rebuild adds the roots back, and it stays empty
            // after a failure.
            return Task<bool>.Factory.StartNew(() =>
            {
                _Dispatcher.Invoke(() =>
                {
                    _GroupList.Clear();
                });

                try
                {
                    // get Group List 
                    Task<List<Group>> task = SELBELIAManager.Instance.GetGroups();
                    task.Wait();
                    List<Group> groupList = task.Result;

                    ObservableCollection<GroupWithSelectVM> normalList = new ObservableCollection<GroupWithSelectVM>();
                    // The flat service list is also handed to the parent window's group list
                    // before the tree is built here.
                    GroupListVM.RefreshByExistingGroupList(groupList);

                    // Groups of type RootAllDevices are left out of the count: with five groups,
                    // one of them RootAllDevices, GroupCount becomes 4.
                    int excludeingItemCount = groupList.Where(l => l.groupType == "RootAllDevices").Count();
                    GroupCount = groupList.Count - excludeingItemCount;

                    // creating normal list
                    foreach(Group group in groupList)
                        normalList.Add(new GroupWithSelectVM(group));

                    // sort all group by group name
                    normalList = new ObservableCollection<GroupWithSelectVM>(normalList.OrderBy(i => i.Name));

                    // make hiearachy list which is mapped to tree view 
                    foreach(GroupWithSelectVM item in normalList)
                    {
                        // Only groups with an empty parent name and type RootCustom become roots;
                        // since normalList is sorted by name, roots and the children linked under
                        // them are added in name order.
                        if(item.ParentGroupName == "" && item.GroupType == "RootCustom")
                        {
                            // for new root item
                            item.Level = 0;
                            // The root's display name is replaced before its descendants are
                            // linked, and Level 0 makes its children start at 1.
                            item.Name = "All Groups";
                            CreateLinkedItem(item, normalList);

                            // Handlers are attached to the newly built items on each rebuild, so
                            // the button flags follow selection changes anywhere in the tree.
                            item.PropertyChanged += new PropertyChangedEventHandler(OnGroupItem_PropertyChanged);

                            _Dispatcher.Invoke(() => GroupList.Add(item));
                        }
                    }

                    _Dispatcher.Invoke(() =>
                    {
                        // Raised after the rebuild because both flags read GroupList and the
                        // selection, which the rebuild replaced.
                        OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsForSingleSelectButtonEnalbed));
                        OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsForMulitSelectButtonEnalbed));
                    });

                    return true;
                }
                catch(Exception e)
                {
                    // Task.Wait wraps service errors in AggregateException; the outer message is
                    // kept unless the innermost exception is a SELBELIAException, whose ToString
                    // text replaces it.
                    errorMsg = e.Message;
                    while(e.InnerException != null)
                        e = e.InnerException;

                    SELBELIAException exception = e as SELBELIAException;
                    if(exception != null)
                        errorMsg = exception.ToString();
                }

                // Reached only when an exception was caught; the success path returns true above.
                IsEnable = false;
                return false;
            });
        }

        /// <summary>
        /// To create linked item for hierarchy group
        /// </summary>
        /// <param name="itemBase">parent item</param>
        /// <param name="list">The whole item list</param>
        private void CreateLinkedItem(GroupWithSelectVM itemBase, ObservableCollection<GroupWithSelectVM> list)
        {
            // Depth-first: each child gets its parent's Level plus one and is searched for its own
            // children before the next sibling. Only items whose Level is still -1 are attached,
            // and attaching sets a Level of 1 or more, so an item is linked under at most one
            // parent. Example: root at 0, child A at 1, A's child B at 2.
            foreach(GroupWithSelectVM comp in list)
            {
                if(itemBase.ID == comp.ParentGroupId && comp.Level == -1)
                {
                    comp.Level = itemBase.Level + 1;
                    // Only the Children change goes through the dispatcher; Level and the handler
                    // are set on the worker thread.
                    _Dispatcher.Invoke(() => itemBase.Children.Add(comp));

                    comp.PropertyChanged += new PropertyChangedEventHandler(OnGroupItem_PropertyChanged);

                    CreateLinkedItem(comp, list);
                }
            }
        }

        /// <summary>
        /// CreateGroup
        /// </summary>
        /// <param name="parentGroupId"></param>
        /// <param name="newGroupName"></param>
        /// <returns></returns>
        public async Task<bool> CreateGroup(string parentGroupId, string newGroupName)
        {
            // The result is true only when the service returned a non-empty id and the reload
            // after it succeeded.
            IsAyncOperationRunning = true;

            bool ret = await CreateGroupAsync(parentGroupId, newGroupName);

            IsAyncOperationRunning = false;
            return ret;
        }

        /// <summary>
        /// Creates Group
        /// </summary>
        /// <param name="parentGroupId"></param>
        /// <param name="newGroupName"></param>
        /// <returns></returns>
        private Task<bool> CreateGroupAsync(string parentGroupId, string newGroupName)
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    // The new group is always of type Custom and hangs under the given parent id;
                    // the service response carries the id it assigned.
                    Group newGroupItem = new Group();
                    newGroupItem.groupType = "Custom";
                    newGroupItem.parentGroupId = parentGroupId;
                    newGroupItem.name = newGroupName;

                    Task<Group> taskCreated = SELBELIAManager.Instance.CreateGroup(newGroupItem);
                    taskCreated.Wait();


                    // An empty id from the service counts as a failed create, sets its own
                    // errorMsg and skips the reload.
                    if(taskCreated.Result.id != "")
                    {
                        _Dispatcher.Invoke(() =>
                        {
                            // The tree is rebuilt from the service rather than patched, so the new
                            // group appears in its name-sorted place with its handler attached.
                            _GroupList.Clear();
                        });

                        Task<bool> refreshTask = GetGroupListAsync();
                        refreshTask.Wait();

                        _Dispatcher.Invoke(() =>
                        {
                            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsForSingleSelectButtonEnalbed));
                            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsForMulitSelectButtonEnalbed));
                        });

                        // A failed reload leaves errorMsg as GetGroupListAsync set it and makes
                        // the create report false, although the service already added the group.
                        if(refreshTask.Result == false)
                            return false;
                    }
                    else
                    {
                        errorMsg = "Group has been failed to be added. New group id is invalid.";
                        return false;
                    }


                    return true;
                }
                catch(Exception e)
                {
                    errorMsg = e.Message;
                    while(e.InnerException != null)
                        e = e.InnerException;

                    SELBELIAException exception = e as SELBELIAException;
                    if(exception != null)
                        errorMsg = exception.ToString();
                }

                return false;
            });
        }

        /// <summary>
        /// Searches the descendants of parentItem for the new group's parent; on a match the new
        /// item is added one level deeper, and that parent's children are re-sorted by name by
        /// clearing and re-adding them. A matching item is not searched further. These changes go
        /// to the collections on the calling thread, without the dispatcher.
        /// </summary>
        private void AddToChild(GroupWithSelectVM parentItem, Group newGroupItem)
        {
            foreach(GroupWithSelectVM comp in parentItem.Children)
            {
                if(comp.ID == newGroupItem.parentGroupId)
                {
                    GroupWithSelectVM newItem = new GroupWithSelectVM(newGroupItem);
                    newItem.Level = comp.Level + 1;
                    comp.Children.Add(newItem);

                    if(comp.Children.Count >= 1)
                    {
                        ObservableCollection<GroupWithSelectVM> sortedList = new ObservableCollection<GroupWithSelectVM>(comp.Children.OrderBy(i => i.Name));
                        comp.Children.Clear();

                        foreach(var item in sortedList)
                            comp.Children.Add(item);
                    }
                }
                else
                {
                    AddToChild(comp, newGroupItem);
                }
            }
        }

        /// <summary>
        /// Same insertion as AddToChild, starting from the roots: a root whose id matches the
        /// parent id gets the new item at its Level plus one, and any other root is searched
        /// through AddToChild.
        /// </summary>
        private void AddToTree(Group newGroupItem)
        {
            foreach(GroupWithSelectVM item in GroupList)
            {
                if(item.ID == newGroupItem.parentGroupId)
                {
                    GroupWithSelectVM newItem = new GroupWithSelectVM(newGroupItem);
                    newItem.Level = item.Level + 1;
                    item.Children.Add(newItem);

                    if(item.Children.Count >= 1)
                    {
                        ObservableCollection<GroupWithSelectVM> sortedList = new ObservableCollection<GroupWithSelectVM>(item.Children.OrderBy(i => i.Name));
                        item.Children.Clear();

                        foreach(var sortedListItem in sortedList)
                            item.Children.Add(sortedListItem);
                    }
                }
                else
                {
                    AddToChild(item, newGroupItem);
                }
            }
        }

        #endregion

        #region Group Items

        /// <summary>
        /// To get a number of the Group Items.
        /// </summary>
        /// <returns></returns>
        public int GetSelectedItemsCount()
        {
            // Counts selected items below the roots; a root's own IsSelected is never counted.
            int count = 0;

            foreach(GroupWithSelectVM item in GroupList)
            {
                count += GetSelectedChildCount(item);
            }

            return count;
        }

        /// <summary>
        /// To get a number of the Group items which are a child of a group.
        /// </summary>
        /// <param name="parentItem"></param>
        /// <returns></returns>
        private int GetSelectedChildCount(GroupWithSelectVM parentItem)
        {
            // Counts selected items at any depth and keeps descending below selected ones.
            // Example: A selected, with selected child B and unselected child C, gives 2.
            int currentChildCount = 0;
            foreach(GroupWithSelectVM item in parentItem.Children)
            {
                if(item.IsSelected == true)
                {
                    currentChildCount++;
                    currentChildCount += GetSelectedChildCount(item);
                }
                else
                {
                    currentChildCount += GetSelectedChildCount(item);
                }
            }
            return currentChildCount;
        }

        /// <summary>
        /// Collects the same items GetSelectedItemsCount counts, depth-first with each parent
        /// before its children; roots are not included.
        /// </summary>
        public List<GroupWithSelectVM> GetSelectedItems()
        {
            List<GroupWithSelectVM> ret = new List<GroupWithSelectVM>();

            foreach(GroupWithSelectVM item in GroupList)
            {
                GetSelectedChildItem(item, ret);
            }

            return ret;
        }

        private void GetSelectedChildItem(GroupWithSelectVM parentItem, List<GroupWithSelectVM> toList)
        {
            foreach(GroupWithSelectVM item in parentItem.Children)
            {
                if(item.IsSelected == true)
                {
                    toList.Add(item);
                    GetSelectedChildItem(item, toList);
                }
                else
                {
                    GetSelectedChildItem(item, toList);
                }
            }
        }

        #endregion



        /// <summary>
        /// Move Group
        /// </summary>
        /// <param name="GroupItem"></param>
        /// <returns></returns>
        public async Task<bool> MoveGroup(GroupVM GroupItem)
        {
            // Moves the single selected group under GroupItem; the result is false when the
            // selection is not exactly one group or when the update or the reload fails.
            IsAyncOperationRunning = true;

            bool ret = await MoveGroupAsync(GroupItem);

            IsAyncOperationRunning = false;
            return ret;
        }

        /// <summary>
        /// Move Group Async
        /// </summary>
        /// <param name="GroupItem"></param>
        /// <returns></returns>
        private Task<bool> MoveGroupAsync(GroupVM GroupItem)
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    List<GroupWithSelectVM> selectedItem = GetSelectedItems();

                    // A selection other than exactly one group returns false without setting
                    // errorMsg.
                    if(selectedItem.Count != 1)
                        return false;

                    // The copy gets the new parent id and name, so the shown item keeps its old
                    // parent until the reload replaces the tree.
                    Group group = DeepClone.Copy(selectedItem[0].GroupItem);
                    group.parentGroupId = GroupItem.ID;
                    group.parentGroupName = GroupItem.Name;

                    // The update is sent under the selected group's own id and waited for before
                    // the tree is reloaded.
                    SELBELIAManager.Instance.UpdateGroup(selectedItem[0].ID, group).Wait();

                    _Dispatcher.Invoke(() =>
                    {
                        _GroupList.Clear();
                    });

                    Task<bool> task = GetGroupListAsync();
                    task.Wait();

                    _Dispatcher.Invoke(() =>
                    {
                        OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsForSingleSelectButtonEnalbed));
                        OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsForMulitSelectButtonEnalbed));
                    });

                    if(task.Result == false)
                        return false;

                    return true;
                }
                catch(Exception e)
                {
                    errorMsg = e.Message;
                    while(e.InnerException != null)
                        e = e.InnerException;

                    SELBELIAException exception = e as SELBELIAException;
                    if(exception != null)
                        errorMsg = exception.ToString();
                }

                return false;
            });
        }

        /// <summary>
        /// RenameGroup
        /// </summary>
        /// <param name="newGroupName"></param>
        /// <returns></returns>
        public async Task<bool> RenameGroup(string newGroupName)
        {
            IsAyncOperationRunning = true;

            bool ret = await RenameGroupAsync(newGroupName);

            IsAyncOperationRunning = false;
            return ret;
        }

        /// <summary>
        /// RenameGroup
        /// </summary>
        /// <param name="newGroupName"></param>
        /// <returns></returns>
        private Task<bool> RenameGroupAsync(string newGroupName)
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    List<GroupWithSelectVM> selectedItem = GetSelectedItems();

                    // A null or empty name, or a selection other than exactly one group, returns
                    // false without setting errorMsg.
                    if(selectedItem.Count != 1 || newGroupName == null || newGroupName == "")
                        return false;

                    Group group = DeepClone.Copy(selectedItem[0].GroupItem);
                    group.name = newGroupName;

                    SELBELIAManager.Instance.UpdateGroup(selectedItem[0].ID, group).Wait();
                    _Dispatcher.Invoke(() =>
                    {
                        _GroupList.Clear();
                    });

                    Task<bool> task = GetGroupListAsync();
                    task.Wait();

                    _Dispatcher.Invoke(() =>
                    {
                        OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsForSingleSelectButtonEnalbed));
                        OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsForMulitSelectButtonEnalbed));
                    });

                    if(task.Result == false)
                        return false;

                    return true;
                }
                catch(Exception e)
                {
                    errorMsg = e.Message;
                    while(e.InnerException != null)
                        e = e.InnerException;

                    SELBELIAException exception = e as SELBELIAException;
                    if(exception != null)
                        errorMsg = exception.ToString();
                }

                return false;
            });
        }

        /// <summary>
        /// DeleteGroup
        /// </summary>
        /// <returns></returns>
        public async Task<int> DeleteGroup()
        {
            // Returns the number of groups deleted, or 0 when nothing was selected or any step
            // failed.
            IsAyncOperationRunning = true;

            int ret = await DeleteGroupAsync();

            IsAyncOperationRunning = false;
            return ret;
        }

        /// <summary>
        /// DeleteGroup
        /// </summary>
        /// <returns></returns>
        private Task<int> DeleteGroupAsync()
        {
            return Task<int>.Factory.StartNew(() =>
            {
                int deletedItemCount = 0;
                try
                {
                    List<GroupWithSelectVM> selectedItemList = GetSelectedItems();

                    // An empty selection sets errorMsg and returns 0 without calling the service.
                    if(selectedItemList.Count < 1)
                    {
                        errorMsg = "No group is selected.";
                        return 0;
                    }

                    foreach(GroupWithSelectVM item in selectedItemList)
                    {
                        // Groups are deleted one request at a time in the order of
                        // GetSelectedItems, so a parent is requested before its selected children.
                        SELBELIAManager.Instance.DeleteGroup(item.ID).Wait();
                    }

                    _Dispatcher.Invoke(() =>
                    {
                        _GroupList.Clear();
                    });


                    Task<bool> task = GetGroupListAsync();
                    task.Wait();

                    _Dispatcher.Invoke(() =>
                    {
                        OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsForSingleSelectButtonEnalbed));
                        OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsForMulitSelectButtonEnalbed));
                    });

                    if(task.Result == false)
                        return 0;

                    // The count is the selection size and is set only after every delete and the
                    // reload succeeded; if a delete or the reload fails, the result is 0 even when
                    // some groups were already deleted. Example: three selected groups, all
                    // deleted and reloaded, give 3.
                    deletedItemCount = selectedItemList.Count;
                }
                catch(Exception e)
                {
                    errorMsg = e.Message;
                    while(e.InnerException != null)
                        e = e.InnerException;

                    SELBELIAException exception = e as SELBELIAException;
                    if(exception != null)
                        errorMsg = exception.ToString();
                }

                return deletedItemCount;
            });
        }

        #region SubTree


        /// <summary>
        /// Removes selected items from the displayed tree only, with no service call; roots stay,
        /// and the descendants of a removed item go with it.
        /// </summary>
        public void RemoveParentItemOfSelectedChild()
        {
            foreach(var item in GroupList)
            {
                RemoveParentItemOfChild(item);
            }
        }

        private void RemoveParentItemOfChild(GroupWithSelectVM parentItem)
        {
            // Every selected child of this parent is removed; the loop below then descends into
            // the children that stay.
            foreach(var item in parentItem.Children.Where(l => l.IsSelected == true).ToList())
            {
                parentItem.Children.Remove(item);
            }

            foreach(GroupWithSelectVM item in parentItem.Children)
            {
                if(item.IsSelected == false)
                {
                    RemoveParentItemOfChild(item);
                }
            }
        }

        /// <summary>
        /// Returns true when at least one selected item was renamed; a service failure is thrown
        /// to the caller.
        /// </summary>
        public bool UpdateGroup(string newGroupName)
        {
            int count = 0;
            foreach(var item in GroupList)
            {
                // Counts renamed items across all roots; the roots themselves are never renamed.
                count += UpdateGroupFromRootToChild(item, newGroupName);
            }
            if(count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Renames the selected children of parentItem, then recurses only into unselected ones, so
        /// a selected item below a selected item is skipped. Example: A selected with selected
        /// child B renames A only and returns 1.
        /// </summary>
        private int UpdateGroupFromRootToChild(GroupWithSelectVM parentItem, string newGroupName)
        {
            List<GroupWithSelectVM> selectedItems = parentItem.Children.Where(l => l.IsSelected == true).ToList();
            int count = 0;
            foreach(var item in selectedItems)
            {
                // A copy is sent and waited for, so a service error ends the rename before the
                // item's name changes or it is counted.
                Group group = DeepClone.Copy(item.GroupItem);
                group.name = newGroupName;
                SELBELIAManager.Instance.UpdateGroup(item.ID, group).Wait();
                item.Name = newGroupName;
                count++;
            }

            foreach(GroupWithSelectVM item in parentItem.Children)
            {
                if(item.IsSelected == false)
                {
                    count += UpdateGroupFromRootToChild(item, newGroupName);
                }
            }

            return count;
        }

        #endregion
    }
}

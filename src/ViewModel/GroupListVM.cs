/*
 * Loads device groups from SELBELIAManager, wraps each in a GroupVM and flattens the hierarchy
 * into GroupList in depth-first order, so each group comes right after its parent and carries its
 * depth in Level. Loading runs on a thread-pool task that blocks on the manager's calls. Every
 * GroupList change is marshalled through synchronous Invoke to the dispatcher captured at
 * construction, so items keep their insertion order. A failure yields false and stores a message
 * that the caller reads once through GetLastError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.SCCM.Asset.ViewModel;
using IXVEVO.Selbelia.Web.GroupMgmt;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using IXVEVO.SCCM.SELBELIAInterface;

namespace IXVEVO.SCCM.DeviceGroup.ViewModel
{
    public class GroupListVM : ViewModelBase
    {
        /// <summary>
        /// Dispatcher of the thread that constructed this instance; loading runs on worker threads,
        /// so GroupList is only changed through it.
        /// </summary>
        private readonly Dispatcher _Dispatcher;
        private string errorMsg = "";

        private ObservableCollection<GroupVM> _GroupList = new ObservableCollection<GroupVM>();
        public ObservableCollection<GroupVM> GroupList
        {
            get { return _GroupList; }
            set { _GroupList = value; this.OnPropertyChanged("GroupList"); }
        }

        /// <summary>
        /// Returns the stored message and resets it to empty, so each error is reported once and a
        /// second call right after returns empty.
        /// </summary>
        public string GetLastError()
        {
            string msg = errorMsg;
            errorMsg = "";
            return msg;
        }

        #region Public Method
        public GroupListVM()
        {
            _Dispatcher = Dispatcher.CurrentDispatcher;
        }

        public async Task<bool> Refresh()
        {
            return await GetGroupListAsync();
        }

        public bool RefreshByExistingGroupList(List<Group> grouplist)
        {
            // A null or empty input returns false before GroupList is touched, so the current list
            // is left as it is.
            if (grouplist == null || grouplist.Count <= 0)
                return false;

            _Dispatcher.Invoke(new Action(() =>
            {
                GroupList.Clear();
            }));

            ObservableCollection<GroupVM> Items = new ObservableCollection<GroupVM>();

            foreach (Group item in grouplist)
            {
                Items.Add(new GroupVM(item));
            }

            // Sorting by Name first makes siblings come out alphabetically, because the tree walk
            // visits candidates in this order; root types sort by their display names, putting All
            // Devices before All Groups.
            Items = new ObservableCollection<GroupVM>(Items.OrderBy(i => i.Name));

            foreach (GroupVM item in Items)
            {
                // Only an item with an empty parent name and one of the two root types starts a
                // branch; every other group is reached only through its parent's ID, so a group
                // whose parent chain never leads to a root is left out.
                if (item.ParentGroupName == "")
                {
                    if (item.GroupType == "RootAllDevices" || item.GroupType == "RootCustom")
                    {
                        item.Level = 0;
                        _Dispatcher.Invoke(new Action(() =>
                        {
                            GroupList.Add(item);
                        }));
                        AddItemByParent(item, Items);
                    }
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// The manager call is waited on inside the task, so the returned task completes only after
        /// GroupList is fully rebuilt or the error is recorded.
        /// </summary>
        private Task<bool> GetGroupListAsync()
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                _Dispatcher.Invoke(new Action(() =>
                {
                    GroupList.Clear();
                }));

                try
                {
                    Task<List<Group>> getGroupTask = SELBELIAManager.Instance.GetGroups();
                    getGroupTask.Wait();
                    
                    List<Group> groups = getGroupTask.Result;
                    // New GroupVM objects are built on every load, so every Level starts at -1 and
                    // the placement check in AddItemByParent applies again.
                    ObservableCollection<GroupVM> Items = new ObservableCollection<GroupVM>();

                    foreach (Group item in groups)
                    {
                        Items.Add(new GroupVM(item));
                    }

                    Items = new ObservableCollection<GroupVM>(Items.OrderBy(i => i.Name));

                    foreach (GroupVM item in Items)
                    {
                        if (item.ParentGroupName == "")
                        {
                            if (item.GroupType == "RootAllDevices" || item.GroupType == "RootCustom")
                            {
                                item.Level = 0;
                                _Dispatcher.Invoke(new Action(() =>
                                {
                                    GroupList.Add(item);
                                }));
                                AddItemByParent(item, Items);
                            }
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    // Prefers the innermost exception's text when it is an SELBELIAException, since
                    // wait wrappers hide it behind AggregateException.
                    while (e.InnerException != null)
                        e = e.InnerException;
                    SELBELIAException exception = e as SELBELIAException;
                    if (exception != null)
                    {
                        errorMsg = exception.ToString();
                    }
                }
                return false;
            });
        }

        /// <summary>
        /// Depth-first walk: each item whose ParentGroupId equals itemBase.ID gets Level one
        /// deeper, is appended, and is descended into before the next sibling. The Level == -1 test
        /// adds an item at most once. Example: root R with children sorted A, B, where A has child
        /// C, yields R(0), A(1), C(2), B(1).
        /// </summary>
        private void AddItemByParent(GroupVM itemBase, ObservableCollection<GroupVM> list)
        {
            foreach (GroupVM child in list)
            {
                if (itemBase.ID == child.ParentGroupId && child.Level == -1)
                {
                    child.Level = itemBase.Level + 1;
                    _Dispatcher.Invoke(new Action(() =>
                    {
                        GroupList.Add(child);
                    }));
                    AddItemByParent(child, list);
                }
            }
        }
        /// <summary>
        /// Checks only the groups now in GroupList and uses the display Name, so root names count
        /// and an excluded branch does not; == is an exact, case-sensitive match.
        /// </summary>
        public bool ExistSameGroupName(string newGroupName)
        {
            bool exists = false;
            List<GroupVM> sameNameGroups = GroupList.Where(l => l.Name == newGroupName).ToList<GroupVM>();
            if (sameNameGroups != null && sameNameGroups.Count > 0)
                exists = true;
            return exists;
        }

        #region For Move functionality
        /// <summary>
        /// Builds the same flattened list but skips the group with groupId; because the walk never
        /// descends through a skipped item, its whole subtree is left out too.
        /// </summary>
        public Task<bool> GetGroupListExceptOurAsync(string groupId)
        {
            // Unlike GetGroupListAsync, the clear runs before the task starts, so GroupList is
            // already empty when this method returns.
            _Dispatcher.Invoke(new Action(() =>
            {
                GroupList.Clear();
            }));

            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    Task<List<Group>> getGroupTask = SELBELIAManager.Instance.GetGroups();
                    getGroupTask.Wait();

                    List<Group> groups = getGroupTask.Result;
                    ObservableCollection<GroupVM> Items = new ObservableCollection<GroupVM>();

                    foreach (Group item in groups)
                    {
                        Items.Add(new GroupVM(item));
                    }

                    Items = new ObservableCollection<GroupVM>(Items.OrderBy(i => i.Name));

                    foreach (GroupVM item in Items)
                    {
                        if (item.ParentGroupName == "")
                        {
                            if (item.GroupType == "RootAllDevices" || item.GroupType == "RootCustom")
                            {
                                item.Level = 0;
                                _Dispatcher.Invoke(new Action(() =>
                                {
                                    GroupList.Add(item);
                                }));
                                AddItemByParentExceptOur(item, Items, groupId);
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
                    SELBELIAException exception = e as SELBELIAException;
                    if (exception != null)
                    {
                        errorMsg = exception.ToString();
                    }
                }
                return false;
            });
        }

        private void AddItemByParentExceptOur(GroupVM itemBase, ObservableCollection<GroupVM> list,string groupId)
        {
            foreach (GroupVM child in list)
            {
                // The child.ID test is what drops the excluded group; roots are added by the
                // caller without this test.
                if (child.ID != groupId && itemBase.ID == child.ParentGroupId && child.Level == -1)
                {
                    child.Level = itemBase.Level + 1;
                    _Dispatcher.Invoke(new Action(() =>
                    {
                        GroupList.Add(child);
                    }));
                    AddItemByParentExceptOur(child, list, groupId);
                }
            }
        }
        #endregion

        #region For Create functionality
        /// <summary>
        /// Creates a Custom group under parentGroupId and then reloads GroupList; the result is
        /// true only if both the create and the reload succeed.
        /// </summary>
        public Task<bool> CreateGroupAsync(string parentGroupId, string newGroupName)
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    Group newGroup = new Group();
                    newGroup.groupType = "Custom";
                    newGroup.parentGroupId = parentGroupId;
                    newGroup.name = newGroupName;

                    Task<Group> createTask = SELBELIAManager.Instance.CreateGroup(newGroup);
                    createTask.Wait();

                    // An empty id from the service counts as a failed create.
                    if (createTask.Result.id != "")
                    {
                        _Dispatcher.Invoke(new Action(() =>
                        {
                            this._GroupList.Clear();
                        }));
                        // The reload runs inside this task and is waited on; if it fails it has
                        // already set errorMsg, so false is returned without overwriting it.
                        Task<bool> refresh = GetGroupListAsync();
                        refresh.Wait();
                        if (!refresh.Result)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        errorMsg = "Group has been failed to be added. New group id is invalid.";
                        return false;
                    }

                    return true;
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    while (e.InnerException != null)
                        e = e.InnerException;
                    SELBELIAException exception = e as SELBELIAException;
                    if (exception != null)
                        errorMsg = exception.ToString();
                }
                return false;
            });
        }
        #endregion

        /// <summary>
        /// Relies on the depth-first order of GroupList: the matching group is disabled, and each
        /// following item with a greater Level lies in its subtree and is disabled too. The first
        /// item at the same or a shallower level ends the run, and from then on items are enabled.
        /// Example: A(0), B(1), C(2), D(1) with B's ID leaves A enabled, B and C disabled, D
        /// enabled.
        /// </summary>
        public void SetGroupItemDisableToMove(string parentGroupId)
        {
            int parentLevel = 0;
            bool foundParent = false;
            foreach (GroupVM item in GroupList)
            {
                if (item.ID == parentGroupId)
                {
                    item.Enabled = false;
                    parentLevel = item.Level;
                    foundParent = true;
                }
                else if (foundParent && parentLevel < item.Level)
                {
                    item.Enabled = false;
                }
                else
                {
                    foundParent = false;
                    item.Enabled = true;
                }
            }
        }
    }
}

/*
 * Code-behind for a group management panel whose DataContext is expected to be a
 * GroupTreeWithSelectVM; each button handler does nothing if it is not. Add, rename and move open
 * a modal dialog to gather input, then await the view model's matching operation; delete asks for
 * confirmation first. After each await, the handler stops if the view model reports its parent
 * window closed. Otherwise it shows an info dialog on success or a warning with the view model's
 * last error on failure.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using IXVEVO.SCCM.Asset;
using IXVEVO.SCCM.DeviceGroup.ViewModel;

namespace IXVEVO.SCCM.DeviceGroup.View.Content
{
    /// <summary>
    /// GroupMangement.xaml 的互動邏輯
    /// </summary>
    public partial class GroupManagement : UserControl
    {
        public GroupManagement()
        {
            InitializeComponent();

            this.Loaded += OnGroupManagement_Loaded;
        }

        void OnGroupManagement_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as GroupTreeWithSelectVM;
        }

        /// <summary>
        /// Declared async void so it can serve as a WPF event handler; code after each await
        /// resumes on the UI thread, and an exception thrown there reaches the dispatcher rather
        /// than a caller.
        /// </summary>
        private async void ui_MoveButton_Click(object sender, RoutedEventArgs e)
        {
            GroupTreeWithSelectVM vm = DataContext as GroupTreeWithSelectVM;
            if (null == vm)
            {
                return;
            }

            List<GroupWithSelectVM> selectedItems = vm.GetSelectedItems();
            // Moving needs exactly one selected group; with none or several selected, the click is
            // ignored.
            if (1 != selectedItems.Count)
            {
                return;
            }

            // Called before the dialog is shown, so the dialog binds to the GroupListVM after this
            // change.
            vm.GroupListVM.SetGroupItemDisableToMove(selectedItems[0].ID);

            //建立parent window
            var dialog = new MoveToGroupDialog();
            dialog.Owner = Window.GetWindow(this);
            dialog.DataContext = vm.GroupListVM;

            // ShowDialog blocks until the dialog closes; DialogResult is a nullable bool, so
            // comparing with true treats both false and null as cancel.
            dialog.ShowDialog();
            if (true == dialog.DialogResult)
            {
                var result = await vm.MoveGroup(dialog.GetSelectedGroupItem());
                // The window may have been closed while the await was pending; in that case no
                // result dialog is shown.
                if (true == vm.IsClosedParentWindow)
                {
                    return;
                }
                if (true == result)
                {
                    Window commonDialog = new CommonDialog(CommonDialog.CommonDialogType.Info
                        , "Move Group"
                        , "Group moved successfully.");
                    commonDialog.Owner = Window.GetWindow(this);
                    commonDialog.ShowDialog();
                }
                else
                {
                    Window commonDialog = new CommonDialog(CommonDialog.CommonDialogType.Warning
                        , "Error"
                        , vm.GetLastError());
                    commonDialog.Owner = Window.GetWindow(this);
                    commonDialog.ShowDialog();
                }
            }
        }

        private async void ui_RenameButton_Click(object sender, RoutedEventArgs e)
        {
            //call vm rename 
            GroupTreeWithSelectVM vm = DataContext as GroupTreeWithSelectVM;
            if (null == vm)
            {
                return;
            }

            List<GroupWithSelectVM> selected = vm.GetSelectedItems();
            // Renaming, like moving, requires exactly one selected group.
            if (1 != selected.Count)
            {
                return;
            }

            UpdateGroupVM groupVM = new UpdateGroupVM();
            // Names of all other groups, handed to the dialog; the query is deferred and runs each
            // time it is enumerated.
            var groupNameList = from x in vm.GroupListVM.GroupList
                                where ( x.Name != selected[0].Name )
                                select x.Name;
            groupVM.GroupName = selected[0].Name;

            var dialog = new RenameGroupDialog();
            dialog.Owner = Window.GetWindow(this);
            dialog.DataContext = groupVM;

            dialog.SetGroupNameList(groupNameList);
            dialog.SetGroupName(selected[0].Name);
            dialog.ShowDialog();

            if (true == dialog.DialogResult)
            {
                var newName = dialog.GetChangeGroupName();
                // An unchanged name skips the rename call and shows no message.
                if (selected[0].Name == newName)
                {
                    return;
                }

                // RenameGroup takes only the new name; which group to rename is left to the view
                // model's own selection.
                var result = await vm.RenameGroup(newName);
                if (true == vm.IsClosedParentWindow)
                {
                    return;
                }
                if (true == result)
                {
                    Window commonDialog = new CommonDialog(CommonDialog.CommonDialogType.Info
                        , "Rename Group"
                        , "Group has been renamed successfully.");
                    commonDialog.Owner = Window.GetWindow(this);
                    commonDialog.ShowDialog();
                }
                else
                {
                    Window commonDialog = new CommonDialog(CommonDialog.CommonDialogType.Warning
                        , "Error"
                        , vm.GetLastError());
                    commonDialog.Owner = Window.GetWindow(this);
                    commonDialog.ShowDialog();
                }
            }
        }

        private async void ui_DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            GroupTreeWithSelectVM vm = DataContext as GroupTreeWithSelectVM;
            if (null == vm)
            {
                return;
            }

            // Delete checks no selection count here; the confirmation asks once for all selected
            // groups.
            Window commonDialog = new CommonDialog(CommonDialog.CommonDialogType.Question
                        , "Confirm Delete", "Are you sure you want to permanently delete all selected groups?\nYou cannot undo this action.");
            commonDialog.Owner = Window.GetWindow(this);
            // Centered on the owner, unlike the other dialogs here, which keep their default start
            // position.
            commonDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            commonDialog.ShowDialog();
            if (true == commonDialog.DialogResult)
            {
                var result = await vm.DeleteGroup();
                //於await之後，確認parent window還存在否?
                if (true == vm.IsClosedParentWindow)
                {
                    return;
                }
                // The result is read as a count: any value above zero is success and fills the
                // message, so 3 gives "3 group(s) have been deleted successfully."
                if (result > 0)
                {
                    string strMessage = string.Format("{0} group(s) have been deleted successfully.", result);
            
                    Window msgDialog = new CommonDialog(CommonDialog.CommonDialogType.Info
                        , "Delete Group"
                        , strMessage);
                    msgDialog.Owner = Window.GetWindow(this);
                    msgDialog.ShowDialog();
                }
                else
                {
                    Window msgDialog = new CommonDialog(CommonDialog.CommonDialogType.Warning
                        , "Error"
                        , vm.GetLastError());
                    msgDialog.Owner = Window.GetWindow(this);
                    msgDialog.ShowDialog();
                }
            }
        }

        private async void ui_AddButton_Click(object sender, RoutedEventArgs e)
        {
            GroupTreeWithSelectVM vm = DataContext as GroupTreeWithSelectVM;
            if (null == vm)
            {
                return;
            }

            UpdateGroupVM groupVM = new UpdateGroupVM();
            // The dialog's view model shares the tree's GroupListVM, so the parent group is picked
            // from the same list.
            groupVM.GroupListVM = vm.GroupListVM;

            var dialog = new NewGroupDialog()
            {
                Owner = Window.GetWindow(this),
                DataContext = groupVM
            };

            dialog.ShowDialog();

            if (true == dialog.DialogResult)
            {
                // The new group goes under the parent picked in the dialog, identified by
                // SelectedGroup.ID, with the name typed there.
                var result = await vm.CreateGroup(groupVM.SelectedGroup.ID, groupVM.GroupName);
                if (true == vm.IsClosedParentWindow)
                {
                    return;
                }
                if (true == result)
                {
                    Window commonDialog = new CommonDialog(CommonDialog.CommonDialogType.Info
                        , "Add Group"
                        , "Group has been successfully added.");
                    commonDialog.Owner = Window.GetWindow(this);
                    commonDialog.ShowDialog();
                }
                else
                {
                    Window commonDialog = new CommonDialog(CommonDialog.CommonDialogType.Warning
                        , "Error"
                        , vm.GetLastError());
                    commonDialog.Owner = Window.GetWindow(this);
                    commonDialog.ShowDialog();
                }
            }
        }
    }
}

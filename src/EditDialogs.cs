/*
 * Code-behind for four modal group dialogs (remove from group, move to group, new group and rename
 * group). Each closes by setting DialogResult and exposes getters that the caller reads after
 * ShowDialog returns. Removing asks for a second confirmation through a CommonDialog before
 * reporting success. The new and rename dialogs route their name box's validation errors to an
 * UpdateGroupVM on load and unroute them on unload, and both set the static GroupNameList and
 * OrgGroupName fields of GroupNameValidationRule. The rename dialog enables saving only while the
 * name has no errors and differs from the current name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows;
using IXVEVO.SCCM.DeviceGroup.Control;
using IXVEVO.SCCM.Asset;
using IXVEVO.SCCM.DeviceGroup.ViewModel;
using IXVEVO.SCCM.DeviceGroup.View.Content;

namespace IXVEVO.SCCM.DeviceGroup
{
    /// <summary>
    /// RemoveFromGroupDialog.xaml 的交互逻辑
    /// </summary>
    public partial class RemoveFromGroupDialog : Window
    {
    
        public RemoveFromGroupDialog()
        {
            InitializeComponent();

            Loaded += RemoveFromGroupDialog_Loaded;
        }
        private void RemoveFromGroupDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Toggling the drop-down open and shut right after load makes the combo build its
            // drop-down content once, without leaving it visible to the user.
            this.ui_GroupCombo.IsDropDownOpen = true;
            this.ui_GroupCombo.IsDropDownOpen = false;
        }

        private void OnCancelButtonClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OnRemoveButtonClicked(object sender, RoutedEventArgs e)
        {
            

            // The caller sees true only if this confirmation also ends with true. Cancel, or
            // closing the confirmation without a choice (a null DialogResult), reports false.
            Window dialog = new CommonDialog(CommonDialog.CommonDialogType.OK_CANCEL, "Confirm remove", "Are you sure you want to permanetly remove all selected devices from group? The removed devices will be available in All Devices.");
            dialog.Owner = Window.GetWindow(this);
            dialog.ShowDialog();

            if (dialog.DialogResult == true)
            {
                this.DialogResult = true;
            }
            else
            {
                this.DialogResult = false;
            }

            Close();
        }

        public String GetSelectedGroupId()
        {
            // Needs a GroupVM to be selected in the combo; the ID comes from that item.
            return (ui_GroupCombo.SelectedItem as GroupVM).ID;
        }
    }

    /// <summary>
    /// MoveToGroupDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MoveToGroupDialog : Window
    {

        public MoveToGroupDialog()
        {
            InitializeComponent();

            Loaded += MoveToGroupDialog_Loaded;
        }
        private void MoveToGroupDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Same open-and-close toggle as in the remove dialog.
            this.ui_GroupCombo.IsDropDownOpen = true;
            this.ui_GroupCombo.IsDropDownOpen = false;
        }

        private void OnCancelButtonClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OnMoveButtonClicked(object sender, RoutedEventArgs e)
        {
            // Unlike remove, moving needs no confirmation; the caller fetches the target with
            // GetSelectedGroupItem.
            this.DialogResult = true;
            Close();
        }

        public GroupVM GetSelectedGroupItem()
        {
            // Returns null when nothing is selected or the item is not a GroupVM, because of the
            // as cast.
            return ui_GroupCombo.SelectedItem as GroupVM;
        }
    }

    /// <summary>
    /// NewGroupDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NewGroupDialog : Window
    {
        #region member function

        public NewGroupDialog()
        {
            InitializeComponent();

            Loaded += OnNewGroupDialog_Loaded;
            Unloaded += OnNewGroupDialog_Unloaded;
        }

        private void OnNewGroupDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Without an UpdateGroupVM as DataContext, the dialog loads with no validation routing
            // and no name list.
            var vm = DataContext as UpdateGroupVM;
            if (vm == null)
                return;

            this.ui_GroupCombo.IsDropDownOpen = true;
            this.ui_GroupCombo.IsDropDownOpen = false;
            // Because the rule's fields are static, the existing group names set here replace any
            // list set earlier. OrgGroupName is cleared because a new group has no original name,
            // which also drops any value a rename dialog left behind.
            ValidationRules.GroupNameValidationRule.GroupNameList = vm.GroupListVM.GroupList.Select(x => x.Name);
            ValidationRules.GroupNameValidationRule.OrgGroupName = null;

            // Sends Validation.Error events from the name box to the view model. This is paired
            // with the removal on Unloaded, so a closed dialog stops feeding it.
            Validation.AddErrorHandler(ui_newGrouptName, vm.OnValidationError);
        }

        private void OnNewGroupDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as UpdateGroupVM;
            if (vm == null)
                return;

            Validation.RemoveErrorHandler(ui_newGrouptName, vm.OnValidationError);
        }

        private void OnAddeButtonClicked(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as UpdateGroupVM;
            if (vm == null)
                return;

            // The chosen group is stored on the view model before closing so the caller can read
            // it there; it is null when nothing is selected.
            vm.SelectedGroup = ui_GroupCombo.SelectedItem as GroupVM;
            DialogResult = true;
            Close();
        }

        private void OnCancelButtonClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        public String GetNewGroupName()
        {
            // Raw text of the name box, read by the caller after a true DialogResult; it is not
            // checked again here.
            return ui_newGrouptName.Text;
        }

        public String GetSelectedGroupId()
        {
            return (ui_GroupCombo.SelectedItem as GroupVM).ID;
        }
        #endregion
    }

    /// <summary>
    /// RenameGroupDialog.xaml 的交互逻辑
    /// </summary>
    public partial class RenameGroupDialog : Window
    {
        public RenameGroupDialog()
        {
            InitializeComponent();

            Loaded += OnRenameGroupDialog_Loaded;
            Unloaded += OnRenameGroupDialog_Unloaded;
        }

        private void OnRenameGroupDialog_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as UpdateGroupVM;
            if (vm == null)
                return;

            // Same routing as in the new group dialog, undone in the Unloaded handler.
            Validation.AddErrorHandler(ui_RenameGroupName, vm.OnValidationError);
        }

        private void OnRenameGroupDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as UpdateGroupVM;
            if (vm == null)
                return;

            Validation.RemoveErrorHandler(ui_RenameGroupName, vm.OnValidationError);
        }

        private void OnRenameButtonClicked(object sender, RoutedEventArgs e)
        {
            // Nothing is checked here; the rename relies on the KeyUp handler having enabled the
            // Save button.
            DialogResult = true;
            Close();

        }

        private void OnCancelButtonClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Both setters write static fields of the validation rule, so they must be called before
        /// the dialog is shown; the New Group dialog resets both when it loads.
        /// </summary>
        public void SetGroupNameList(IEnumerable<String> groupNames)
        {
            ValidationRules.GroupNameValidationRule.GroupNameList = groupNames;
        }
        public void SetGroupName(String groupName)
        {
            // KeyUp compares the typed text to this value, so a name left unchanged keeps Save
            // disabled.
            ValidationRules.GroupNameValidationRule.OrgGroupName = groupName;
        }

        public String GetChangeGroupName()
        {
            return ui_RenameGroupName.Text;
        }

        private void ui_RenameGroupName_KeyUp(object sender, KeyEventArgs e)
        {
            var vm = DataContext as UpdateGroupVM;
            if (vm == null)
                return;

            // Example: with OrgGroupName "Lab", typing "Lab" keeps Save disabled even with no
            // errors, while "Lab2" enables it once ValidationErrors is empty. This runs only on
            // key release, so text changed without a key press leaves the button as it was.
            ui_SaveButton.IsEnabled = (vm.ValidationErrors.Count == 0)
                && (ui_RenameGroupName.Text != ValidationRules.GroupNameValidationRule.OrgGroupName);
        }
    }
}

/*
 * Code-behind for a device list view that turns button, popup-menu and grid events into calls on
 * the DeviceListVM held in DataContext, and reports each outcome in a modal CommonDialog owned by
 * the enclosing window. Most handlers return at once when DataContext is not a DeviceListVM.
 * Removal, deletion, credential paste and credential reset first ask the user to confirm. Each
 * handler then awaits a view-model operation and shows either a success message or the text of
 * GetLastError, unless the view model reports that the parent window closed during the await. Grid
 * rows are filtered by the group chosen in ui_GroupCombo, and column clicks install custom
 * comparers on the grid's default collection view.
 */
namespace IXVEVO.SCCM.DeviceGroup.View.Content
{
    #region

    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using IXVEVO.SCCM.Asset;
    using IXVEVO.SCCM.DeviceGroup.ViewModel;

    #endregion

    /// <summary>
    ///     The device content page
    /// </summary>
    public partial class DeviceList
    {
        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="DeviceList" /> class.
        /// </summary>
        public DeviceList()
        {
            this.InitializeComponent();

            // Window lookup is left to the Loaded event because the control has to be in a
            // window's tree before Window.GetWindow can find that window.
            this.Loaded += this.OnDeviceList_Loaded;
        }

        #endregion

        #region Method

        /// <summary>
        /// The on device list_ loaded.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnDeviceList_Loaded(object sender, RoutedEventArgs e)
        {
            // With no DeviceListVM in DataContext the parent window's Closed event is never
            // subscribed.
            var vm = this.DataContext as DeviceListVM;
            if (vm == null)
            {
                return;
            }

            // The parent window is found at load time, when this control is already hosted in it.
            Window parentWindow = Window.GetWindow(this);
            parentWindow.Closed += this.wnd_Closed;
        }

        /// <summary>
        /// The parent window closed event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
        private void wnd_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The refresh button_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private async void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            // Refresh shows nothing when it succeeds; only a failed refresh is reported.
            var vm = this.DataContext as DeviceListVM;
            if (vm == null)
            {
                return;
            }

            // AllRefresh returns false on failure, and only that branch runs.
            if (!await vm.AllRefresh())
            {
                // After the await the parent window may already be closed, so no dialog is built
                // for a window that no longer exists.
                if (vm.IsClosedParentWindow)
                {
                    return;
                }

                Window dialog = new CommonDialog(CommonDialog.CommonDialogType.Error, "Error", vm.GetLastError()) { Owner = Window.GetWindow(this) };
                dialog.ShowDialog();
                // A failed refresh also sets IsEnable to false on the view model once the user
                // dismisses the error dialog.
                vm.IsEnable = false;
            }
        }

        /// <summary>
        /// The verify button_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private async void VerifyButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as DeviceListVM;
            if (vm == null)
            {
                return;
            }

            // VerifyDeviceInList only starts a task, so the success message tells the user to
            // refresh the list after the task ends rather than showing results.
            if (await vm.VerifyDeviceInList())
            {
                if (vm.IsClosedParentWindow)
                {
                    return;
                }

                Window dialog = new CommonDialog(CommonDialog.CommonDialogType.HPStandardPlugin, "Verify", "A verification task has been started and can be tracked under the Task tab. To view the results, refresh this device list upon task completion.") { Owner = Window.GetWindow(this) };
                dialog.ShowDialog();
            }
            else
            {
                // Both branches check for a closed parent window separately because each opens a
                // dialog after the await.
                if (vm.IsClosedParentWindow)
                {
                    return;
                }

                Window dialog = new CommonDialog(CommonDialog.CommonDialogType.Error, "Error", vm.GetLastError()) { Owner = Window.GetWindow(this) };
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// The on add to group clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The e.
        /// </param>
        private async void OnAddToGroupClicked(object sender, RoutedEventArgs args)
        {
            var vm = this.DataContext as DeviceListVM;
            if (vm == null)
            {
                return;
            }

            // The group picker is bound to the view model's GroupListVM, so it lists the same
            // groups as this view.
            var addToGroup = new AddToGroupDialog();
            
            // Set the owner of this modal dialog.
            addToGroup.Owner = Window.GetWindow(this);
            addToGroup.DataContext = vm.GroupListVM;
            addToGroup.ShowDialog();

            // DialogResult is nullable and is true only when the dialog was confirmed, so both a
            // cancel and a window closed without a result skip the add.
            if (addToGroup.DialogResult != null && addToGroup.DialogResult.Value)
            {
                // AddDeviceToGroup returns a device count, and the id passed in comes from the
                // picker dialog after it has closed.
                int addDeviceToGroup = await vm.AddDeviceToGroup(addToGroup.GetSelectedGroupId());

                if (vm.IsClosedParentWindow)
                {
                    return;
                }

                // A count above zero counts as success; zero or a negative value shows the view
                // model's last error instead. For example, a result of 4 gives "4 Device(s) have
                // been added successfully…".
                if (addDeviceToGroup > 0)
                {
                    string strmessage = string.Format("{0} Device(s) have been added successfully. Devices that are already present in the destination group have not been moved.", addDeviceToGroup);
                    Window dialog = new CommonDialog(CommonDialog.CommonDialogType.HPStandardPlugin, "Add to Group", strmessage) { Owner = Window.GetWindow(this) };
                    dialog.ShowDialog();
                }
                else
                {
                    Window dialog = new CommonDialog(CommonDialog.CommonDialogType.Error, "Error", vm.GetLastError()) { Owner = Window.GetWindow(this) };
                    dialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// The on remove from group clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private async void OnRemoveFromGroupClicked(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as DeviceListVM;
            if (vm == null)
            {
                return;
            }

            int removedDevices = 0;
            // The confirmation dialog is created without an Owner in its initializer; the owner is
            // set on the next line before it is shown.
            Window dialog = new CommonDialog(CommonDialog.CommonDialogType.Warning, "Confirm remove", "Are you sure you want to permanetly remove all selected devices from group? The removed devices will be available in All Devices.");

            dialog.Owner = Window.GetWindow(this);
            dialog.ShowDialog();
            
            // Removal runs only after an explicit Yes, and it works on the group currently used to
            // filter the list rather than on a group passed from here.
            if (dialog.DialogResult != null && dialog.DialogResult.Value)
            {
                // The returned count drives the message; for example, 2 yields "2 Device(s) have
                // been removed successfully.", and 0 falls through to the error dialog.
                removedDevices = await vm.RemoveDeviceFromGroupByFilteredGroup();
                if (vm.IsClosedParentWindow)
                {
                    return;
                }

                if (removedDevices > 0)
                {
                    string strmessage = string.Format("{0} Device(s) have been removed successfully.", removedDevices);
                    Window resultDlg = new CommonDialog(CommonDialog.CommonDialogType.HPStandardPlugin, "Remove from Group", strmessage) { Owner = Window.GetWindow(this) };
                    resultDlg.ShowDialog();
                }
                else
                {
                    Window dlg = new CommonDialog(CommonDialog.CommonDialogType.Error, "Error", vm.GetLastError()) { Owner = Window.GetWindow(this) };
                    dlg.ShowDialog();
                }
            }
        }

        /// <summary>
        /// The add device clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private async void OnAddDeviceClicked(object sender, RoutedEventArgs args)
        {
            var vm = this.DataContext as DeviceListVM;
            if (vm == null)
            {
                return;
            }

            // A new dialog view model is seeded with the shared group list and the currently
            // selected group index, so the add-device dialog opens with the same group already
            // selected.
            var addDeviceVM = new AddDeviceDialogVM();
            addDeviceVM.GroupViewModel = vm.GroupListVM;
            addDeviceVM.SelectedGroupIndex = vm.SelectedGroupIndex;
            var addDevice = new AddDeviceDialog();

            // Set the owner of this modal dialog.
            addDevice.Owner = Window.GetWindow(this);
            addDevice.DataContext = addDeviceVM;
            addDevice.ShowDialog();

            if (addDevice.DialogResult != null && addDevice.DialogResult.Value)
            {
                // The busy flag is cleared right after the await, before the closed-window check,
                // so it is reset even when the handler returns early.
                vm.IsAyncOperationRunning = true;
                // Discovery is run by the dialog's view model, not by the DeviceListVM, which is
                // why a failure reads its message from addDeviceVM.GetLastError.
                bool result = await addDeviceVM.ExecuteDiscovery(addDevice.GetSelectedGroupId());
                vm.IsAyncOperationRunning = false;

                if (vm.IsClosedParentWindow)
                {
                    return;
                }

                if (result)
                {
                    // After discovery starts, the current row selection is cleared; the list
                    // itself is not reloaded here.
                    vm.ClearSelectedItems();
                    Window dialog = new CommonDialog(CommonDialog.CommonDialogType.HPStandardPlugin, "Discover Device", "A discovery task has been successfully initiated. Track the status in the Task List pages.") { Owner = Window.GetWindow(this) };
                    dialog.ShowDialog();
                }
                else
                {
                    Window dialog = new CommonDialog(CommonDialog.CommonDialogType.Error, "Error", addDeviceVM.GetLastError()) { Owner = Window.GetWindow(this) };
                    dialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// The on delete clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The e.
        /// </param>
        private async void OnDeleteClicked(object sender, RoutedEventArgs args)
        {
            var vm = this.DataContext as DeviceListVM;
            if (vm == null)
            {
                return;
            }
            
            // The warning text contains a line break, so the dialog shows the "cannot undo"
            // sentence on its own line.
            var dialog = new CommonDialog(CommonDialog.CommonDialogType.Warning, "Confirm Delete", "Are you sure you want to permanently delete all selected devices?\nYou cannot undo this action.");
            dialog.Owner = Window.GetWindow(this);
            dialog.ShowDialog();

            if (dialog.DialogResult != null && dialog.DialogResult.Value)
            {
                // RemoveDevieInList returns true on success; both outcomes check the closed-window
                // flag before showing a dialog.
                if (!await vm.RemoveDevieInList())
                {
                    if (vm.IsClosedParentWindow)
                    {
                        return;
                    }

                    var errorDialog = new CommonDialog(CommonDialog.CommonDialogType.Error, "Error", vm.GetLastError());
                    errorDialog.Owner = Window.GetWindow(this);
                    errorDialog.ShowDialog();
                }
                else
                {
                    if (vm.IsClosedParentWindow)
                    {
                        return;
                    }

                    var resultDialog = new CommonDialog(CommonDialog.CommonDialogType.HPStandardPlugin, "Delete", "Device(s) have been deleted successfully.");
                    resultDialog.Owner = Window.GetWindow(this);
                    resultDialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// The set credential button_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void SetCredentialButton_Click(object sender, RoutedEventArgs e)
        {
            // This handler only opens the credential popup; the action itself runs when an item in
            // the popup is clicked.
            var vm = this.DataContext as DeviceListVM;
            if (vm == null)
            {
                return;
            }

            // The popup items raise CredentialListViewItem_PreviewMouseLeftButtonDown, which
            // closes the popup again after it handles a recognized item.
            this.CredentialPopup.IsOpen = true;
        }

        /// <summary>
        /// The list view item_ preview mouse left button down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private async void CredentialListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The handler is tied to the popup's list items, and each item's Tag string chooses
            // the action: Configure, Copy, Paste or Reset.
            var item = sender as ListViewItem;
            var vm = this.DataContext as DeviceListVM;
            if (vm == null || item == null)
            {
                return;
            }

            if (item != null)
            {
                // Configure is a three-step sequence: read the current settings for the selected
                // devices, let the user edit them in a dialog, then write them back and reload the
                // list.
                if (item.Tag.ToString() == "Configure")
                {
                    // A fresh CredentialsVM is created on each click, so no settings carry over
                    // from a previous configuration.
                    var credentialVm = new IXVEVO.SCCM.DeviceGroup.ViewModel.Credential.CredentialsVM();

                    vm.IsAyncOperationRunning = true;
                    // When reading the existing settings fails, the error is shown and the handler
                    // returns before the edit dialog opens.
                    bool result = await credentialVm.GetDeviceCredentialSetting(vm.GetSelectedDeviceIds());
                    vm.IsAyncOperationRunning = false;

                    if (vm.IsClosedParentWindow)
                    {
                        return;
                    }

                    // error
                    if (!result)
                    {
                        Window dialog = new CommonDialog(CommonDialog.CommonDialogType.Error, "Error", credentialVm.GetLastError()) { Owner = Window.GetWindow(this) };
                        dialog.ShowDialog();
                        return;
                    }

                    // The edit dialog is bound to the same CredentialsVM that was filled by
                    // GetDeviceCredentialSetting, so it shows the loaded values.
                    var credentialConfigDlg = new ConfigureCredentialsDialog { Owner = Window.GetWindow(this), DataContext = credentialVm };
                    credentialConfigDlg.ShowDialog();

                    if (credentialConfigDlg.DialogResult != null && credentialConfigDlg.DialogResult.Value)
                    {
                        vm.IsAyncOperationRunning = true;
                        // Saving and reloading run one after the other under a single busy flag.
                        // The save writes to the selected device ids and the reload refreshes the
                        // list, and only the save result decides which message is shown.
                        bool task1 = await credentialVm.SetDeviceCredentialSetting(vm.GetSelectedDeviceIds());
                        bool task2 = await vm.GetDeviceListAsync();
                        vm.IsAyncOperationRunning = false;

                        if (vm.IsClosedParentWindow)
                        {
                            return;
                        }

                        if (task1)
                        {
                            // After a successful save the row selection is cleared before the
                            // confirmation is shown.
                            vm.ClearSelectedItems();

                            Window dialog = new CommonDialog(CommonDialog.CommonDialogType.HPStandardPlugin, "Credential Configuration", "Credentials have been successfully configured. HP Printer Security Plug-in will use these credentials to access the selected device(s). The credentials on the physical device(s) will not be changed") { Owner = Window.GetWindow(this) };
                            dialog.ShowDialog();
                        }
                        else
                        {
                            Window dialog = new CommonDialog(CommonDialog.CommonDialogType.Error, "Error", credentialVm.GetLastError()) { Owner = Window.GetWindow(this) };
                            dialog.ShowDialog();
                        }
                    }
                }
                else if (item.Tag.ToString() == "Copy")
                {   
                    // Copy runs synchronously on the view model and shows no dialog.
                    vm.CopyDeviceCredential();
                }
                else if (item.Tag.ToString() == "Paste")
                {
                    // This confirmation uses the overload that relabels the buttons Yes and No.
                    var dlg = new CommonDialog(CommonDialog.CommonDialogType.Warning, "Confirm Paste Credential", "HP Printer Security Plug-in will use these credentials to access the selected group or device(s) will not be changed. Do you want to continue?", "Yes", "No") { Owner = Window.GetWindow(this) };

                    dlg.ShowDialog();
                    if (dlg.DialogResult != null && dlg.DialogResult.Value)
                    {
                        // The pasted credentials go to the current selection; the paste result
                        // picks between the success and the error dialog.
                        if (await vm.PasteDeviceCredential())
                        {
                            Window dialog = new CommonDialog(CommonDialog.CommonDialogType.HPStandardPlugin, "Paste", "Credentials have been pasted successfully on the selected device(s).") { Owner = Window.GetWindow(this) };
                            dialog.ShowDialog();
                        }
                        else
                        {
                            Window dialog = new CommonDialog(CommonDialog.CommonDialogType.Error, "Error", vm.GetLastError()) { Owner = Window.GetWindow(this) };
                            dialog.ShowDialog();
                        }
                    }
                }
                else if (item.Tag.ToString() == "Reset")
                {
                    // Reset changes only the credentials stored by this tool; the warning states
                    // that settings on the physical devices stay as they are.
                    var dlg = new CommonDialog(CommonDialog.CommonDialogType.Warning, "Confirm Reset Credential", "This will reset the credentials to the default setting In HP Printer Security Plug-in. The Credentials on the physical device(s) will not be changed. Do you want to continue?", "Yes", "No") { Owner = Window.GetWindow(this) };
                    dlg.ShowDialog();
                    if (dlg.DialogResult != null && dlg.DialogResult.Value)
                    {
                        bool task = await vm.ResetDeviceCredential();
                        if (vm.IsClosedParentWindow)
                        {
                            return;
                        }

                        if (task)
                        {
                            Window dialog = new CommonDialog(CommonDialog.CommonDialogType.HPStandardPlugin, "Reset", "Credentials have been reset successfully on the selected device(s).") { Owner = Window.GetWindow(this) };
                            dialog.ShowDialog();
                        }
                        else
                        {
                            Window dialog = new CommonDialog(CommonDialog.CommonDialogType.Error, "Error", vm.GetLastError()) { Owner = Window.GetWindow(this) };
                            dialog.ShowDialog();
                        }
                    }
                }

                // The popup is closed after any of the four actions finishes, or after a click on
                // an item whose tag matches none of them.
                this.CredentialPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// The on set SSL/TLS enforce clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnSetSSLTLSEnforceClicked(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as DeviceListVM;
            if (vm == null)
            {
                return;
            }

            // Like the credential popup, this one only opens here; its items are handled by
            // EnforceListViewItem_PreviewMouseLeftButtonDown.
            this.SSLTLSPopup.IsOpen = true;
        }

        /// <summary>
        /// The list view item_ preview mouse left button down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private async void EnforceListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = sender as ListViewItem;
            var vm = this.DataContext as DeviceListVM;
            if (vm == null || item == null)
            {
                return;
            }

            if (item != null)
            {
                // The Tag value "Enforce" turns certificate validation enforcement on for the
                // selected devices, and "DoNotEnforce" turns it off.
                if (item.Tag.ToString() == "Enforce")
                {
                    vm.IsAyncOperationRunning = true;
                    bool result = await vm.EnforceSSLTLSValidAsync();
                    vm.IsAyncOperationRunning = false;

                    if (vm.IsClosedParentWindow)
                    {
                        return;
                    }

                    if (result)
                    {
                        Window dialog = new CommonDialog(CommonDialog.CommonDialogType.HPStandardPlugin, "Set SSL/TLS Enforcement", "SSL/TLS enforcement for the selected device(s) has been enabled successfully.") { Owner = Window.GetWindow(this) };
                        dialog.ShowDialog();
                        // On success the view model's enforcement flag is updated and the
                        // selection is cleared, both after the user dismisses the success dialog.
                        vm.EnableEnforceSslCertifcateValidation = true;
                        vm.ClearSelectedItems();
                    }
                    else
                    {
                        Window dialog = new CommonDialog(CommonDialog.CommonDialogType.Error, "Error", vm.GetLastError()) { Owner = Window.GetWindow(this) };
                        dialog.ShowDialog();
                    }
                }
                else if (item.Tag.ToString() == "DoNotEnforce")
                {
                    vm.IsAyncOperationRunning = true;
                    // This follows the same pattern as Enforce: busy flag, awaited call,
                    // closed-window check, then a result dialog.
                    bool result = await vm.DisableSSLTLSValidAsync();
                    vm.IsAyncOperationRunning = false;

                    if (vm.IsClosedParentWindow)
                    {
                        return;
                    }

                    if (result)
                    {
                        Window dialog = new CommonDialog(CommonDialog.CommonDialogType.HPStandardPlugin, "Set SSL/TLS Enforcement", "SSL/TLS enforcement has been disabled for the selected device(s).") { Owner = Window.GetWindow(this) };
                        dialog.ShowDialog();
                        vm.DisableEnforceSslCertifcateValidation = false;
                        vm.ClearSelectedItems();
                    }
                    else
                    {
                        Window dialog = new CommonDialog(CommonDialog.CommonDialogType.Error, "Error", vm.GetLastError()) { Owner = Window.GetWindow(this) };
                        dialog.ShowDialog();
                    }
                }

                // The popup closes once the handler finishes, unless it returned early because the
                // parent window was closed.
                this.SSLTLSPopup.IsOpen = false;
            }
        }
        
        /// <summary>
        ///     Filters the device list by the selected group.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void CollectionViewSource_Filter(object sender, FilterEventArgs e)
        {

            // Filter callback for the device CollectionViewSource; it decides, item by item,
            // whether a row stays visible.
            var devicelistVM = this.DataContext as DeviceListVM;

            if (devicelistVM == null)
            {
                return;
            }

            var item = e.Item as DeviceItem;
            var selectItem = this.ui_GroupCombo.SelectedItem as GroupVM;

            // When an item is not a DeviceItem or no group is selected in the combo box, the item
            // is accepted, so the unfiltered list shows every row.
            if (item == null || selectItem == null)
            {
                e.Accepted = true;
                return;
            }

            // A device is kept when any of its groups has the selected group's ID. For example, a
            // device in groups 3 and 7 is shown when group 7 is selected and hidden when group 5
            // is selected.
            if (item.DeviceItem_.groups.Where(l => l.id == selectItem.ID).Count() > 0)
            {
                e.Accepted = true;
                return;
            }

            e.Accepted = false;
        }

        /// <summary>
        ///     Select Group ComboBox Event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void ui_GroupCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vm = this.DataContext as DeviceListVM;
            if (vm == null)
            {
                return;
            }

            // Selection changes raised while the combo box is first bound, before the control has
            // loaded, are ignored.
            if (!this.IsLoaded)
            {
                return;
            }

            // A change that only removes items, or that adds a null entry, leaves the current
            // filter as it is.
            if (e.AddedItems.Count < 1)
            {
                return;
            }

            if (e.AddedItems[0] == null)
            {
                return;
            }

            // Selected rows are cleared before refiltering, so no selection remains on devices
            // that the new filter may hide.
            vm.ClearSelectedItems();
            // Refreshing the default view runs CollectionViewSource_Filter again over every item,
            // using the newly selected group.
            CollectionViewSource.GetDefaultView(this.DataGrid_DeviceList.ItemsSource).Refresh();
        }

        /// <summary>
        /// The on ip address_clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnIPAddress_Clicked(object sender, RoutedEventArgs e)
        {
            // The IP button's Content is expected to be the row's DeviceItem, and nothing happens
            // when there is no sender or no content.
            if(sender == null || ((Button)sender).Content == null)
            {
                return;
            }

            var devicelistItem = (DeviceItem)((Button)sender).Content;

            try
            {
                Process.Start("http://" + devicelistItem.IpAddress);
            }
            catch(Exception ex)
            {
                // Any failure to launch is shown to the user with the exception message, so it is
                // not thrown out of the click handler.
                Window dialog = new CommonDialog(CommonDialog.CommonDialogType.Error, "Error", ex.Message);
                dialog.Owner = Window.GetWindow(this);
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// The DataGrid_DeviceList sorting.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The DataGridSortingEventArgs.
        /// </param>
        private void DataGrid_DeviceList_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // if the sorting is DeviceItem column mapping value
            var copyList = ((ListCollectionView)CollectionViewSource.GetDefaultView(this.DataGrid_DeviceList.ItemsSource));
            // No custom sort is installed when the grid has no default view.
            if(copyList == null)
            {
                return;
            }

            // IP addresses get their own comparer, so they are ordered by SortIpaddresses rather
            // than by the grid's default sort.
            if (e.Column != null && e.Column.CanUserSort && e.Column.SortMemberPath == "IpAddress")
            {
                // Direction toggles from the column's current state: an ascending column becomes
                // descending, and a column that is descending or unsorted becomes ascending. So
                // the first click on a column sorts ascending and the second sorts descending.
                if (e.Column.SortDirection == ListSortDirection.Ascending)
                {
                    // The Boolean passed to each comparer is true for ascending and false for
                    // descending, matching the SortDirection set just after it.
                    copyList.CustomSort = new SortIpaddresses(false);
                    e.Column.SortDirection = ListSortDirection.Descending;
                }
                else
                {
                    copyList.CustomSort = new SortIpaddresses(true);
                    e.Column.SortDirection = ListSortDirection.Ascending;
                }

                // Marking the event handled stops the DataGrid from applying its own sort on top
                // of the CustomSort.
                e.Handled = true;
                return;
            }
            else if (e.Column != null && e.Column.CanUserSort && e.Column.SortMemberPath == "LastAssessedDate")
            {
                // Assessment dates are ordered by SortDeviceAssessDate, with the same toggle rule
                // as the IP column.
                if (e.Column.SortDirection == ListSortDirection.Ascending)
                {
                    copyList.CustomSort = new SortDeviceAssessDate(false);
                    e.Column.SortDirection = ListSortDirection.Descending;
                }
                else
                {
                    copyList.CustomSort = new SortDeviceAssessDate(true);
                    e.Column.SortDirection = ListSortDirection.Ascending;
                }

                e.Handled = true;
                return;
            }
            else if (e.Column != null && e.Column.CanUserSort)
            {
                // Any other sortable column is mapped by name to
                // SortOtherDeviceItem.DeviceItemColumn, so its SortMemberPath must match an enum
                // member name exactly.
                try
                {
                    if (e.Column.SortDirection == ListSortDirection.Ascending)
                    {
                        // Enum.Parse throws when SortMemberPath names no member; the catch below
                        // then leaves e.Handled false, and the grid sorts that column itself.
                        copyList.CustomSort = new SortOtherDeviceItem((SortOtherDeviceItem.DeviceItemColumn)Enum.Parse(typeof(SortOtherDeviceItem.DeviceItemColumn), e.Column.SortMemberPath), false);
                        e.Column.SortDirection = ListSortDirection.Descending;
                    }
                    else
                    {
                        copyList.CustomSort = new SortOtherDeviceItem((SortOtherDeviceItem.DeviceItemColumn)Enum.Parse(typeof(SortOtherDeviceItem.DeviceItemColumn), e.Column.SortMemberPath), true);
                        e.Column.SortDirection = ListSortDirection.Ascending;
                    }

                    e.Handled = true;
                }
                catch
                {
                    // unsupported sorting column.
                }
            }
        }

        #endregion
    }
}

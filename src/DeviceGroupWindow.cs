/*
 * Hosts the main device group window: one DeviceGroupWindowVM is created with the window, its
 * strings are loaded asynchronously, and only then is it bound as the DataContext. Its
 * IsClosedWindow flag is cleared on load and set when the window closes, so the view model can
 * tell whether its refresh work should keep running. When the user picks an entry in the menu
 * list, the handler refreshes that entry's view model: devices and then groups for a device list,
 * or the tree for a group tree. On the first refresh that fails, it shows an error dialog and
 * disables that entry.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows;
using IXVEVO.SCCM.DeviceGroup.Control;
using IXVEVO.SCCM.Asset;
using IXVEVO.SCCM.DeviceGroup.ViewModel;

namespace IXVEVO.SCCM.DeviceGroup
{
    /// <summary>
    /// DeviceGroupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceGroupWindow : Window
    {
        #region Members
        /// <summary>
        /// Created together with the window, so it already exists when the Loaded, Closed and
        /// selection handlers run.
        /// </summary>
        DeviceGroupWindowVM mainVM = new DeviceGroupWindowVM();
        #endregion

        #region Member funtions
        public DeviceGroupWindow()
        {
            InitializeComponent();

            this.Loaded += OnLoaded;
            Closing += new System.ComponentModel.CancelEventHandler(DeviceGroupWindow_Closing);
            Closed += new EventHandler(DeviceGroupWindow_Closed);
            
        }

        private void DeviceGroupWindow_Closed(object sender, EventArgs e)
        {
            if (null == mainVM)
                return;
            
            //update flag to check all refresh thread stopped for closed window
            mainVM.IsClosedWindow = true;
        }

        private void DeviceGroupWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var vm = mainVM;
            if (null == vm)
                return;
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Awaited before the DataContext is set, so bindings first evaluate against a view
            // model whose strings are already loaded. The handler is async void, so the window
            // appears while this is still running.
            await mainVM.InitializeString();

            this.DataContext = mainVM;

            //set flag to force refresh thread again if window closed before
            mainVM.IsClosedWindow = false;
        }

        private async void On_ui_ListViewMenuSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change that only deselects (no added items) does nothing, and only the first added
            // item is handled.
            if (e.AddedItems.Count < 1) return;

            if (e.AddedItems[0] is MainViewVM)
            {
                MainViewVM nodeItem = e.AddedItems[0] as MainViewVM;
                // The entry is enabled before refreshing, and each failure path below turns it off
                // again, so an entry stays enabled only if its refreshes succeed.
                nodeItem.IsEnable = true;
                //refresh all device in default view
                if (nodeItem.vmType == ViewModelType.DEVICE_LIST)
                {
                    // A DEVICE_LIST item is assumed to be a DeviceListVM; any other type makes
                    // device null here.
                    DeviceListVM device = e.AddedItems[0] as DeviceListVM;
                    // The device refresh runs first and must succeed; if it fails, GroupRefresh is
                    // never attempted.
                    bool ret = await device.DeviceRefresh();
                    if (false == ret)
                    {
                        // GetLastError supplies the message of the refresh that just failed.
                        // ShowDialog blocks here until the user confirms, and the entry is
                        // disabled only after that.
                        Window dialog = new CommonDialog(CommonDialog.CommonDialogType.OK, "Error", device.GetLastError());
                        dialog.Owner = Window.GetWindow(this);
                        dialog.ShowDialog();

                        nodeItem.IsEnable = false;

                        return;
                    }
                    
                    // Groups are refreshed only once the device list is current, on the same view
                    // model.
                    ret = await device.GroupRefresh();
                    if(false == ret)
                    {
                        Window dialog = new CommonDialog(CommonDialog.CommonDialogType.OK, "Error", device.GetLastError());
                        dialog.Owner = Window.GetWindow(this);
                        dialog.ShowDialog();

                        nodeItem.IsEnable = false;

                        return;
                    }
                    
                }
                else if(nodeItem.vmType == ViewModelType.GROUP_TREE)
                {
                    // Same failure handling as the device list: one Refresh call, then on failure
                    // an error dialog and the entry disabled.
                    GroupTreeWithSelectVM group = e.AddedItems[0] as GroupTreeWithSelectVM;
                    bool ret = await group.Refresh();
                    if (false == ret)
                    {
                        Window dialog = new CommonDialog(CommonDialog.CommonDialogType.OK, "Error", group.GetLastError());
                        dialog.Owner = Window.GetWindow(this);
                        dialog.ShowDialog();

                        nodeItem.IsEnable = false;

                        return;
                    }
                   
                }
            }

        }
        #endregion
    }

    
}

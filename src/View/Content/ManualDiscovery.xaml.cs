/*
 * Pairs a manual-discovery input panel with a numeric IP sorter for its discovery grid. Loaded and
 * Unloaded clear the input and attach or detach the view model's validation error handler on the
 * input box. The buttons delegate to ManualDiscoveryVM, and adding shows an error for two failure
 * codes. Sorting on the IPAddress column is taken over and replaced with SortDiscoveryIpaddresses,
 * while other columns keep the grid's default sort.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using System.Collections;

using IXVEVO.SCCM.Asset;

using IXVEVO.SCCM.DeviceGroup.ViewModel;

namespace IXVEVO.SCCM.DeviceGroup.View.Content
{ 
    /// <summary>
    /// Compares IpHostname rows by IP address, part by part as integers, with the same numeric
    /// scaling as SortIpaddresses.
    /// </summary>
    public class SortDiscoveryIpaddresses : IComparer
    {
        private bool _direction;
        public SortDiscoveryIpaddresses(bool direction)
        {
            _direction = direction;
        }
        public int Compare(object x, object y)
        {
            if (!(x is IpHostname))
            {
                return 0;
            }
            if (!(y is IpHostname))
            {
                return 0;
            }
            IpHostname xx = x as IpHostname;
            IpHostname yy = y as IpHostname;

            if ((string.IsNullOrEmpty(xx.IPAddress)) && (string.IsNullOrEmpty(yy.IPAddress)))
            {
                return 0;
            }
            // Unlike SortIpaddresses, empty addresses ignore the direction flag and always go
            // after filled ones, ascending or descending.
            if ((!string.IsNullOrEmpty(xx.IPAddress)) && (string.IsNullOrEmpty(yy.IPAddress)))
            {
                return -1;
            }
            if ((string.IsNullOrEmpty(xx.IPAddress)) && (!string.IsNullOrEmpty(yy.IPAddress)))
            {
                return 1;
            }

            string[] x_iplist = xx.IPAddress.Split('.');
            string[] y_iplist = yy.IPAddress.Split('.');

            int i = 0;
            foreach (string ipx in x_iplist)
            {
                int xValue = int.Parse(ipx);
                int yValue = int.Parse(y_iplist[i]);
                if (xValue != yValue)
                {
                    return (_direction ? 1 : -1) * (xValue - yValue);
                }
                i++;
            }
            return 0;
        }
    }

    /// <summary>
    /// ManualDiscovery.xaml 的互動邏輯
    /// </summary>
    public partial class ManualDiscovery : UserControl
    {
        public ManualDiscovery()
        {
            InitializeComponent();

            this.Loaded += OnLoaded;
            // Loaded and Unloaded can each fire more than once, so attaching and detaching in this
            // pair keeps a single error handler on the input box.
            this.Unloaded += OnUnloaded;
        }

        void OnLoaded(object sender, RoutedEventArgs args)
        {
            var vm = DataContext as ManualDiscoveryVM;
            if (null == vm)
            {
                return;
            }
            //初始化 input 為空
            vm.IPHostName = "";
            //在 Loaded 的時後才啟動此功能
            Validation.AddErrorHandler(ui_ipHostName, vm.OnValidationError);
        }

        void OnUnloaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ManualDiscoveryVM;
            if (null == vm)
            {
                return;
            }
            //在 Unloaded 的時後不啟動此功能
            Validation.RemoveErrorHandler(ui_ipHostName, vm.OnValidationError);
        }

        private void ui_DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ManualDiscoveryVM;
            if (null == vm)
            {
                return;
            }

            vm.RemoveDevieInList();
        }

        private async void ui_AddToListButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ManualDiscoveryVM;
            if (null == vm)
            {
                return;
            }

            // Codes other than 1 and 2 show no dialog.
            int result= await vm.AddToList();
            switch(result)
            {
                case 1:
                    //Unable to resolve ip or hostname
                    CommonDialog commonDialog = new CommonDialog(CommonDialog.CommonDialogType.Warning
                       , "Error"
                       , "Unable to resolve the IP or Hostname.");
                    commonDialog.Owner = Window.GetWindow(this);
                    commonDialog.ShowDialog();
                    break;
                case 2:
                    //ip or hostname duplicate is not allow
                    CommonDialog commonDialog2 = new CommonDialog(CommonDialog.CommonDialogType.Warning
                        , "Error"
                        , "Duplicate IP or Hostname is not allowed.");
                    commonDialog2.Owner = Window.GetWindow(this);
                    commonDialog2.ShowDialog();
                    break;
            }
        }

        private void dataGrid_discoveryList_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Retrieve the view that is bound to the grid.
            ListCollectionView viewResult = (ListCollectionView)CollectionViewSource.GetDefaultView(dataGrid_discoveryList.ItemsSource);
            if (viewResult == null)
            {
                return;
            }
            // Only a sortable IPAddress column is taken over; other columns fall through to the
            // grid's default sort.
            if ((e.Column != null) && (e.Column.CanUserSort) && (e.Column.SortMemberPath == "IPAddress"))
            {
                // Toggles: a column now ascending switches to descending, and one that is
                // descending or not yet sorted (null) becomes ascending.
                if (e.Column.SortDirection == ListSortDirection.Ascending)
                {
                    // Setting SortDirection keeps the column header's sort indicator and the next
                    // toggle in step with CustomSort.
                    viewResult.CustomSort = new SortDiscoveryIpaddresses(false);
                    e.Column.SortDirection = ListSortDirection.Descending;
                }
                else
                {
                    viewResult.CustomSort = new SortDiscoveryIpaddresses(true);
                    e.Column.SortDirection = ListSortDirection.Ascending;
                }
                // Marks the event handled so the grid does not apply its own sort over CustomSort.
                e.Handled = true;
            }
        }
    }
}

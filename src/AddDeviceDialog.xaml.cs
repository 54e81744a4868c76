/*
 * A modal WPF dialog for choosing a group and a discovery mode. Discover closes it with
 * DialogResult true and Cancel closes it with false. Once the window has loaded, selecting the
 * first discovery-type entry runs the selection handler. That handler swaps the content panel
 * between an automatic and a manual discovery view, gives the view the matching view model from
 * the data context's VMList, and records the mode. After the dialog closes, callers read the
 * chosen group through GetSelectedGroupId.
 */
using IXVEVO.SCCM.DeviceGroup.View.Content;
using IXVEVO.SCCM.DeviceGroup.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.SCCM.DeviceGroup
{
    /// <summary>
    /// Interaction logic for AddDeviceDialog.xaml
    /// </summary>
    public partial class AddDeviceDialog : Window
    {
        public AddDeviceDialog()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            AddDeviceDialogVM dataSource = DataContext as AddDeviceDialogVM;
            // Selected here, since ComboBox_SelectionChanged ignores a selection made while
            // InitializeComponent runs: the dialog opens on the automatic page.
            ui_DiscoverTypeCombo.SelectedIndex = 0;
        }

        private void OnCancelButtonClicked(object sender, RoutedEventArgs args)
        {
            DialogResult = false;
            Close();
        }

        public string GetSelectedGroupId()
        {
            // The selected item must be a GroupVM; with nothing selected the cast yields null and
            // reading ID throws.
            return (ui_GroupCombo.SelectedItem as GroupVM).ID;
        }

        private void OnDiscoverClicked(object sender, RoutedEventArgs args)
        {
            var selectItem = ui_GroupCombo.SelectedItem;

            DialogResult = true;
            Close();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Named elements may not be assigned yet while the XAML is still loading, so the event
            // is dropped until ui_Content exists.
            if (ui_Content == null)
            {
                return;
            }

            AddDeviceDialogVM dataSource = DataContext as AddDeviceDialogVM;
            if (dataSource == null)
            {
                return;
            }
            // Only ComboBoxItem selections are handled; each one clears the panel and builds a
            // fresh view, so no earlier view or its state is kept.
            if (e.AddedItems[0] is ComboBoxItem)
            {
                ComboBoxItem selectItem = e.AddedItems[0] as ComboBoxItem;
                ui_Content.Children.Clear();
                if (selectItem.Tag.ToString() == "Automatic")
                {
                    // The view type is resolved by its full name, and VMList index 0 pairs with
                    // the automatic view while index 1 pairs with the manual view.
                    UIElement automatic = Activator.CreateInstance(Type.GetType("IXVEVO.SCCM.DeviceGroup.View.Content.AutomaticDiscovery")) as UIElement;
                    ((FrameworkElement)automatic).DataContext = dataSource.VMList[0];
                    ui_Content.Children.Add(automatic);
                    // The mode is stored on the view model as the enum's integer value.
                    dataSource.DiscoveryMode = (int)DiscoverMode.AUTOMATIC;

                }
                else if (selectItem.Tag.ToString() == "Manual")
                {
                    UIElement manual = Activator.CreateInstance(Type.GetType("IXVEVO.SCCM.DeviceGroup.View.Content.ManualDiscovery")) as UIElement;
                    ((FrameworkElement)manual).DataContext = dataSource.VMList[1];
                    ui_Content.Children.Add(manual);
                    dataSource.DiscoveryMode = (int)DiscoverMode.MANUA;
                }
            }
        }
    }
}

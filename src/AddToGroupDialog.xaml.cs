/*
 * A modal WPF dialog for choosing a group: Save closes it with DialogResult true and Cancel with
 * false. Afterwards the caller reads the group's ID through GetSelectedGroupId.
 */
using IXVEVO.SCCM.DeviceGroup.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.SCCM.DeviceGroup
{
    /// <summary>
    /// Interaction logic for AddToGroupDialog.xaml
    /// </summary>
    public partial class AddToGroupDialog : Window
    {
        public AddToGroupDialog()
        {
            InitializeComponent();
            Loaded += OnAddToGroupDialog_Loaded;
        }

        private void OnAddToGroupDialog_Loaded(object sender, RoutedEventArgs args)
        {
            // Opening and immediately closing the drop-down makes the ComboBox build its popup and
            // item containers as soon as the window has loaded.
            ui_GroupCombo.IsDropDownOpen = true;
            ui_GroupCombo.IsDropDownOpen = false;
        }

        private void OnSaveButtonClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        public string GetSelectedGroupId()
        {
            // A GroupVM must be selected, otherwise the null cast result makes the ID access
            // throw.
            return (ui_GroupCombo.SelectedItem as GroupVM).ID;
        }

        private void OnCancelButtonClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}

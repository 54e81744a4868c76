/*
 * Code-behind for the automatic discovery settings panel, bound to an AutomaticDiscoveryVM. On
 * load it routes validation errors from the start and end range boxes to the view model, sets
 * bLoaded and runs the IP range check once. After that, each text change in the range boxes reruns
 * the check, and the discovery radio buttons set the view model's Mode. The handlers that touch
 * the view model do nothing before load, or when the DataContext is not an AutomaticDiscoveryVM.
 */
using IXVEVO.SCCM.DeviceGroup.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.SCCM.DeviceGroup.View.Content
{
    /// <summary>
    /// AutomaticDiscovery.xaml 的交互逻辑
    /// </summary>
    public partial class AutomaticDiscovery : UserControl
    {
        /// <summary>
        /// Set only once OnLoaded has found an AutomaticDiscoveryVM, which keeps the radio and text
        /// handlers from acting before load. Unloading leaves it set.
        /// </summary>
        bool bLoaded = false;

        public AutomaticDiscovery()
        {
            InitializeComponent();
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }

        #region Member Function

        /// <summary>
        /// Add ValidationError event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as AutomaticDiscoveryVM;
            if (vm == null)
                return;

            Validation.AddErrorHandler(ui_startRange, vm.OnValidationError);
            Validation.AddErrorHandler(ui_endRange, vm.OnValidationError);

            bLoaded = true;
            // An initial check, so the range state is reported before the user types anything.
            ui_IpRange_Validation();
            
        }

        /// <summary>
        /// Remove ValidationError event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as AutomaticDiscoveryVM;
            if (vm == null)
                return;

            Validation.RemoveErrorHandler(ui_startRange, vm.OnValidationError);
            Validation.RemoveErrorHandler(ui_endRange, vm.OnValidationError);
        }

        /// <summary>
        /// when user select Maximum Number of Network Hops or Discovery on Network Range, it will active another selected option
        /// </summary>
        private void OnRadioDiscoveOptionChecked(object sender, RoutedEventArgs args)
        {
            RadioButton option = sender as RadioButton;
            var vm = DataContext as AutomaticDiscoveryVM;

            if (!bLoaded || null == vm)
                return;

            // The radio buttons are told apart by their XAML Name: radioNumNetHops selects Mode 0
            // and radioRange selects Mode 1. Any other name leaves Mode unchanged.
            if(option.Name.ToString() == "radioNumNetHops")
            {
                vm.Mode = 0;
            }else if (option.Name.ToString() == "radioRange")
            {
                vm.Mode = 1;
            }
        }

        private void ui_IpRange_TextChanged(object sender, TextChangedEventArgs e)
        {
            var vm = DataContext as AutomaticDiscoveryVM;

            if (!bLoaded || null == vm)
                return;

            ui_IpRange_Validation();
        }

        /// <summary>
        /// check IP range
        /// </summary>
        private void ui_IpRange_Validation()
        {
            var vm = DataContext as AutomaticDiscoveryVM;

            if (!bLoaded || null == vm)
                return;

            // When IsValidIp returns false, true is passed and no range check runs; the start-end
            // pair is checked only when IsValidIp returns true.
            if (!vm.IsValidIp())
            {
                vm.NotifyIpRangeValidaton(true);
                return;
            }

            // Checks the pair from the boxes' current text rather than values held by the view
            // model.
            ValidationResult result = ValidationRules.IpRangeValidationRule.Validate(this.ui_startRange.Text, this.ui_endRange.Text);
            vm.NotifyIpRangeValidaton(result.IsValid);

            if (!result.IsValid)
            {
                // On failure, the rule's error message becomes the tooltip of the invalid marker.
                image_invalid.ToolTip = result.ErrorContent;
            }

        }

        #endregion
    }
}

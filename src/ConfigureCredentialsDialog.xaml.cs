/*
 * Code-behind for a WPF dialog that edits paired secret fields (read and read-write community
 * names, V3 auth and privacy passphrases, EWS, file system, PJL and boot passwords) and feeds
 * matching values into a CredentialsVM taken from DataContext. On load it copies each stored value
 * into both boxes of its pair, sets each pair's Tag hint text, hooks the view model's validation
 * error handler to the user name box, and only then sets bLoaded. From then on every
 * PasswordChanged handler refreshes the hints, validates the pair, reports validity to the view
 * model, and writes the confirmed value back only when the pair is valid. Save and Close end the
 * dialog with a true or false DialogResult. A progress cover is shown or hidden on the UI thread
 * from any caller thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using IXVEVO.SCCM.DeviceGroup.ValidationRules;
using IXVEVO.SCCM.DeviceGroup.ViewModel.Credential;
using IXVEVO.SCCM.SELBELIAInterface;
using IXVEVO.SCCM.Asset;

namespace IXVEVO.SCCM.DeviceGroup
{
    /// <summary>
    /// Interaction logic for ConfigureCredentialsDialog.xaml
    /// </summary>
    public partial class ConfigureCredentialsDialog : Window, IAsyncProgressVisible
    {
        /// <summary>
        /// Stays false until OnLoaded has filled the boxes, so the PasswordChanged events raised by
        /// SetPasswords' own assignments are ignored; one box of each pair is set before the other,
        /// and without this guard a handler would see a passing mismatch and report it to the view
        /// model. OnUnloaded sets it back to false.
        /// </summary>
        private bool bLoaded;
        public ConfigureCredentialsDialog()
        {
            // Creates the elements named in the XAML; the handlers below and SetPasswords use
            // them, so this must run first.
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Shows the progress cover. When called on the dialog's own UI thread the visibility is
        /// set directly; from any other thread the change is queued on the cover's dispatcher and
        /// awaited.
        /// </summary>
        public async void OnAsyncOperationStarted(object sender)
        {
            // CheckAccess is true only on the thread that owns the cover; touching the element
            // from another thread would throw, hence the two paths.
            if (ui_ProgressRingCover.Dispatcher.CheckAccess())
            {
                ui_ProgressRingCover.Visibility = Visibility.Visible;
            }
            else
            {
                await ui_ProgressRingCover.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                  (Action)(() => ui_ProgressRingCover.Visibility = Visibility.Visible));
            }
        }

        /// <summary>
        /// Mirror of OnAsyncOperationStarted: collapses the cover, marshalling to the dispatcher
        /// when called off the UI thread.
        /// </summary>
        public async void OnAsyncOperationFinished(object sender)
        {
            if (ui_ProgressRingCover.Dispatcher.CheckAccess())
            {
                ui_ProgressRingCover.Visibility = Visibility.Collapsed;
            }
            else
            {
                await ui_ProgressRingCover.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                  (Action)(() => ui_ProgressRingCover.Visibility = Visibility.Collapsed));
            }
        }

        /// <summary>
        /// Write-only switch for the progress cover. It resolves the window that hosts this
        /// element, which for a Window is the window itself, and calls its started or finished
        /// method, so setting true shows the cover and false hides it.
        /// </summary>
        private bool IsAsyncOperationRunning
        {
            set
            {
                IAsyncProgressVisible progressVisible = Window.GetWindow(this) as IAsyncProgressVisible;
                if (value)
                {
                    progressVisible.OnAsyncOperationStarted(this);
                }
                else
                {
                    progressVisible.OnAsyncOperationFinished(this);
                }
            }
        }

        /// <summary>
        /// Runs only when DataContext is a CredentialsVM; with any other DataContext nothing is
        /// filled in, no handler is attached and bLoaded stays false, so every PasswordChanged
        /// handler keeps returning early.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is CredentialsVM viewModel)
            {
                // Must come before bLoaded is set, so the boxes are filled without triggering
                // validation.
                SetPasswords();

                //method for binding custom validation rule.
                Validation.AddErrorHandler(TextBox_UserName, viewModel.SnmpV3Credential.OnValidationError);
                // From here on user edits in any box are validated and pushed to the view model.
                bLoaded = true;
            }
        }

        /// <summary>
        /// Undoes OnLoaded: detaches the same handler from the user name box and stops the
        /// PasswordChanged handlers. If DataContext is no longer a CredentialsVM at this point,
        /// nothing is detached and bLoaded keeps its value.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is CredentialsVM viewModel)
            {
                //method for binding custom validation rule.
                Validation.RemoveErrorHandler(TextBox_UserName, viewModel.SnmpV3Credential.OnValidationError);
                bLoaded = false;
            }
        }

        /// <summary>
        /// This method used to set Password by default when UI loaded
        /// </summary>
        private void SetPasswords()
        {
            // Reads the view model again rather than taking it from OnLoaded; without a
            // CredentialsVM it leaves every box and tag untouched.
            CredentialsVM viewModel = DataContext as CredentialsVM;
            if (viewModel == null)
            {
                return;
            }

            // The chained assignment sets the confirm box first and then the main box to the same
            // stored value, so each pair starts out matching; the same holds for the lines that
            // follow.
            ReadCommName.Password = ReadCommName_Confirm.Password = viewModel.SnmpV1ReadCredential.ReadCommPassword;
            R_W_CommName.Password = R_W_CommName_Confirm.Password = viewModel.SnmpV1ReadWriteCredential.ReadWriteCommPassword;
            AuthPass.Password = AuthPass_Confirm.Password = viewModel.SnmpV3Credential.V3AuthPassword;
            PrivacyPass.Password = PrivacyPass_Confirm.Password = viewModel.SnmpV3Credential.V3PrivacyPassword;
            AdminPassowrd.Password = AdminPassowrd_Confirm.Password = viewModel.EWSCredential.EWSPassword;
            FSPassowrd.Password = FSPassowrd_Confirm.Password = viewModel.FileSystemCredential.FilePassword;
            PJLPassowrd.Password = PJLPassowrd_Confirm.Password = viewModel.PJLCredential.PJLPassword;
            BootPassowrd.Password = BootPassowrd_Confirm.Password = viewModel.BootLoaderCredential.BootPassword;

            // Tag holds the hint text for each pair. Three cases per pair: enabled but empty gives
            // "*******" in both boxes, a stored value clears both hints, and otherwise the plain
            // hints appear. Example: EnableReadComm checked and ReadCommPassword empty gives
            // "*******"; unchecked and empty gives "Enter Name" and "Confirm Name". IsChecked ==
            // true treats an indeterminate (null) check box as unchecked.
            if (EnableReadComm.IsChecked == true && string.IsNullOrEmpty(ReadCommName.Password))
            {
                ReadCommName.Tag = "*******";
                ReadCommName_Confirm.Tag = "*******";
            }
            else if (!string.IsNullOrEmpty(ReadCommName.Password))
            {
                ReadCommName.Tag = "";
                ReadCommName_Confirm.Tag = "";
            }
            else
            {
                ReadCommName.Tag = "Enter Name";
                ReadCommName_Confirm.Tag = "Confirm Name";
            }

            // Same three-way choice for the read-write community pair, keyed to EnableRWComm.
            if (EnableRWComm.IsChecked == true && string.IsNullOrEmpty(R_W_CommName.Password))
            {
                R_W_CommName.Tag = "*******";
                R_W_CommName_Confirm.Tag = "*******";
            }
            else if (!string.IsNullOrEmpty(R_W_CommName.Password))
            {
                R_W_CommName.Tag = "";
                R_W_CommName_Confirm.Tag = "";
            }
            else
            {
                R_W_CommName.Tag = "Enter Name";
                R_W_CommName_Confirm.Tag = "Confirm Name";
            }

            // Both V3 pairs, auth here and privacy below, are keyed to the single EnableV3Cred
            // check box, but each looks at its own value, so one can show "*******" while the
            // other shows no hint.
            if (EnableV3Cred.IsChecked == true && string.IsNullOrEmpty(AuthPass.Password))
            {
                AuthPass.Tag = "*******";
                AuthPass_Confirm.Tag = "*******";
            }
            else if (!string.IsNullOrEmpty(AuthPass.Password))
            {
                AuthPass.Tag = "";
                AuthPass_Confirm.Tag = "";
            }
            else
            {
                AuthPass.Tag = "Enter Passphrase";
                AuthPass_Confirm.Tag = "Confirm Passphrase";
            }

            if (EnableV3Cred.IsChecked == true && string.IsNullOrEmpty(PrivacyPass.Password))
            {
                PrivacyPass.Tag = "*******";
                PrivacyPass_Confirm.Tag = "*******";
            }
            else if (!string.IsNullOrEmpty(PrivacyPass.Password))
            {
                PrivacyPass.Tag = "";
                PrivacyPass_Confirm.Tag = "";
            }
            else
            {
                PrivacyPass.Tag = "Enter Passphrase";
                PrivacyPass_Confirm.Tag = "Confirm Passphrase";
            }

            // Same three-way hint choice for the EWS pair, keyed to EnableEWSPwd.
            if (EnableEWSPwd.IsChecked == true && string.IsNullOrEmpty(AdminPassowrd.Password))
            {
                AdminPassowrd.Tag = "*******";
                AdminPassowrd_Confirm.Tag = "*******";
            }
            else if (!string.IsNullOrEmpty(AdminPassowrd.Password))
            {
                AdminPassowrd.Tag = "";
                AdminPassowrd_Confirm.Tag = "";
            }
            else
            {
                AdminPassowrd.Tag = "Enter Password";
                AdminPassowrd_Confirm.Tag = "Confirm Password";
            }

            // Same pattern for the file system pair, keyed to EnableFilePwd.
            if (EnableFilePwd.IsChecked == true && string.IsNullOrEmpty(FSPassowrd.Password))
            {
                FSPassowrd.Tag = "*******";
                FSPassowrd_Confirm.Tag = "*******";
            }
            else if (!string.IsNullOrEmpty(FSPassowrd.Password))
            {
                FSPassowrd.Tag = "";
                FSPassowrd_Confirm.Tag = "";
            }
            else
            {
                FSPassowrd.Tag = "Enter Password";
                FSPassowrd_Confirm.Tag = "Confirm Password";
            }

            // Same pattern for the PJL pair, keyed to EnablePJLPwd.
            if (EnablePJLPwd.IsChecked == true && string.IsNullOrEmpty(PJLPassowrd.Password))
            {
                PJLPassowrd.Tag = "*******";
                PJLPassowrd_Confirm.Tag = "*******";
            }
            else if (!string.IsNullOrEmpty(PJLPassowrd.Password))
            {
                PJLPassowrd.Tag = "";
                PJLPassowrd_Confirm.Tag = "";
            }
            else
            {
                PJLPassowrd.Tag = "Enter Password";
                PJLPassowrd_Confirm.Tag = "Confirm Password";
            }

            // Same pattern for the boot pair, keyed to EnableBootPwd.
            if (EnableBootPwd.IsChecked == true && string.IsNullOrEmpty(BootPassowrd.Password))
            {
                BootPassowrd.Tag = "*******";
                BootPassowrd_Confirm.Tag = "*******";
            }
            else if (!string.IsNullOrEmpty(BootPassowrd.Password))
            {
                BootPassowrd.Tag = "";
                BootPassowrd_Confirm.Tag = "";
            }
            else
            {
                BootPassowrd.Tag = "Enter Password";
                BootPassowrd_Confirm.Tag = "Confirm Password";
            }
        }

        #region Event Handlers
        /// <summary>
        /// Ends the dialog with a false result for the caller of ShowDialog.
        /// </summary>
        private void OnCloseButtonClicked(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is valid only on a window opened with ShowDialog; otherwise WPF
            // throws InvalidOperationException.
            DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Ends the dialog with a true result. The view model already holds every pair's last valid
        /// value, because the PasswordChanged handlers write it back as the user types.
        /// </summary>
        private void OnSaveButtonClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }
        #endregion

        #region Password Field Validation

        /// <summary>
        /// Method to Validate RO ReadCommunitypassword and confirmpassword and passing the IsValid result to ViewModel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadCommName_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Ignores the events raised while SetPasswords fills the boxes and any that arrive
            // after unload.
            if (!bLoaded) return;

            if (DataContext is CredentialsVM viewModel)
            {
                #region Setting Tag
                // Unlike SetPasswords, this refresh never uses "*******": each box on its own
                // shows its hint only while it is empty, whatever the check box state.
                if (!string.IsNullOrEmpty(ReadCommName.Password))
                {
                    ReadCommName.Tag = "";
                }
                else
                {
                    ReadCommName.Tag = "Enter Name";
                }

                if (!string.IsNullOrEmpty(ReadCommName_Confirm.Password))
                {
                    ReadCommName_Confirm.Tag = "";
                }
                else
                {
                    ReadCommName_Confirm.Tag = "Confirm Name";
                }
                #endregion
                // Validates the main and confirm boxes as a pair. Both boxes are read every time,
                // so the result is the same whichever box raised the event.
                ValidationResult result = PasswordValidationRule.Validate(ReadCommName.Password, ReadCommName_Confirm.Password);
                //Notify the viewModel about the Device password and confirm password validation
                viewModel.SnmpV1ReadCredential.NotifyReadCommPasswordValidaton(result.IsValid);
                // Only a valid pair is written back, and the confirm box's text is used. Example:
                // with "abc" stored, typing "abcd" in the main box while the confirm box still
                // holds "abc" gives an invalid result; the view model keeps "abc" and the
                // indicator's tooltip shows the error until the confirm box also reads "abcd".
                if (result.IsValid)
                {
                    viewModel.SnmpV1ReadCredential.ReadCommPassword = ReadCommName_Confirm.Password;
                }
                else
                {
                    // ErrorContent from the validation result becomes the tooltip of the mismatch
                    // indicator, so the reason shows on hover.
                    ReadPwdNotMatch.ToolTip = result.ErrorContent;
                }
            }
        }

        /// <summary>
        /// Method to Validate RW ReadCommunitypassword and confirmpassword and passing the IsValid result to ViewModel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadWriteCommName_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Same flow as the read community handler, for the read-write community pair.
            if (!bLoaded) return;

            if (DataContext is CredentialsVM viewModel)
            {
                #region Setting tag
                if (!string.IsNullOrEmpty(R_W_CommName.Password))
                {
                    R_W_CommName.Tag = "";
                }
                else
                {
                    R_W_CommName.Tag = "Enter Name";
                }

                if (!string.IsNullOrEmpty(R_W_CommName_Confirm.Password))
                {
                    R_W_CommName_Confirm.Tag = "";
                }
                else
                {
                    R_W_CommName_Confirm.Tag = "Confirm Name";
                }
                #endregion

                // The validity flag reaches the view model through its own notify method before
                // the value is copied, so its state is updated on both valid and invalid input.
                ValidationResult result = PasswordValidationRule.Validate(R_W_CommName.Password, R_W_CommName_Confirm.Password);
                //Notify the viewModel about the RW password and confirm password validation
                viewModel.SnmpV1ReadWriteCredential.NotifyReadWriteCommPasswordValidaton(result.IsValid);
                if (result.IsValid)
                {
                    viewModel.SnmpV1ReadWriteCredential.ReadWriteCommPassword = R_W_CommName_Confirm.Password;
                }
                else
                {
                    ReadWritePwdNotMatch.ToolTip = result.ErrorContent;
                }
            }
        }

        /// <summary>
        /// Method to Validate Auth password and confirmpassword and passing the IsValid result to ViewModel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Auth_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Same flow for the V3 auth passphrase pair; its hints say "Passphrase" instead of
            // "Name".
            if (!bLoaded) return;
            if (DataContext is CredentialsVM viewModel)
            {
                #region Setting tag
                if (!string.IsNullOrEmpty(AuthPass.Password))
                {
                    AuthPass.Tag = "";
                }
                else
                {
                    AuthPass.Tag = "Enter Passphrase";
                }

                if (!string.IsNullOrEmpty(AuthPass_Confirm.Password))
                {
                    AuthPass_Confirm.Tag = "";
                }
                else
                {
                    AuthPass_Confirm.Tag = "Confirm Passphrase";
                }
                #endregion

                // On a mismatch V3AuthPassword keeps its previous value; only the tooltip changes.
                ValidationResult result = PasswordValidationRule.Validate(AuthPass.Password, AuthPass_Confirm.Password);
                //Notify the viewModel about the V3 Auth passphrase and confirm passphrase validation
                viewModel.SnmpV3Credential.NotifyV3AuthPasswordValidaton(result.IsValid);
                if (result.IsValid)
                {
                    viewModel.SnmpV3Credential.V3AuthPassword = AuthPass_Confirm.Password;
                }
                else
                {
                    v3AuthPwdNotMatch.ToolTip = result.ErrorContent;

                }

            }
        }

        /// <summary>
        /// Method to Validate Privacy password and confirmpassword and passing the IsValid result to ViewModel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Privacy_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Same flow for the V3 privacy passphrase pair, which shares EnableV3Cred with the
            // auth pair only in SetPasswords, not here.
            if (!bLoaded) return;
            if (DataContext is CredentialsVM viewModel)
            {
                #region Setting tag
                if (!string.IsNullOrEmpty(PrivacyPass.Password))
                {
                    PrivacyPass.Tag = "";
                }
                else
                {
                    PrivacyPass.Tag = "Enter Passphrase";
                }

                if (!string.IsNullOrEmpty(PrivacyPass_Confirm.Password))
                {
                    PrivacyPass_Confirm.Tag = "";
                }
                else
                {
                    PrivacyPass_Confirm.Tag = "Confirm Passphrase";
                }
                #endregion
                // Valid input replaces V3PrivacyPassword with the confirm box's text; invalid
                // input only updates v3PrivacyPwdNotMatch's tooltip.
                ValidationResult result = PasswordValidationRule.Validate(PrivacyPass.Password, PrivacyPass_Confirm.Password);
                //Notify the viewModel about the V3 privacy passphrase and confirm passphrase validation
                viewModel.SnmpV3Credential.NotifyV3PrivacyPasswordValidaton(result.IsValid);
                if (result.IsValid)
                {
                    viewModel.SnmpV3Credential.V3PrivacyPassword = PrivacyPass_Confirm.Password;
                }
                else
                {
                    v3PrivacyPwdNotMatch.ToolTip = result.ErrorContent;

                }
            }
        }

        /// <summary>
        /// Method to Validate EWS password and confirmpassword and passing the IsValid result to ViewModel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EWS_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Same flow for the EWS pair, whose boxes are named AdminPassowrd.
            if (!bLoaded) return;
            if (DataContext is CredentialsVM viewModel)
            {
                #region Setting tag
                if (!string.IsNullOrEmpty(AdminPassowrd.Password))
                {
                    AdminPassowrd.Tag = "";
                }
                else
                {
                    AdminPassowrd.Tag = "Enter Password";
                }

                if (!string.IsNullOrEmpty(AdminPassowrd_Confirm.Password))
                {
                    AdminPassowrd_Confirm.Tag = "";
                }
                else
                {
                    AdminPassowrd_Confirm.Tag = "Confirm Password";
                }
                #endregion
                // A matching pair is copied into EWSPassword; a mismatch leaves it unchanged.
                ValidationResult result = PasswordValidationRule.Validate(AdminPassowrd.Password, AdminPassowrd_Confirm.Password);
                //Notify the viewModel about the EWS password and confirm password validation
                viewModel.EWSCredential.NotifyEWSPasswordValidaton(result.IsValid);
                if (result.IsValid)
                {
                    viewModel.EWSCredential.EWSPassword = AdminPassowrd_Confirm.Password;
                }
                else
                {
                    EWSPwdNotMatch.ToolTip = result.ErrorContent;

                }
            }
        }

        /// <summary>
        /// Method to Validate File password and confirmpassword and passing the IsValid result to ViewModel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void File_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Same flow for the file system pair, whose boxes are named FSPassowrd.
            if (!bLoaded) return;
            if (DataContext is CredentialsVM viewModel)
            {
                #region Setting tag
                if (!string.IsNullOrEmpty(FSPassowrd.Password))
                {
                    FSPassowrd.Tag = "";
                }
                else
                {
                    FSPassowrd.Tag = "Enter Password";
                }

                if (!string.IsNullOrEmpty(FSPassowrd_Confirm.Password))
                {
                    FSPassowrd_Confirm.Tag = "";
                }
                else
                {
                    FSPassowrd_Confirm.Tag = "Confirm Password";
                }
                #endregion

                // A matching pair is copied into FilePassword; a mismatch updates only
                // FilePwdNotMatch's tooltip.
                ValidationResult result = PasswordValidationRule.Validate(FSPassowrd.Password, FSPassowrd_Confirm.Password);
                //Notify the viewModel about the File password and confirm password validation
                viewModel.FileSystemCredential.NotifyFilePasswordValidaton(result.IsValid);
                if (result.IsValid)
                {
                    viewModel.FileSystemCredential.FilePassword = FSPassowrd_Confirm.Password;
                }
                else
                {
                    FilePwdNotMatch.ToolTip = result.ErrorContent;

                }
            }
        }

        /// <summary>
        /// Method to Validate PJL password and confirmpassword and passing the IsValid result to ViewModel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PJL_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Same flow for the PJL pair. These boxes also have the digit filter below, so every
            // value that reaches this handler from typing or pasting contains only digits, '.' and
            // '-'.
            if (!bLoaded) return;
            if (DataContext is CredentialsVM viewModel)
            {
                #region Setting tag
                if (!string.IsNullOrEmpty(PJLPassowrd.Password))
                {
                    PJLPassowrd.Tag = "";
                }
                else
                {
                    PJLPassowrd.Tag = "Enter Password";
                }

                if (!string.IsNullOrEmpty(PJLPassowrd_Confirm.Password))
                {
                    PJLPassowrd_Confirm.Tag = "";
                }
                else
                {
                    PJLPassowrd_Confirm.Tag = "Confirm Password";
                }
                #endregion

                // A matching pair is copied into PJLPassword; a mismatch leaves the stored value
                // as it was.
                ValidationResult result = PasswordValidationRule.Validate(PJLPassowrd.Password, PJLPassowrd_Confirm.Password);
                //Notify the viewModel about the PLJ password and confirm password validation
                viewModel.PJLCredential.NotifyPJLPasswordValidaton(result.IsValid);
                if (result.IsValid)
                {
                    viewModel.PJLCredential.PJLPassword = PJLPassowrd_Confirm.Password;
                }
                else
                {
                    PJLPwdNotMatch.ToolTip = result.ErrorContent;
                }
            }
        }

        /// <summary>
        /// Method to Validate Boot password and confirmpassword and passing the IsValid result to ViewModel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Boot_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Same flow for the boot pair, the last of the eight.
            if (!bLoaded) return;
            if (DataContext is CredentialsVM viewModel)
            {
                #region Setting tag
                if (!string.IsNullOrEmpty(BootPassowrd.Password))
                {
                    BootPassowrd.Tag = "";
                }
                else
                {
                    BootPassowrd.Tag = "Enter Password";
                }

                if (!string.IsNullOrEmpty(BootPassowrd_Confirm.Password))
                {
                    BootPassowrd_Confirm.Tag = "";
                }
                else
                {
                    BootPassowrd_Confirm.Tag = "Confirm Password";
                }
                #endregion
                // A matching pair is copied into BootPassword; a mismatch updates only
                // BootPwdNotMatch's tooltip.
                ValidationResult result = PasswordValidationRule.Validate(BootPassowrd.Password, BootPassowrd_Confirm.Password);
                //Notify the viewModel about the Boot password and confirm password validation
                viewModel.BootLoaderCredential.NotifyBootPasswordValidaton(result.IsValid);
                if (result.IsValid)
                {
                    viewModel.BootLoaderCredential.BootPassword = BootPassowrd_Confirm.Password;
                }
                else
                {
                    BootPwdNotMatch.ToolTip = result.ErrorContent;

                }
            }
        }

        /// <summary>
        /// Marking the event handled discards the typed text before it reaches the box. Example:
        /// "7" passes, while "x" is rejected and the box does not change.
        /// </summary>
        private void PJLPassowrd_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// Accepts text made only of digits, '.' and '-'. The pattern looks for any run of other
        /// characters, so "1.2-3" has no match and passes, "12a" matches at "a" and fails, and an
        /// empty string has no match and passes. A new Regex is built on every call.
        /// </summary>
        private static bool IsTextAllowed(string text)
        {
            Regex regex = new Regex("[^0-9.-]+");
            return !regex.IsMatch(text);
        }

        /// <summary>
        /// Pasted text does not pass through PreviewTextInput, so this handler applies the same
        /// filter to it. The whole paste is cancelled if any character fails (pasting "12a" inserts
        /// nothing) or if the clipboard data holds no string at all.
        /// </summary>
        private void PJLPassowrd_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!IsTextAllowed(text)) e.CancelCommand();
            }
            else e.CancelCommand();
        }
        #endregion

    }
}

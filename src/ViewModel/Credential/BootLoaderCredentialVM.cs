/*
 * Edits the boot loader password part of a credential set. It keeps the loaded values in
 * OldCredential and the edited values in CurrentCredential. SetCredential copies the loaded values
 * with DeepCopy, then pushes them through the BootPassword and SettingEnabled setters, and each of
 * those calls RefreshCurrentState so IsValid and the parent's save button follow. The view reports
 * password validity through NotifyBootPasswordValidaton. On save, GetChangedSetting marks the
 * edited object as updated and blanks the password if the setting was turned off.
 */
using IXVEVO.Selbelia.Web.CredentialMgmt;

namespace IXVEVO.SCCM.DeviceGroup.ViewModel.Credential
{
    public class BootLoaderCredentialVM : CredentialSubItemVM<BootLoadercredential>
    {
        /// <summary>
        /// Set by NotifyBootPasswordValidaton and never cleared in this class, so once the view has
        /// reported on the password, the stored validity counts.
        /// </summary>
        private bool BootPasswordChanged = false;

        /// <summary>
        /// Last validity reported by the view; it starts true, so an untouched form is valid.
        /// </summary>
        private bool isBootPasswordValidate = true;

        public BootLoaderCredentialVM(CredentialsVM parentVM)
            : base(parentVM)
        {
            if (CurrentCredential != null)
            {
                CurrentCredential.isPasswordSet = false;
                CurrentCredential.password = "";
                CurrentCredential.isPasswordUpdated = false;
            }
        }

        public override void SetDefaultCredential()
        {
            BootLoadercredential bootLoadercredential = new BootLoadercredential();

            bootLoadercredential.isPasswordSet = false;
            bootLoadercredential.password = "";
            bootLoadercredential.isPasswordUpdated = false;

            // Going through SetCredential makes this blank object the baseline too, so IsChanged
            // stays false until the user edits.
            SetCredential(bootLoadercredential);
        }

        public override bool SettingEnabled
        {
            get
            {

                return CurrentCredential.isPasswordSet;
                
            }
            set
            {
                CurrentCredential.isPasswordSet = value;
                RefreshCurrentState();
                OnPropertyChanged("SettingEnabled");
            }
        }

        public override void RefreshCurrentState()
        {
            // While disabled the item is valid whatever was typed; the base call then makes the
            // parent recompute its save button.
            if (SettingEnabled == true)
            {
                IsValid = IsBootPasswordValidate;
            }
            else
            {
                IsValid = true;
            }

            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsBootPasswordValidate));

            base.RefreshCurrentState();
        }


        public override bool IsChanged()
        {
            bool ret = false;

            if (OldCredential == null)
                return false;

            // Example: loaded with isPasswordSet false, the user enables it and types nothing, so
            // BootPassword is empty and ret stays false; typing "abc" makes it true. Turning an
            // enabled password off is a change by itself.
            if (OldCredential.isPasswordSet != SettingEnabled)
            {
                if (SettingEnabled == true)
                {

                    ret = (string.IsNullOrEmpty(BootPassword) == false && OldCredential.password != BootPassword);
                }
                else
                {
                    ret = true;
                }

            }
            else
            {
                if (SettingEnabled == true)
                {

                    ret = (string.IsNullOrEmpty(BootPassword) == false && OldCredential.password != BootPassword);
                }
            }

            return ret;
        }

        public override void DeepCopy(object org)
        {
            // A new object, so edits to CurrentCredential never reach the baseline that IsChanged
            // compares against.
            OldCredential = new BootLoadercredential();

            // org must be a non-null BootLoadercredential; otherwise the as cast gives null and
            // the reads below throw NullReferenceException.
            BootLoadercredential orgTmp = org as BootLoadercredential;

            OldCredential.password = orgTmp.password;
            OldCredential.isPasswordSet = orgTmp.isPasswordSet;
            OldCredential.isPasswordUpdated = orgTmp.isPasswordUpdated;
        }

        public override void ApplyCurrentSetting(object org)
        {
            if (_CurrentCredential == null)
                return;

            BootLoadercredential orgTmp = org as BootLoadercredential;

            // The backing field is reset first, directly, so the refreshes that loading raises
            // already see the loaded value as valid.
            isBootPasswordValidate = true;
            // Both setters refresh state, and IsBootPasswordValidate reads OldCredential, which
            // SetCredential has already filled through DeepCopy.
            BootPassword = orgTmp.password;

            SettingEnabled = orgTmp.isPasswordSet;
            CurrentCredential.isPasswordUpdated = orgTmp.isPasswordUpdated;

            
        }

        public override BootLoadercredential GetChangedSetting()
        {
            if (IsChanged() == true)
            {
                // This changes the live CurrentCredential that the base then returns, so the flag
                // and the cleared password stay on the edited object.
                CurrentCredential.isPasswordUpdated = true;

                if (SettingEnabled == false)
                    CurrentCredential.password = "";
            }

            return base.GetChangedSetting();
        }

        public string BootPassword
        {
            get
            {
                return CurrentCredential.password;
            }

            set
            {
                CurrentCredential.password = value;
                RefreshCurrentState();
            }
        }

        public void NotifyBootPasswordValidaton(bool isValid)
        {
            BootPasswordChanged = true;
            IsBootPasswordValidate = isValid;
        }

        public bool IsBootPasswordValidate
        {
            get
            {
                // Example: loaded with isPasswordSet true and the box never touched, the second
                // test holds and the result is true. Once the view reports false,
                // BootPasswordChanged is true and the result is false while the setting is on.
                if (SettingEnabled == false
                    || (BootPasswordChanged == false && CurrentCredential.isPasswordSet == OldCredential.isPasswordSet)
                    || isBootPasswordValidate == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            set
            {
                // Refreshes only on a real change, but always raises the notification so bindings
                // re-read the computed getter.
                if (isBootPasswordValidate != value)
                {
                    isBootPasswordValidate = value;
                    RefreshCurrentState();
                }
                OnPropertyChanged("IsBootPasswordValidate");
            }
        }

        public override bool EmptyOK()
        {
            if (SettingEnabled == false)
                return true;

            // Example: old isPasswordSet false, now true, password empty: both early returns fail
            // and the method returns false, which blocks saving. Keeping an existing password
            // enabled with an empty box is allowed.
            if (OldCredential.isPasswordSet == SettingEnabled)
                return true;

            if (string.IsNullOrEmpty(BootPassword) == true)
                return false;

            return true;
        }
    }
}

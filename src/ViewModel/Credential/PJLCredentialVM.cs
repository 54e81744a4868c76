/*
 * Manages one enable-flagged password credential for editing, with a snapshot for comparison and a
 * validity state exposed through change notifications. DeepCopy records the loaded credential in
 * OldCredential, and ApplyCurrentSetting copies it into CurrentCredential via the PJLPassword and
 * SettingEnabled setters, each of which calls RefreshCurrentState. RefreshCurrentState sets
 * IsValid from IsPJLPasswordValidate, fed by NotifyPJLPasswordValidaton. IsChanged and EmptyOK
 * both judge the current values against the snapshot, and GetChangedSetting acts on IsChanged
 * before deferring to the base.
 */
using System;
using IXVEVO.Selbelia.Web.CredentialMgmt;
using MemberInfoGetting = IXVEVO.SCCM.Asset.ViewModel.ViewModelBase.MemberInfoGetting;
namespace IXVEVO.SCCM.DeviceGroup.ViewModel.Credential
{
    public class PJLCredentialVM : CredentialSubItemVM<Pjlcredential>
    {
        #region PJLPassword

        /// <summary>
        /// After NotifyPJLPasswordValidaton sets this, IsPJLPasswordValidate relies on the stored
        /// result even when the enable flag is unchanged.
        /// </summary>
        private bool PJLPasswordChanged = false;//flag to indicating the PJL password input control
        private bool isPJLPasswordValidate = true;//when SettingEnabled by checking the PJL password input control is changed. Reset PJL password Input control value to this value

        public PJLCredentialVM(CredentialsVM parentVM)
            : base(parentVM)
        {
            // An existing base credential is reset to disabled, with an empty password that is not
            // flagged as updated.
            if (CurrentCredential != null)
            {
                CurrentCredential.isPasswordSet = false;
                CurrentCredential.password = "";
                CurrentCredential.isPasswordUpdated = false;
            }
        }


        #region Default properities
        public override void SetDefaultCredential()
        {
            Pjlcredential pJLCredential = new Pjlcredential();
            pJLCredential.isPasswordSet = false;
            pJLCredential.password = "";
            pJLCredential.isPasswordUpdated = false;
            SetCredential(pJLCredential);
        }

        /// <summary>
        /// Reads and writes isPasswordSet on the credential; the setter refreshes IsValid first,
        /// then raises SettingEnabled.
        /// </summary>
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


        /// <summary>
        /// Example: when enabled with IsPJLPasswordValidate false, IsValid becomes false; when
        /// disabled, IsValid is true.
        /// </summary>
        public override void RefreshCurrentState()
        {
            if (SettingEnabled)
            {
                IsValid = IsPJLPasswordValidate;
            }
            else
            {
                IsValid = true;
            }
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsPJLPasswordValidate));
            base.RefreshCurrentState();
        }


        /// <summary>
        /// Reduces to: when enabled, changed if the password is non-empty and differs from the
        /// snapshot; when disabled, changed if the snapshot was enabled. Example: snapshot
        /// {set=true, "a"} now {set=true, "b"} gives true, and now {set=true, ""} gives false.
        /// </summary>
        public override bool IsChanged()
        {
            bool isChanged = false;
            if (OldCredential == null)
            {
                return false;
            }
            if (OldCredential.isPasswordSet != this.SettingEnabled)
            {
                if (SettingEnabled)
                {
                    isChanged = (!String.IsNullOrEmpty(this.PJLPassword)) && (this.OldCredential.password != this.PJLPassword);
                }
                else
                {
                    isChanged = true;
                }
            }
            else
            {
                if (SettingEnabled)
                {
                    isChanged = (!String.IsNullOrEmpty(this.PJLPassword)) && (this.OldCredential.password != this.PJLPassword);
                }

            }
            return isChanged;
        }


        /// <summary>
        /// Copies each field into a fresh object. org must be a Pjlcredential, since the as-cast
        /// returns null for other types and the following read throws.
        /// </summary>
        public override void DeepCopy(object org)
        {
            OldCredential = new Pjlcredential();
            Pjlcredential tmp = org as Pjlcredential;
            OldCredential.password = tmp.password;
            OldCredential.isPasswordSet = tmp.isPasswordSet;
            OldCredential.isPasswordUpdated = tmp.isPasswordUpdated;
        }

        /// <summary>
        /// Loading writes only CurrentCredential, password first and then the flag, each through a
        /// refreshing setter; isPasswordUpdated is copied directly.
        /// </summary>
        public override void ApplyCurrentSetting(object org)
        {
            if (_CurrentCredential == null)
            {
                return;
            }
            Pjlcredential setting = org as Pjlcredential;
            // The backing field is reset first, directly, so the refreshes that loading raises
            // already see the loaded value as valid.
            isPJLPasswordValidate = true;
            PJLPassword = setting.password;
            SettingEnabled = setting.isPasswordSet;
            CurrentCredential.isPasswordUpdated = setting.isPasswordUpdated;
        }
        /// <summary>
        /// Changes are flagged only when IsChanged holds; the blanked password goes out together
        /// with isPasswordUpdated true.
        /// </summary>
        public override Pjlcredential GetChangedSetting()
        {
            if (IsChanged())
            {
                CurrentCredential.isPasswordUpdated = true;
                if (!SettingEnabled)//case enabled==false and password empty but originally enabled==true and password(may be)not empty
                {
                    CurrentCredential.password = "";
                }
            }
            return base.GetChangedSetting();
        }
        #endregion



        #region Specific to VM
        public String PJLPassword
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

        /// <summary>
        /// The touched flag is set before the result so the getter stops assuming an untouched
        /// input is valid.
        /// </summary>
        public void NotifyPJLPasswordValidaton(bool isValid)
        {
            PJLPasswordChanged = true;
            IsPJLPasswordValidate = isValid;

        }


        /// <summary>
        /// When enabled, the shortcut applies only with no notification yet and the enable flag
        /// equal to the snapshot's; otherwise isPJLPasswordValidate decides. OldCredential must be
        /// set when enabled.
        /// </summary>
        public bool IsPJLPasswordValidate
        {
            get
            {
                return !SettingEnabled || ((!PJLPasswordChanged && CurrentCredential.isPasswordSet == OldCredential.isPasswordSet) || isPJLPasswordValidate);
            }
            set
            {
                // A refresh happens only on an actual change of the stored result; the property
                // notification is raised every time.
                if (this.isPJLPasswordValidate != value)
                {
                    this.isPJLPasswordValidate = value;
                    RefreshCurrentState();
                }
                OnPropertyChanged("IsPJLPasswordValidate");
            }
        }
        #endregion

        /// <summary>
        /// Example: disabled in the snapshot, enabled now, empty password returns false; any other
        /// combination returns true.
        /// </summary>
        public override bool EmptyOK()
        {
            if (SettingEnabled && OldCredential.isPasswordSet != this.SettingEnabled)//new enabled ony
            {
                if (String.IsNullOrEmpty(this.PJLPassword))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}

/*
 * Holds the editable state of a password credential, an enable flag plus one password, alongside a
 * snapshot used to detect changes. DeepCopy fills OldCredential from the loaded credential, and
 * ApplyCurrentSetting writes the same values into CurrentCredential through the FilePassword and
 * SettingEnabled setters. Each of those setters calls RefreshCurrentState to recompute IsValid
 * from IsFilePasswordValidate, which the input control feeds through NotifyFilePasswordValidaton.
 * GetChangedSetting asks IsChanged, marks the password updated and blanks it when disabled, then
 * returns the base result.
 */
using System;
using IXVEVO.Selbelia.Web.CredentialMgmt;
using MemberInfoGetting = IXVEVO.SCCM.Asset.ViewModel.ViewModelBase.MemberInfoGetting;
namespace IXVEVO.SCCM.DeviceGroup.ViewModel.Credential
{
    public class FileSystemCredentialVM : CredentialSubItemVM<FileSystemCredential>
    {
        #region filePassword

        /// <summary>
        /// Set only by NotifyFilePasswordValidaton; while it is false and the enable flag matches
        /// the snapshot, IsFilePasswordValidate reports valid regardless of isFilePasswordValidate.
        /// </summary>
        private bool FilePasswordChanged = false;//flag to indicating the file password input control
        private bool isFilePasswordValidate = true;//when SettingEnabled by checking the file password input control is changed. Reset file password Input control value to this value

        public FileSystemCredentialVM(CredentialsVM parentVM)
            : base(parentVM)
        {
            // Clears an existing base credential to the same disabled, empty, not-updated state
            // that SetDefaultCredential builds.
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
            FileSystemCredential fileSystemCredential = new FileSystemCredential();
            fileSystemCredential.isPasswordSet = false;
            fileSystemCredential.password = "";
            fileSystemCredential.isPasswordUpdated = false;
            SetCredential(fileSystemCredential);
        }

        /// <summary>
        /// The enable flag is stored in the credential's isPasswordSet; the setter recomputes
        /// IsValid before raising SettingEnabled.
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
        /// A disabled credential is always valid; an enabled one takes IsFilePasswordValidate,
        /// whose notification is raised here because its value follows the flag and the password.
        /// </summary>
        public override void RefreshCurrentState()
        {
            if (SettingEnabled)
            {
                IsValid = IsFilePasswordValidate;
            }
            else
            {
                IsValid = true;
            }
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsFilePasswordValidate));
            base.RefreshCurrentState();
        }


        /// <summary>
        /// An empty password never counts as a change while enabled, so an existing password is
        /// kept. Example: snapshot {set=false}, now enabled with "" gives false, and with "x" gives
        /// true; snapshot {set=true} switched off gives true.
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
                    isChanged = (!String.IsNullOrEmpty(this.FilePassword)) && (this.OldCredential.password != this.FilePassword);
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
                    isChanged = (!String.IsNullOrEmpty(this.FilePassword)) && (this.OldCredential.password != this.FilePassword);
                }

            }
            return isChanged;
        }


        /// <summary>
        /// The snapshot is a new object filled field by field. org must be a FileSystemCredential,
        /// otherwise the as-cast yields null and reading it throws.
        /// </summary>
        public override void DeepCopy(object org)
        {
            OldCredential = new FileSystemCredential();
            FileSystemCredential tmp = org as FileSystemCredential;
            OldCredential.password = tmp.password;
            OldCredential.isPasswordSet = tmp.isPasswordSet;
            OldCredential.isPasswordUpdated = tmp.isPasswordUpdated;
        }

        /// <summary>
        /// Only CurrentCredential is loaded here; OldCredential comes from DeepCopy. The setters
        /// for FilePassword and SettingEnabled each trigger a refresh.
        /// </summary>
        public override void ApplyCurrentSetting(object org)
        {
            if (_CurrentCredential == null)
            {
                return;
            }
            FileSystemCredential setting = org as FileSystemCredential;
            // The backing field is reset first, directly, so the refreshes that loading raises
            // already see the loaded value as valid.
            isFilePasswordValidate = true;
            FilePassword = setting.password;
            SettingEnabled = setting.isPasswordSet;
            CurrentCredential.isPasswordUpdated = setting.isPasswordUpdated;
        }
        /// <summary>
        /// When nothing changed, the credential is returned with its loaded isPasswordUpdated
        /// untouched.
        /// </summary>
        public override FileSystemCredential GetChangedSetting()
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
        /// <summary>
        /// The setter recomputes validity but raises no notification for FilePassword itself.
        /// </summary>
        public String FilePassword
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
        /// Marking the input as touched before storing the result makes IsFilePasswordValidate
        /// honour isValid even when the enable flag matches the snapshot.
        /// </summary>
        public void NotifyFilePasswordValidaton(bool isValid)
        {
            FilePasswordChanged = true;
            IsFilePasswordValidate = isValid;

        }


        /// <summary>
        /// Getter example: loaded enabled, still enabled, no notification yet gives true; loaded
        /// disabled and now enabled gives the stored result. OldCredential is read whenever the
        /// credential is enabled.
        /// </summary>
        public bool IsFilePasswordValidate
        {
            get
            {
                return !SettingEnabled || ((!FilePasswordChanged && CurrentCredential.isPasswordSet == OldCredential.isPasswordSet) || isFilePasswordValidate);
            }
            set
            {
                // IsValid is recomputed only when the stored result really changes, but the
                // notification is raised on every assignment.
                if (this.isFilePasswordValidate != value)
                {
                    this.isFilePasswordValidate = value;
                    RefreshCurrentState();
                }
                OnPropertyChanged("IsFilePasswordValidate");
            }
        }
        #endregion




        /// <summary>
        /// Only a credential disabled in the snapshot and enabled now must have a non-empty
        /// password. Example: enabled from disabled with "" returns false.
        /// </summary>
        public override bool EmptyOK()
        {
            if (SettingEnabled && OldCredential.isPasswordSet != this.SettingEnabled)//new enabled ony
            {
                if (String.IsNullOrEmpty(this.FilePassword))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}

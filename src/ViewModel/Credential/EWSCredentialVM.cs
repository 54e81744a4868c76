/*
 * Edits one password credential behind an enable flag, keeping a snapshot for change detection and
 * a validity state for data binding. DeepCopy stores the loaded values as OldCredential, and
 * ApplyCurrentSetting pushes them into CurrentCredential through setters that each call
 * RefreshCurrentState to recompute IsValid. IsChanged compares the current values with the
 * snapshot. GetChangedSetting uses that result to mark the password updated, blanking it when
 * disabled, before returning the base result.
 */
using System;
using IXVEVO.Selbelia.Web.CredentialMgmt;
using MemberInfoGetting = IXVEVO.SCCM.Asset.ViewModel.ViewModelBase.MemberInfoGetting;
namespace IXVEVO.SCCM.DeviceGroup.ViewModel.Credential
{
    public class EWSCredentialVM : CredentialSubItemVM<Ewscredential>
    {
        #region EWSPassword

        /// <summary>
        /// Once NotifyEWSPasswordValidaton sets this, IsEWSPasswordValidate no longer treats an
        /// untouched input as valid and reports the stored result instead.
        /// </summary>
        private bool EWSPasswordChanged = false;//flag to indicating the EWS password input control
        private bool isEWSPasswordValidate = true;//when SettingEnabled by checking the EWS password input control is changed. Reset EWS password Input control value to this value

        public EWSCredentialVM(CredentialsVM parentVM)
            : base(parentVM)
        {
            // When the base already holds a credential, its fields are cleared so the editor
            // starts disabled, with an empty password that is not marked as updated.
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
            Ewscredential ewsCredential = new Ewscredential();
            ewsCredential.isPasswordSet = false;
            ewsCredential.password = "";
            ewsCredential.isPasswordUpdated = false;
            SetCredential(ewsCredential);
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


        /// <summary>
        /// Example: when disabled, IsValid is true whatever the input reported; when enabled, it
        /// copies IsEWSPasswordValidate. That property's notification is raised here because its
        /// getter depends on the flag and the password.
        /// </summary>
        public override void RefreshCurrentState()
        {
            if (SettingEnabled)
            {
                IsValid = IsEWSPasswordValidate;
            }
            else
            {
                IsValid = true;
            }
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsEWSPasswordValidate));
            base.RefreshCurrentState();
        }


        /// <summary>
        /// Both enabled branches apply the same test. When enabled, a change needs a non-empty
        /// password that differs from the snapshot; when disabled, it needs the snapshot flag to
        /// have been on. Example: snapshot {set=true, password "a"} with the password emptied gives
        /// false, and switching the flag off gives true.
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
                    isChanged = (!String.IsNullOrEmpty(this.EWSPassword)) && (this.OldCredential.password != this.EWSPassword);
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
                    isChanged = (!String.IsNullOrEmpty(this.EWSPassword)) && (this.OldCredential.password != this.EWSPassword);
                }

            }
            return isChanged;
        }


        /// <summary>
        /// org must be an Ewscredential, since the as-cast gives null for any other type and the
        /// next read then throws.
        /// </summary>
        public override void DeepCopy(object org)
        {
            OldCredential = new Ewscredential();
            Ewscredential tmp = org as Ewscredential;
            OldCredential.password = tmp.password;
            OldCredential.isPasswordSet = tmp.isPasswordSet;
            OldCredential.isPasswordUpdated = tmp.isPasswordUpdated;
        }

        /// <summary>
        /// The password is assigned before the enable flag, and each setter refreshes;
        /// isPasswordUpdated is written straight to the credential without a refresh.
        /// </summary>
        public override void ApplyCurrentSetting(object org)
        {
            if (_CurrentCredential == null)
            {
                return;
            }
            Ewscredential setting = org as Ewscredential;
            // The backing field is reset first, directly, so the refreshes that loading raises
            // already see the loaded value as valid.
            isEWSPasswordValidate = true;
            EWSPassword = setting.password;
            SettingEnabled = setting.isPasswordSet;
            CurrentCredential.isPasswordUpdated = setting.isPasswordUpdated;

        }
        /// <summary>
        /// isPasswordUpdated is forced to true only when IsChanged holds; otherwise it keeps the
        /// value loaded by ApplyCurrentSetting.
        /// </summary>
        public override Ewscredential GetChangedSetting()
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
        public String EWSPassword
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

        public void NotifyEWSPasswordValidaton(bool isValid)
        {
            EWSPasswordChanged = true;
            IsEWSPasswordValidate = isValid;

        }


        /// <summary>
        /// When enabled, an untouched input counts as valid only if the flag matches the snapshot,
        /// so OldCredential must exist here. Example: loaded disabled and now enabled, the flags
        /// differ and the stored result decides, which stays true until a notification says
        /// otherwise.
        /// </summary>
        public bool IsEWSPasswordValidate
        {
            get
            {
                return !SettingEnabled || ((!EWSPasswordChanged && CurrentCredential.isPasswordSet == OldCredential.isPasswordSet) || isEWSPasswordValidate);
            }
            set
            {
                if (this.isEWSPasswordValidate != value)
                {
                    this.isEWSPasswordValidate = value;
                    RefreshCurrentState();
                }
                OnPropertyChanged("IsEWSPasswordValidate");
            }
        }
        #endregion


        /// <summary>
        /// Example: loaded with isPasswordSet false and now enabled with an empty password, this
        /// returns false. A credential already enabled when loaded may stay empty, which IsChanged
        /// counts as no change.
        /// </summary>
        public override bool EmptyOK()
        {
            if (SettingEnabled && OldCredential.isPasswordSet != this.SettingEnabled)//new enabled ony
            {
                if (String.IsNullOrEmpty(this.EWSPassword))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}

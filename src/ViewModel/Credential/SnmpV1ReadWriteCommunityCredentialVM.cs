/*
 * Edits the SNMP v1 read-write community setting of a credential, using the same pattern as the
 * read community view model. CurrentCredential holds the live name and flags, and DeepCopy stores
 * a separate snapshot in OldCredential. IsChanged, EmptyOK and IsReadWriteCommPasswordValidate
 * compare against that snapshot, and the last two need it to exist. The view's validation result
 * arrives through NotifyReadWriteCommPasswordValidaton, and RefreshCurrentState carries it into
 * IsValid.
 */
using System;
using System.Linq.Expressions;
using IXVEVO.Selbelia.Web.CredentialMgmt;
using IXVEVO.SCCM.Asset.Validator;
using IXVEVO.SCCM.Asset.ViewModel;
using IXVEVO.SCCM.DeviceGroup.ValidationRules;
using IXVEVO.SCCM.SELBELIAInterface.Resources;
using ViewModelBase = IXVEVO.SCCM.Asset.ViewModel.ViewModelBase;

namespace IXVEVO.SCCM.DeviceGroup.ViewModel.Credential
{
    public class SnmpV1ReadWriteCommunityCredentialVM : CredentialSubItemVM<SnmpV1ReadWriteCommunityDeviceCredential>
    {
        #region Constructor
        public SnmpV1ReadWriteCommunityCredentialVM(CredentialsVM parentVM)
            : base(parentVM)
        {
            // Any credential the base constructor set up starts disabled, with an empty name and
            // not marked updated.
            if (CurrentCredential != null)
            {
                //to set default
                CurrentCredential.isSnmpV1SetCommunityNameSet = false;
                CurrentCredential.readWriteCommunityName = "";
                CurrentCredential.isSnmpV1SetCommunityNameSetUpdated = false;
            }
        }
        /// <summary>
        /// Builds a fresh disabled credential with an empty name and passes it to the base through
        /// SetCredential.
        /// </summary>
        public override void SetDefaultCredential()
        {
            var readWriteCommunityCredential = new SnmpV1ReadWriteCommunityDeviceCredential();
            readWriteCommunityCredential.isSnmpV1SetCommunityNameSet = false;
            readWriteCommunityCredential.readWriteCommunityName = "";
            readWriteCommunityCredential.isSnmpV1SetCommunityNameSetUpdated = false;
            SetCredential(readWriteCommunityCredential);
        }
        #endregion

        #region ViewModlBase
        public override bool SettingEnabled
        {
            get { return CurrentCredential.isSnmpV1SetCommunityNameSet; }
            // RefreshCurrentState runs before the notification, so IsValid already reflects the
            // new flag when listeners react.
            set
            {
                CurrentCredential.isSnmpV1SetCommunityNameSet = value;
                RefreshCurrentState();
                OnPropertyChanged("SettingEnabled");
            }
        }
        /// <summary>
        /// A disabled setting is valid whatever name it holds. An enabled one takes its validity
        /// from IsReadWriteCommPasswordValidate, whose change is raised here because it reads
        /// SettingEnabled.
        /// </summary>
        public override void RefreshCurrentState()
        {
            if (SettingEnabled)
            {
                IsValid = IsReadWriteCommPasswordValidate;
            }
            else
            {
                IsValid = true;
            }
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsReadWriteCommPasswordValidate));
            base.RefreshCurrentState();
        }
        /// <summary>
        /// Returns false with no snapshot. Otherwise a change means switching from on to off, or
        /// being on with a non-empty name that differs from the snapshot. For example, snapshot off
        /// and now on with "" gives false; now on with "private" gives true.
        /// </summary>
        public override bool IsChanged()
        {
            var bRet = false;
            if (OldCredential == null)
            {
                return false;
            }
            if (OldCredential.isSnmpV1SetCommunityNameSet != SettingEnabled)
            {
                if (SettingEnabled)
                {
                    bRet = !String.IsNullOrEmpty(ReadWriteCommPassword) && OldCredential.readWriteCommunityName != ReadWriteCommPassword;
                }
                else
                {
                    bRet = true;
                }
            }
            else
            {
                if (SettingEnabled)
                {
                    bRet = !String.IsNullOrEmpty(ReadWriteCommPassword) && OldCredential.readWriteCommunityName != ReadWriteCommPassword;
                }
            }
            return bRet;
        }
        /// <summary>
        /// Builds a new snapshot object field by field, so edits to CurrentCredential never reach
        /// what IsChanged and EmptyOK compare against.
        /// </summary>
        public override void DeepCopy(object org)
        {
            OldCredential = new SnmpV1ReadWriteCommunityDeviceCredential();
            var setting = org as SnmpV1ReadWriteCommunityDeviceCredential;
            OldCredential.readWriteCommunityName = setting.readWriteCommunityName;
            OldCredential.isSnmpV1SetCommunityNameSet = setting.isSnmpV1SetCommunityNameSet;
            OldCredential.isSnmpV1SetCommunityNameSetUpdated = setting.isSnmpV1SetCommunityNameSetUpdated;
        }
        public override void ApplyCurrentSetting(object org)
        {
            if (_CurrentCredential == null)
            {
                return;
            }
            var setting = org as SnmpV1ReadWriteCommunityDeviceCredential;
            // The backing field is reset first, directly, so the refreshes that loading raises
            // already see the loaded value as valid.
            isReadWriteCommPasswordValidate = true;
            // The name is loaded before the flag, so the refresh triggered by the SettingEnabled
            // setter works with the loaded name.
            ReadWriteCommPassword = setting.readWriteCommunityName;
            SettingEnabled = setting.isSnmpV1SetCommunityNameSet;
            // Copied straight onto the credential, because no property wraps this flag.
            CurrentCredential.isSnmpV1SetCommunityNameSetUpdated = setting.isSnmpV1SetCommunityNameSetUpdated;
        }
        /// <summary>
        /// Only a detected change marks the credential as updated, and a disabled setting has its
        /// name cleared, before the base implementation is called.
        /// </summary>
        public override SnmpV1ReadWriteCommunityDeviceCredential GetChangedSetting()
        {
            if (IsChanged())
            {
                CurrentCredential.isSnmpV1SetCommunityNameSetUpdated = true;
                if (!SettingEnabled)
                {
                    CurrentCredential.readWriteCommunityName = "";
                }
            }
            return base.GetChangedSetting();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Every edit is written into the credential and re-runs RefreshCurrentState, so IsValid
        /// follows the text as it is typed.
        /// </summary>
        public string ReadWriteCommPassword
        {
            get { return CurrentCredential.readWriteCommunityName; }
            set
            {
                CurrentCredential.readWriteCommunityName = value;
                RefreshCurrentState();
            }
        }
        /// <summary>
        /// Becomes true on the first result reported by the view. From then on the getter stops
        /// treating the field as untouched.
        /// </summary>
        bool ReadWriteCommPasswordChanged = false;
        /// <summary>
        /// Records that the field has been reported on, then stores the result through the property
        /// so a real change refreshes IsValid.
        /// </summary>
        public void NotifyReadWriteCommPasswordValidaton(bool isValid)
        {
            ReadWriteCommPasswordChanged = true;
            IsReadWriteCommPasswordValidate = isValid;
        }

        bool isReadWriteCommPasswordValidate = true;
        /// <summary>
        /// True when the setting is off, or when no result has been reported and the on/off flag
        /// still equals the snapshot's, or when the stored result is valid. For example, an enabled
        /// credential loaded and not yet edited passes even before any report.
        /// </summary>
        public bool IsReadWriteCommPasswordValidate
        {
            get
            {
            	return !SettingEnabled||(!ReadWriteCommPasswordChanged && CurrentCredential.isSnmpV1SetCommunityNameSet == OldCredential.isSnmpV1SetCommunityNameSet)|| isReadWriteCommPasswordValidate;
            }
            set
            {
                // The state is refreshed only when the value actually changes, while the
                // notification below is raised on every set.
                if (isReadWriteCommPasswordValidate != value)
                {
                    isReadWriteCommPasswordValidate = value;
                    RefreshCurrentState();
                }
                OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsReadWriteCommPasswordValidate));
            }
        }
        /// <summary>
        /// Fails only when the setting is on now, was off in the snapshot, and has an empty name.
        /// An empty name on a setting that was already enabled is accepted.
        /// </summary>
        public override bool EmptyOK()
        {
            if (SettingEnabled && OldCredential.isSnmpV1SetCommunityNameSet != SettingEnabled && String.IsNullOrEmpty(ReadWriteCommPassword))
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}

/*
 * Edits the SNMP v1 read community setting of a credential. The live values are kept in
 * CurrentCredential, and DeepCopy takes a separate snapshot into OldCredential. IsChanged, EmptyOK
 * and the validity getter compare the two, and EmptyOK and the getter need that snapshot to exist.
 * The view reports the name field's validity through NotifyReadCommPasswordValidaton, and
 * RefreshCurrentState carries it into IsValid.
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
    public class SnmpV1ReadCommunityCredentialVM : CredentialSubItemVM<SnmpV1ReadCommunityDevicecredential>
    {
        #region Constructor
        /// <summary>
        /// Resets any credential the base constructor set up: disabled, empty name, not updated.
        /// </summary>
        public SnmpV1ReadCommunityCredentialVM(CredentialsVM parentVM)
            : base(parentVM)
        {
            if (CurrentCredential != null)
            {
                //to set default
                CurrentCredential.isSnmpV1GetCommunityNameSet = false;
                CurrentCredential.readCommunityName = "";
                CurrentCredential.isSnmpV1GetCommunityNameUpdated = false;
            }
        }
        public override void SetDefaultCredential()
        {
            var readCommunityCredential = new SnmpV1ReadCommunityDevicecredential();
            readCommunityCredential.isSnmpV1GetCommunityNameSet = false;
            readCommunityCredential.readCommunityName = "";
            readCommunityCredential.isSnmpV1GetCommunityNameUpdated = false;
            SetCredential(readCommunityCredential);
        }
        #endregion

        #region ViewModlBase
        public override bool SettingEnabled
        {
            get { return CurrentCredential.isSnmpV1GetCommunityNameSet; }
            // Validity is re-evaluated before the change is raised, so bindings that read IsValid
            // see the new state.
            set
            {
                CurrentCredential.isSnmpV1GetCommunityNameSet = value;
                RefreshCurrentState();
                OnPropertyChanged("SettingEnabled");
            }
        }
        /// <summary>
        /// When the setting is off the item is always valid, whatever the name holds; when it is
        /// on, validity follows IsReadCommPasswordValidate. That getter also depends on
        /// SettingEnabled, so its change is raised here.
        /// </summary>
        public override void RefreshCurrentState()
        {
            if (SettingEnabled)
            {
                IsValid = IsReadCommPasswordValidate;
            }
            else
            {
                IsValid = true;
            }
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsReadCommPasswordValidate));
            base.RefreshCurrentState();
        }
        /// <summary>
        /// True only when the setting went from on to off, or when it is on with a non-empty name
        /// that differs from the snapshot. For example, with a snapshot on with "public", being on
        /// with "" gives false and being off gives true.
        /// </summary>
        public override bool IsChanged()
        {
            var bRet = false;
            if (OldCredential == null)
            {
                return false;
            }
            if (OldCredential.isSnmpV1GetCommunityNameSet != SettingEnabled)
            {
                if (SettingEnabled)
                {
                    bRet = !String.IsNullOrEmpty(ReadCommPassword) && OldCredential.readCommunityName != ReadCommPassword;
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
                   bRet = !String.IsNullOrEmpty(ReadCommPassword) && OldCredential.readCommunityName != ReadCommPassword;
                }
            }
            return bRet;
        }
        /// <summary>
        /// Copies field by field into a new object, so later edits to CurrentCredential leave the
        /// snapshot unchanged.
        /// </summary>
        public override void DeepCopy(object org)
        {
            OldCredential = new SnmpV1ReadCommunityDevicecredential();
            var setting = org as SnmpV1ReadCommunityDevicecredential;
            OldCredential.readCommunityName = setting.readCommunityName;
            OldCredential.isSnmpV1GetCommunityNameSet = setting.isSnmpV1GetCommunityNameSet;
            OldCredential.isSnmpV1GetCommunityNameUpdated = setting.isSnmpV1GetCommunityNameUpdated;
        }
        public override void ApplyCurrentSetting(object org)
        {
            if (_CurrentCredential == null)
            {
                return;
            }
            var setting = org as SnmpV1ReadCommunityDevicecredential;
            // The backing field is reset first, directly, so the refreshes that loading raises
            // already see the loaded value as valid.
            isReadCommPasswordValidate = true;
            // The name is set before the flag, so the refresh run by the SettingEnabled setter
            // already sees the loaded name.
            ReadCommPassword = setting.readCommunityName;
            SettingEnabled = setting.isSnmpV1GetCommunityNameSet;
            CurrentCredential.isSnmpV1GetCommunityNameUpdated = setting.isSnmpV1GetCommunityNameUpdated;
        }
        /// <summary>
        /// The updated flag is set only when IsChanged holds, and a disabled setting has its name
        /// blanked, before control passes to the base implementation.
        /// </summary>
        public override SnmpV1ReadCommunityDevicecredential GetChangedSetting()
        {
            if (IsChanged())
            {
                 CurrentCredential.isSnmpV1GetCommunityNameUpdated = true;
                if (!SettingEnabled)
                {
                    CurrentCredential.readCommunityName = "";
                }
            }
            return base.GetChangedSetting();
        }
        #endregion

        #region Properties
        public string ReadCommPassword
        {
            get { return CurrentCredential.readCommunityName; }
            set
            {
                CurrentCredential.readCommunityName = value;
                RefreshCurrentState();
            }
        }

        /// <summary>
        /// Stays false until the view first reports a result. Until then the getter treats the
        /// untouched field as valid while the on/off flag still matches the snapshot.
        /// </summary>
        bool ReadCommPasswordChanged = false;
        public void NotifyReadCommPasswordValidaton(bool isValid)
        {
            ReadCommPasswordChanged = true;
            IsReadCommPasswordValidate = isValid;
        }

        bool isReadCommPasswordValidate = true;
        /// <summary>
        /// Passes when the setting is off, or when the field was never reported and the flag
        /// matches the snapshot, or when the stored result is true. After switching on from off,
        /// only the stored result counts, and it starts as true.
        /// </summary>
        public bool IsReadCommPasswordValidate
        {
            get
            {
            	return !SettingEnabled||(!ReadCommPasswordChanged && CurrentCredential.isSnmpV1GetCommunityNameSet == OldCredential.isSnmpV1GetCommunityNameSet)|| isReadCommPasswordValidate;
            }
            set
            {
                // RefreshCurrentState runs only on a real change, but the property change is
                // raised every time.
                if (isReadCommPasswordValidate != value)
                {
                    isReadCommPasswordValidate = value;
                    RefreshCurrentState();
                }
                OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsReadCommPasswordValidate));
            }
        }
        /// <summary>
        /// Rejects only a setting newly switched on with no name: off in the snapshot, on now, and
        /// an empty name. A setting that was already on in the snapshot may stay empty.
        /// </summary>
        public override bool EmptyOK()
        {
            if (SettingEnabled && OldCredential.isSnmpV1GetCommunityNameSet != SettingEnabled && String.IsNullOrEmpty(ReadCommPassword))
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}

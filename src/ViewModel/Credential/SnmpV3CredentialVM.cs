/*
 * Edits an SNMPv3 credential made of a user name, an authentication password and protocol, and a
 * privacy password and protocol, all switched on and off by one enable flag. DeepCopy snapshots
 * all fifteen fields into OldCredential. ApplyCurrentSetting loads a credential through the
 * property setters, each of which calls RefreshCurrentState to recompute IsValid from the two
 * password validities and the collected binding errors. Per-part change checks compare each value
 * with the snapshot; IsChanged combines them, and GetChangedSetting marks each changed part as
 * updated before returning the base result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXVEVO.Selbelia.Web.CredentialMgmt;
using System.Windows.Controls;
using MemberInfoGetting = IXVEVO.SCCM.Asset.ViewModel.ViewModelBase.MemberInfoGetting;

namespace IXVEVO.SCCM.DeviceGroup.ViewModel.Credential
{
    public class SnmpV3CredentialVM : CredentialSubItemVM<SnmpV3Devicecredential>
    {
        #region SNMP V3 authentication
        /// <summary>
        /// The defaults set below, SHA and DES, are the first entries of these lists.
        /// </summary>
        public SnmpV3CredentialVM(CredentialsVM parentVM)
            : base(parentVM)
        {
            _AuthProtocolItems.Add("SHA");
            _AuthProtocolItems.Add("MD5");
            _PrivacyProtocolItems.Add("DES");
            _PrivacyProtocolItems.Add("AES");
            // When the base already holds a credential, every part is reset: Set and Updated flags
            // false, the user name and both passwords empty, and the protocols at their defaults.
            if (CurrentCredential != null)
            {
                CurrentCredential.isSnmpV3UserNameSet = false;
                CurrentCredential.userName = "";
                CurrentCredential.isSnmpV3UserNameUpdated = false;

                CurrentCredential.isSnmpV3AuthenticationPasswordSet = false;
                CurrentCredential.authenticationPassword = "";
                CurrentCredential.isSnmpV3AuthenticationPasswordUpdated = false;

                CurrentCredential.isSnmpV3AuthenticationProtocolSet = false;
                CurrentCredential.authenticationProtocolType = "SHA";
                CurrentCredential.isSnmpV3AuthenticationProtocolUpdated = false;

                CurrentCredential.isSnmpV3PrivacyPasswordSet = false;
                CurrentCredential.privacyPassword = "";
                CurrentCredential.isSnmpV3PrivacyPasswordUpdated = false;

                CurrentCredential.isSnmpV3PrivacyProtocolSet = false;
                CurrentCredential.privacyProtocolType = "DES";
                CurrentCredential.isSnmpV3PrivacyProtocolUpdated = false;
            }
        }


        #region Default properities
        /// <summary>
        /// Builds a credential with the same defaults the constructor applies and hands it to
        /// SetCredential.
        /// </summary>
        public override void SetDefaultCredential()
        {
            SnmpV3Devicecredential d = new SnmpV3Devicecredential();
            d.isSnmpV3UserNameSet = false;
            d.userName = "";
            d.isSnmpV3UserNameUpdated = false;
            d.isSnmpV3AuthenticationPasswordSet = false;
            d.authenticationPassword = "";
            d.isSnmpV3AuthenticationPasswordUpdated = false;
            d.isSnmpV3AuthenticationProtocolSet = false;
            d.authenticationProtocolType = "SHA";
            d.isSnmpV3AuthenticationProtocolUpdated = false;
            d.isSnmpV3PrivacyPasswordSet = false;
            d.privacyPassword = "";
            d.isSnmpV3PrivacyPasswordUpdated = false;
            d.isSnmpV3PrivacyProtocolSet = false;
            d.privacyProtocolType = "DES";
            d.isSnmpV3PrivacyProtocolUpdated = false;
            SetCredential(d);
        }

        /// <summary>
        /// Only the user-name Set flag is read, so it alone decides whether the credential is
        /// enabled. The setter writes all five Set flags together, then recomputes IsValid before
        /// raising SettingEnabled.
        /// </summary>
        public override bool SettingEnabled
        {
            get
            {
                return CurrentCredential.isSnmpV3UserNameSet;
            }
            set
            {
                CurrentCredential.isSnmpV3UserNameSet = value;
                CurrentCredential.isSnmpV3AuthenticationPasswordSet = value;
                CurrentCredential.isSnmpV3AuthenticationProtocolSet = value;
                CurrentCredential.isSnmpV3PrivacyPasswordSet = value;
                CurrentCredential.isSnmpV3PrivacyProtocolSet = value;

                RefreshCurrentState();
                OnPropertyChanged("SettingEnabled");
            }
        }


        public override void RefreshCurrentState()
        {
            if (SettingEnabled)
            {
                // An enabled credential needs both password inputs valid and no binding errors
                // collected by OnValidationError; a disabled one is always valid.
                IsValid = IsV3PrivacyPasswordValidate && IsV3AuthPasswordValidate && (ValidationErrors.Count == 0);
            }
            else
            {
                IsValid = true;
            }
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsV3PrivacyPasswordValidate));
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsV3AuthPasswordValidate));
            base.RefreshCurrentState();
        }


        /// <summary>
        /// Without a snapshot from DeepCopy, nothing counts as changed. Disabling an enabled
        /// credential always counts as a change; keeping a disabled one never does.
        /// </summary>
        public override bool IsChanged()
        {
            bool isChanged = false;
            if (OldCredential == null)
            {
                return false;
            }
            if (OldCredential.isSnmpV3UserNameSet != this.SettingEnabled)
            {
                if (SettingEnabled)
                {
                    // Starting from false, the |= takes the user-name result and each &= then
                    // requires the next part too, so a newly enabled credential is changed only
                    // when all five parts report a change. Example: snapshot Set flags all false,
                    // now enabled with user "u" and both passwords non-empty and new. The protocol
                    // checks return true because their Set flags differ, so the result is true; an
                    // empty privacy password makes it false.
                    isChanged |= V3UserNameChanged();
                    isChanged &= V3AuthPasswordChanged();
                    isChanged &= V3AuthProtocolChanged();
                    isChanged &= V3PrivacyPasswordChanged();
                    isChanged &= V3PrivacyProtocolChanged();
                }
                else
                {
                    isChanged = true;
                }

            }
            else
            {
                // With the flag unchanged and enabled, a single changed part is enough, such as
                // the privacy protocol moving from DES to AES.
                if (SettingEnabled)
                {
                    isChanged |= V3UserNameChanged();
                    isChanged |= V3AuthPasswordChanged();
                    isChanged |= V3AuthProtocolChanged();
                    isChanged |= V3PrivacyPasswordChanged();
                    isChanged |= V3PrivacyProtocolChanged();
                }

            }
            return isChanged;
        }


        /// <summary>
        /// org must be a SnmpV3Devicecredential, since the as-cast gives null for any other type
        /// and the first read throws. All fifteen fields are copied into a new object.
        /// </summary>
        public override void DeepCopy(object org)
        {
            OldCredential = new SnmpV3Devicecredential();
            SnmpV3Devicecredential tmp = org as SnmpV3Devicecredential;
            OldCredential.userName = tmp.userName;
            OldCredential.isSnmpV3UserNameSet = tmp.isSnmpV3UserNameSet;
            OldCredential.isSnmpV3UserNameUpdated = tmp.isSnmpV3UserNameUpdated;
            OldCredential.authenticationPassword = tmp.authenticationPassword;
            OldCredential.isSnmpV3AuthenticationPasswordSet = tmp.isSnmpV3AuthenticationPasswordSet;
            OldCredential.isSnmpV3AuthenticationPasswordUpdated = tmp.isSnmpV3AuthenticationPasswordUpdated;
            OldCredential.authenticationProtocolType = tmp.authenticationProtocolType;
            OldCredential.isSnmpV3AuthenticationProtocolSet = tmp.isSnmpV3AuthenticationProtocolSet;
            OldCredential.isSnmpV3AuthenticationProtocolUpdated = tmp.isSnmpV3AuthenticationProtocolUpdated;
            OldCredential.privacyPassword = tmp.privacyPassword;
            OldCredential.isSnmpV3PrivacyPasswordSet = tmp.isSnmpV3PrivacyPasswordSet;
            OldCredential.isSnmpV3PrivacyPasswordUpdated = tmp.isSnmpV3PrivacyPasswordUpdated;
            OldCredential.privacyProtocolType = tmp.privacyProtocolType;
            OldCredential.isSnmpV3PrivacyProtocolSet = tmp.isSnmpV3PrivacyProtocolSet;
            OldCredential.isSnmpV3PrivacyProtocolUpdated = tmp.isSnmpV3PrivacyProtocolUpdated;
        }

        /// <summary>
        /// Nothing is loaded when the base holds no credential. This method never touches
        /// OldCredential, which comes from DeepCopy.
        /// </summary>
        public override void ApplyCurrentSetting(object org)
        {
            if (_CurrentCredential == null)
            {
                return;
            }
            SnmpV3Devicecredential setting = org as SnmpV3Devicecredential;
            V3UserName = setting.userName;
            // Setting the enable flag writes all five Set flags from the user-name flag. The
            // loaded Set flags for the passwords and protocols then overwrite those copies one by
            // one below.
            SettingEnabled = setting.isSnmpV3UserNameSet;
            CurrentCredential.isSnmpV3UserNameUpdated = setting.isSnmpV3UserNameUpdated;
            V3AuthPassword = setting.authenticationPassword;
            CurrentCredential.isSnmpV3AuthenticationPasswordSet = setting.isSnmpV3AuthenticationPasswordSet;
            CurrentCredential.isSnmpV3AuthenticationPasswordUpdated = setting.isSnmpV3AuthenticationPasswordUpdated;
            // Each validity field is reset directly, with no refresh of its own. The
            // V3AuthProtocol and V3PrivacyProtocol setters that follow each call
            // RefreshCurrentState, so the last refresh sees both passwords as valid.
            isV3AuthPasswordValidate = true;
            V3AuthProtocol = setting.authenticationProtocolType;
            CurrentCredential.isSnmpV3AuthenticationProtocolSet = setting.isSnmpV3AuthenticationProtocolSet;
            CurrentCredential.isSnmpV3AuthenticationProtocolUpdated = setting.isSnmpV3AuthenticationProtocolUpdated;

            V3PrivacyPassword = setting.privacyPassword;
            CurrentCredential.isSnmpV3PrivacyPasswordSet = setting.isSnmpV3PrivacyPasswordSet;
            CurrentCredential.isSnmpV3PrivacyPasswordUpdated = setting.isSnmpV3PrivacyPasswordUpdated;
            isV3PrivacyPasswordValidate = true;
            V3PrivacyProtocol = setting.privacyProtocolType;
            CurrentCredential.isSnmpV3PrivacyProtocolSet = setting.isSnmpV3PrivacyProtocolSet;
            CurrentCredential.isSnmpV3PrivacyProtocolUpdated = setting.isSnmpV3PrivacyProtocolUpdated;

        }
        /// <summary>
        /// Parts are examined only when IsChanged holds, which also ensures a snapshot exists for
        /// the per-part checks that read OldCredential without a null test. Each changed part gets
        /// its Updated flag set, and a disabled credential also has its user name and passwords
        /// blanked.
        /// </summary>
        public override SnmpV3Devicecredential GetChangedSetting()
        {
            if (IsChanged())
            {
                if (V3UserNameChanged())
                {
                    CurrentCredential.isSnmpV3UserNameUpdated = true;
                    if (!SettingEnabled)//case enabled==false and userName empty but originally enabled==true and userName(may be)not empty
                    {
                        CurrentCredential.userName = "";
                    }
                }

                if (V3AuthPasswordChanged())
                {
                    CurrentCredential.isSnmpV3AuthenticationPasswordUpdated = true;
                    if (!SettingEnabled)//case enabled==false and password empty but originally enabled==true and password(may be)not empty
                    {
                        CurrentCredential.authenticationPassword = "";
                    }
                }

                // Protocols are only flagged here, not blanked, so a disabled credential keeps its
                // protocol strings.
                if (V3AuthProtocolChanged())
                {
                    CurrentCredential.isSnmpV3AuthenticationProtocolUpdated = true;
                }

                if (V3PrivacyPasswordChanged())
                {
                    CurrentCredential.isSnmpV3PrivacyPasswordUpdated = true;
                    if (!SettingEnabled)//case enabled==false and password empty but originally enabled==true and password(may be)not empty
                    {
                        CurrentCredential.privacyPassword = "";
                    }
                }

                if (V3PrivacyProtocolChanged())
                {
                    CurrentCredential.isSnmpV3PrivacyProtocolUpdated = true;
                }

            }
            return base.GetChangedSetting();
        }
        #endregion



        #region Specific to VM

        /// <summary>
        /// Unlike the password properties, this setter also raises its own change notification
        /// after refreshing validity.
        /// </summary>
        public String V3UserName
        {
            get
            {
                return CurrentCredential.userName;
            }
            set
            {
                CurrentCredential.userName = value;
                RefreshCurrentState();

                OnPropertyChanged("V3UserName");
            }
        }
        /// <summary>
        /// When enabled, a change needs a non-empty user name that differs from the snapshot; when
        /// disabled, it needs the snapshot's user-name flag to have been on. OldCredential is read
        /// without a null test.
        /// </summary>
        public bool V3UserNameChanged()
        {
            bool isChanged = false;
            if (OldCredential.isSnmpV3UserNameSet != this.SettingEnabled)
            {
                if (SettingEnabled)
                {
                    isChanged = (!String.IsNullOrEmpty(this.V3UserName)) && (this.OldCredential.userName != this.V3UserName);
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
                    isChanged = (!String.IsNullOrEmpty(this.V3UserName)) && (this.OldCredential.userName != this.V3UserName);
                }

            }
            return isChanged;
        }

        /// <summary>
        /// Set by NotifyV3AuthPasswordValidaton; from then on IsV3AuthPasswordValidate reports the
        /// stored result instead of treating an untouched input as valid.
        /// </summary>
        private bool V3AuthPasswordInputChanged = false;//flag to indicating the V3 password input control
        private bool isV3AuthPasswordValidate = true;//when SettingEnabled by checking the v3 password input control is changed. Reset v3 password Input control value to this value

        /// <summary>
        /// The setter refreshes validity but raises no notification for V3AuthPassword itself.
        /// </summary>
        public String V3AuthPassword
        {
            get
            {
                return CurrentCredential.authenticationPassword;
            }
            set
            {
                CurrentCredential.authenticationPassword = value;
                RefreshCurrentState();

            }
        }
        /// <summary>
        /// The input is marked as touched before the result is stored, so the getter honours
        /// isValid even when the enable flag matches the snapshot.
        /// </summary>
        public void NotifyV3AuthPasswordValidaton(bool isValid)
        {
            V3AuthPasswordInputChanged = true;
            IsV3AuthPasswordValidate = isValid;

        }
        /// <summary>
        /// The untouched-input shortcut compares the user-name Set flags, not the authentication
        /// password's own flag. Example: loaded enabled, still enabled and no notification gives
        /// true; loaded disabled and now enabled falls back to the stored result.
        /// </summary>
        public bool IsV3AuthPasswordValidate
        {
            get
            {
                return !SettingEnabled || ((!V3AuthPasswordInputChanged && CurrentCredential.isSnmpV3UserNameSet == OldCredential.isSnmpV3UserNameSet) || isV3AuthPasswordValidate);
            }
            set
            {
                // IsValid is recomputed only on a real change, while the notification is raised on
                // every assignment.
                if (this.isV3AuthPasswordValidate != value)
                {
                    this.isV3AuthPasswordValidate = value;
                    RefreshCurrentState();
                }
                OnPropertyChanged("IsV3AuthPasswordValidate");
            }
        }
        /// <summary>
        /// Uses the snapshot's own authentication-password Set flag, which DeepCopy copies
        /// separately from the user-name flag. An empty password while enabled counts as no change.
        /// </summary>
        public bool V3AuthPasswordChanged()
        {
            bool isChanged = false;
            if (OldCredential.isSnmpV3AuthenticationPasswordSet != this.SettingEnabled)
            {
                if (SettingEnabled)
                {
                    isChanged = (!String.IsNullOrEmpty(this.V3AuthPassword)) && (this.OldCredential.authenticationPassword != this.V3AuthPassword);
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
                    isChanged = (!String.IsNullOrEmpty(this.V3AuthPassword)) && (this.OldCredential.authenticationPassword != this.V3AuthPassword);
                }

            }
            return isChanged;
        }





        //protocol
        ObservableCollection<String> _AuthProtocolItems = new ObservableCollection<string>();
        /// <summary>
        /// The constructor fills this with SHA and MD5; assigning a new collection replaces it and
        /// raises AuthProtocolItems.
        /// </summary>
        public ObservableCollection<String> AuthProtocolItems
        {
            get
            {
                return _AuthProtocolItems;
            }
            set
            {
                this._AuthProtocolItems = value;
                OnPropertyChanged("AuthProtocolItems");
            }
        }
        /// <summary>
        /// The protocol string is written as given, with no check against AuthProtocolItems, then
        /// validity is refreshed and V3AuthProtocol is raised.
        /// </summary>
        public String V3AuthProtocol
        {
            get
            {
                return CurrentCredential.authenticationProtocolType;
            }
            set
            {
                CurrentCredential.authenticationProtocolType = value;
                RefreshCurrentState();

                OnPropertyChanged("V3AuthProtocol");
            }
        }
        /// <summary>
        /// Unlike the password checks, any mismatch between the snapshot's protocol Set flag and
        /// the enable flag counts as a change, even when the protocol equals the snapshot's.
        /// Otherwise, when enabled, a non-empty protocol that differs from the snapshot is a
        /// change.
        /// </summary>
        public bool V3AuthProtocolChanged()
        {
            bool isChanged = false;
            if (OldCredential.isSnmpV3AuthenticationProtocolSet != this.SettingEnabled)
            {
                isChanged = true;
            }
            else
            {
                if (SettingEnabled)
                {
                    isChanged = (!String.IsNullOrEmpty(this.V3AuthProtocol)) && (this.OldCredential.authenticationProtocolType != this.V3AuthProtocol);
                }

            }
            return isChanged;
        }



        /// <summary>
        /// Set by NotifyV3PrivacyPasswordValidaton and read by IsV3PrivacyPasswordValidate, in the
        /// same way as the authentication-password flag.
        /// </summary>
        private bool V3PrivacyPasswordInputChanged = false;//flag to indicating the V3 password input control
        private bool isV3PrivacyPasswordValidate = true;//when SettingEnabled by checking the v3 password input control is changed. Reset v3 password Input control value to this value

        public String V3PrivacyPassword
        {
            get
            {
                return CurrentCredential.privacyPassword;
            }
            set
            {
                CurrentCredential.privacyPassword = value;
                RefreshCurrentState();

            }
        }
        public void NotifyV3PrivacyPasswordValidaton(bool isValid)
        {
            V3PrivacyPasswordInputChanged = true;
            IsV3PrivacyPasswordValidate = isValid;

        }
        /// <summary>
        /// This shortcut also keys on the user-name Set flags; when enabled, it needs OldCredential
        /// to exist.
        /// </summary>
        public bool IsV3PrivacyPasswordValidate
        {
            get
            {
                return !SettingEnabled || ((!V3PrivacyPasswordInputChanged && CurrentCredential.isSnmpV3UserNameSet == OldCredential.isSnmpV3UserNameSet) || isV3PrivacyPasswordValidate);
            }
            set
            {
                if (this.isV3PrivacyPasswordValidate != value)
                {
                    this.isV3PrivacyPasswordValidate = value;
                    RefreshCurrentState();
                }
                OnPropertyChanged("IsV3PrivacyPasswordValidate");
            }
        }
        /// <summary>
        /// Compares against the snapshot's privacy-password Set flag. Example: snapshot enabled
        /// with "p" and current enabled with "" gives false, while current "q" gives true.
        /// </summary>
        public bool V3PrivacyPasswordChanged()
        {
            bool isChanged = false;
            if (OldCredential.isSnmpV3PrivacyPasswordSet != this.SettingEnabled)
            {
                if (SettingEnabled)
                {
                    isChanged = (!String.IsNullOrEmpty(this.V3PrivacyPassword)) && (this.OldCredential.privacyPassword != this.V3PrivacyPassword);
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
                    isChanged = (!String.IsNullOrEmpty(this.V3PrivacyPassword)) && (this.OldCredential.privacyPassword != this.V3PrivacyPassword);
                }

            }
            return isChanged;
        }



        //protocol
        ObservableCollection<String> _PrivacyProtocolItems = new ObservableCollection<string>();
        /// <summary>
        /// The constructor fills this with DES and AES; a new collection replaces it and raises
        /// PrivacyProtocolItems.
        /// </summary>
        public ObservableCollection<String> PrivacyProtocolItems
        {
            get
            {
                return _PrivacyProtocolItems;
            }
            set
            {
                this._PrivacyProtocolItems = value;
                OnPropertyChanged("PrivacyProtocolItems");
            }
        }
        /// <summary>
        /// Stored as given, like V3AuthProtocol, followed by a refresh and a V3PrivacyProtocol
        /// notification.
        /// </summary>
        public String V3PrivacyProtocol
        {
            get
            {
                return CurrentCredential.privacyProtocolType;
            }
            set
            {
                CurrentCredential.privacyProtocolType = value;
                RefreshCurrentState();

                OnPropertyChanged("V3PrivacyProtocol");
            }
        }
        /// <summary>
        /// Applies the same rule as V3AuthProtocolChanged to the privacy protocol and its own Set
        /// flag.
        /// </summary>
        public bool V3PrivacyProtocolChanged()
        {
            bool isChanged = false;
            if (OldCredential.isSnmpV3PrivacyProtocolSet != this.SettingEnabled)
            {
                isChanged = true;
            }
            else
            {
                if (SettingEnabled)
                {
                    isChanged = (!String.IsNullOrEmpty(this.V3PrivacyProtocol)) && (this.OldCredential.privacyProtocolType != this.V3PrivacyProtocol);
                }

            }
            return isChanged;
        }

        #endregion



        #region deal with errors




        /// <summary>
        /// Holds the binding errors reported through OnValidationError; while enabled,
        /// RefreshCurrentState treats any entry as invalid.
        /// </summary>
        private ObservableCollection<ValidationError> _ValidationErrors = new ObservableCollection<ValidationError>();

        public ObservableCollection<ValidationError> ValidationErrors
        {
            get
            {
                return this._ValidationErrors;
            }
        }
        /// <summary>
        /// Takes the arguments of a WPF validation error event: the Added action appends the error,
        /// and any other action removes it.
        /// </summary>
        public void OnValidationError(object sender, System.Windows.Controls.ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
            {
                this.ValidationErrors.Add(e.Error);
            }
            else
            {
                // Removing an error that is not in the list does nothing. IsValid reflects the
                // list only at the next RefreshCurrentState, since this handler does not call it.
                this.ValidationErrors.Remove(e.Error);
            }

        }
        #endregion



        /// <summary>
        /// Applies only to a credential enabled now but disabled in the snapshot; then the user
        /// name and both passwords must be non-empty, and the protocols are not checked. Example:
        /// newly enabled with an empty privacy password returns false.
        /// </summary>
        public override bool EmptyOK()
        {
            if (SettingEnabled && OldCredential.isSnmpV3UserNameSet != this.SettingEnabled)//new enabled ony
            {
                if (String.IsNullOrEmpty(this.V3UserName))
                {
                    return false;
                }
                if (String.IsNullOrEmpty(this.V3AuthPassword))
                {
                    return false;
                }
                if (String.IsNullOrEmpty(this.V3PrivacyPassword))
                {
                    return false;
                }
            }
            return true;
        }






        #endregion
    }

}

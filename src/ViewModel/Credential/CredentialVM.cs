/*
 * Coordinates seven credential sub-editors and moves their values to and from SELBELIAManager,
 * either for the global credential set or for selected devices. Each sub-editor derives from
 * CredentialSubItemVM and is built with this object as its parent, so any refresh in a sub-editor
 * calls CheckSaveButton and the view re-reads IsSaveButtonEnalbed. The Get methods run on a pool
 * thread and block on the manager's task. They then store CredentialID and call SetCredential on
 * every sub-editor through the dispatcher captured at construction. The Set methods need that
 * CredentialID, collect GetChangedSetting from each sub-editor and send the result, and failures
 * are kept in errorMsg until GetLastError reads and clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;

using IXVEVO.SCCM.Asset.ViewModel;

using IXVEVO.SCCM.SELBELIAInterface;
using IXVEVO.Selbelia.Web.CredentialMgmt;


using System.Windows.Threading;

   

namespace IXVEVO.SCCM.DeviceGroup.ViewModel.Credential
{
    public class CredentialsVM : ViewModelBase
    {
        private int _numberOfErrorOnScreen = 0;

        private SnmpV1ReadCommunityCredentialVM _SnmpV1ReadCredential;
        private SnmpV1ReadWriteCommunityCredentialVM _SnmpV1ReadWriteCredential;
        private EWSCredentialVM _EWSCredential;
        private FileSystemCredentialVM _FileSystemCredential;
        private BootLoaderCredentialVM _BootLoaderCredential;
        private PJLCredentialVM _PJLCredential;
        private SnmpV3CredentialVM _SnmpV3Credential;


        /// <summary>
        /// Filled by a successful Get call; both Set methods refuse to send while it is empty.
        /// </summary>
        private string _CredentialID = "";

        /// <summary>
        /// Holds the last failure message; the tasks write it from pool threads.
        /// </summary>
        private string errorMsg = "";

        public string CredentialID
        {
            get
            {
                return _CredentialID;
            }
            set
            {
                _CredentialID = value;
            }
        }

        public int NumberOfErrorOnScreen
        {
            get
            {
                return _numberOfErrorOnScreen;
            }
            set
            {
                _numberOfErrorOnScreen = value;
            }
        }


        public SnmpV1ReadCommunityCredentialVM SnmpV1ReadCredential
        {
            get
            {
                return _SnmpV1ReadCredential;
            }
            set
            {
                _SnmpV1ReadCredential = value;
            }
        }

        public SnmpV1ReadWriteCommunityCredentialVM SnmpV1ReadWriteCredential
        {
            get
            {
                return _SnmpV1ReadWriteCredential;
            }
            set
            {
                _SnmpV1ReadWriteCredential = value;
            }
        }


        public EWSCredentialVM EWSCredential
        {
            get
            {
                return _EWSCredential;
            }
            set
            {
                _EWSCredential = value;
            }
        }


        public FileSystemCredentialVM FileSystemCredential
        {
            get
            {
                return _FileSystemCredential;
            }
            set
            {
                _FileSystemCredential = value;
            }
        }


        public BootLoaderCredentialVM BootLoaderCredential
        {
            get
            {
                return _BootLoaderCredential;
            }
            set
            {
                _BootLoaderCredential = value;
            }
        }

        public PJLCredentialVM PJLCredential
        {
            get
            {
                return _PJLCredential;
            }
            set
            {
                _PJLCredential = value;
            }
        }


        public SnmpV3CredentialVM SnmpV3Credential
        {
            get
            {
                return _SnmpV3Credential;
            }
            set
            {
                _SnmpV3Credential = value;
            }
        }

        /// <summary>
        /// Computed on every read. Example: one sub-editor changed and all are valid, but a newly
        /// enabled boot password left empty makes AllEmptyValueOK false, so the button stays off.
        /// </summary>
        public bool IsSaveButtonEnalbed
        {
            get
            {
                bool bChanged = SettingChanged();
                bool bValidated = AllSettingValidated();
                bool bEmptyOK = AllEmptyValueOK();


                return bChanged && bValidated && bEmptyOK;
            }
        }

        /// <summary>
        /// Sub-editors call this from RefreshCurrentState; the notification makes bindings run the
        /// getter above again.
        /// </summary>
        public void CheckSaveButton()
        {
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsSaveButtonEnalbed));
        }

        /// <summary>
        /// Dispatcher.CurrentDispatcher belongs to the constructing thread, so this object must be
        /// built on the UI thread for the Invoke calls below to reach it.
        /// </summary>
        readonly Dispatcher _Dispatcher;

        public CredentialsVM()
        {

            _Dispatcher = Dispatcher.CurrentDispatcher;

            // Each sub-editor's constructor creates a blank CurrentCredential; OldCredential stays
            // null until a Get call or SetDefaultCredential runs.
            SnmpV1ReadCredential = new SnmpV1ReadCommunityCredentialVM(this);
            SnmpV1ReadWriteCredential = new SnmpV1ReadWriteCommunityCredentialVM(this);
            EWSCredential = new EWSCredentialVM(this);
            FileSystemCredential = new FileSystemCredentialVM(this);
            BootLoaderCredential = new BootLoaderCredentialVM(this);
            PJLCredential = new PJLCredentialVM(this);
            SnmpV3Credential = new SnmpV3CredentialVM(this);
        }

        public Task<bool> GetGlobalCredentialSetting()
        {
            SELBELIAManager selbeliaManager = SELBELIAManager.Instance;
            IXVEVO.Selbelia.Web.CredentialMgmt.Credential credential = null;

            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    Task<IXVEVO.Selbelia.Web.CredentialMgmt.Credential> resultTask = selbeliaManager.GetGlobalCredentials();
                    // Wait blocks this pool thread, and a fault surfaces as an AggregateException,
                    // which the catch below unwraps.
                    resultTask.Wait();
                    credential = resultTask.Result;

                    // A result without an id counts as invalid, because the Set methods must send
                    // that id back.
                    if (credential != null && credential.id != null)
                    {
                        CredentialID = credential.id;
                        // Invoke is synchronous, so the sub-editors, whose setters raise property
                        // changes, are loaded on the UI thread before the task returns true.
                        _Dispatcher.Invoke(() =>
                        {
                            SnmpV1ReadCredential.SetCredential(credential.snmpV1ReadCommunityDevicecredential);
                            SnmpV1ReadWriteCredential.SetCredential(credential.snmpV1ReadWriteCommunityDeviceCredential);
                            EWSCredential.SetCredential(credential.ewscredential);
                            FileSystemCredential.SetCredential(credential.fileSystemCredential);
                            BootLoaderCredential.SetCredential(credential.bootLoadercredential);
                            PJLCredential.SetCredential(credential.pjlcredential);
                            SnmpV3Credential.SetCredential(credential.snmpV3Devicecredential);
                        });

                        return true;
                    }
                    else
                    {
                        errorMsg = "Credential values are invalid.";
                    }
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    // Walks to the innermost exception; errorMsg keeps the outer message unless
                    // the innermost one is a SELBELIAException, whose ToString then replaces it.
                    while (e.InnerException != null)
                    {
                        e = e.InnerException;
                    }

                    SELBELIAException exception = e as SELBELIAException;
                    if (exception != null)
                    {
                        errorMsg = exception.ToString();
                    }
                }


                return false;
            });
        }


        public bool SettingChanged()
        {
            bool ret = false;

            // |= does not short-circuit, so every IsChanged runs, and the result is true if any
            // one sub-editor reports a change.
            ret |= SnmpV1ReadCredential.IsChanged();
            ret |= SnmpV1ReadWriteCredential.IsChanged();
            ret |= EWSCredential.IsChanged();
            ret |= FileSystemCredential.IsChanged();
            ret |= BootLoaderCredential.IsChanged();
            ret |= PJLCredential.IsChanged();
            ret |= SnmpV3Credential.IsChanged();

            return ret;
        }

        public bool AllSettingValidated()
        {
            // Starts true and ANDs in each flag, so a single invalid sub-editor makes the result
            // false.
            bool ret = true;

            ret &= SnmpV1ReadCredential.IsValid;
            ret &= SnmpV1ReadWriteCredential.IsValid;
            ret &= EWSCredential.IsValid;
            ret &= FileSystemCredential.IsValid;
            ret &= BootLoaderCredential.IsValid;
            ret &= PJLCredential.IsValid;
            ret &= SnmpV3Credential.IsValid;

            return ret;
        }

        public bool AllEmptyValueOK()
        {
            bool ret = true;

            ret &= SnmpV1ReadCredential.EmptyOK();
            ret &= SnmpV1ReadWriteCredential.EmptyOK();
            ret &= EWSCredential.EmptyOK();
            ret &= FileSystemCredential.EmptyOK();
            ret &= BootLoaderCredential.EmptyOK();
            ret &= PJLCredential.EmptyOK();
            ret &= SnmpV3Credential.EmptyOK();

            return ret;
        }

        public Task<bool> SetGlobalCredentialSetting()
        {
            SELBELIAManager selbeliaManager = SELBELIAManager.Instance;

            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {

                    IXVEVO.Selbelia.Web.CredentialMgmt.Credential credential = new IXVEVO.Selbelia.Web.CredentialMgmt.Credential();

                    // Without an id from an earlier Get call the request is not sent.
                    if (string.IsNullOrEmpty(this.CredentialID))
                    {
                        errorMsg = "Credential Id is invalid.";
                        return false;
                        
                    }

                    credential.id = this.CredentialID;
                    // GetChangedSetting may change the sub-editor's own object (the boot loader
                    // one sets isPasswordUpdated and blanks a disabled password), and it returns
                    // that live object, so these fields point at the edited state.
                    credential.snmpV1ReadCommunityDevicecredential = this.SnmpV1ReadCredential.GetChangedSetting();
                    credential.snmpV1ReadWriteCommunityDeviceCredential = this.SnmpV1ReadWriteCredential.GetChangedSetting();
                    credential.ewscredential = this.EWSCredential.GetChangedSetting();
                    credential.fileSystemCredential = this.FileSystemCredential.GetChangedSetting();
                    credential.bootLoadercredential = this.BootLoaderCredential.GetChangedSetting();
                    credential.pjlcredential = this.PJLCredential.GetChangedSetting();
                    credential.snmpV3Devicecredential = this.SnmpV3Credential.GetChangedSetting();

                    // Blocks until the manager's task ends; true only means no exception was
                    // thrown.
                    Task resultTask = selbeliaManager.SetGlobalCredentials(credential);
                    resultTask.Wait();
                    return true;
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    while (e.InnerException != null)
                    {
                        e = e.InnerException;
                    }

                    SELBELIAException exception = e as SELBELIAException;
                    if (exception != null)
                    {
                        errorMsg = exception.ToString();
                    }
                }

                return false;
            });
        }

        public Task<bool> GetDeviceCredentialSetting(List<string> devList)
        {
            SELBELIAManager selbeliaManager = SELBELIAManager.Instance;
            IXVEVO.Selbelia.Web.CredentialMgmt.Credential credential = null;

            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    if (devList == null || devList.Count < 1)
                    {
                        errorMsg = "No device is selected.";
                        return false;
                    }

                    // Only the first device is read, and with several devices its id becomes the
                    // CredentialID for the batch save.
                    Task<IXVEVO.Selbelia.Web.CredentialMgmt.Credential> resultTask = selbeliaManager.GetDeviceCredentials(devList[0]);
                    resultTask.Wait();
                    credential = resultTask.Result;

                    if (credential != null && credential.id != null)
                    {
                        CredentialID = credential.id;

                        // Example: a devList of one ID loads that device's values. A devList of
                        // three loads defaults into every sub-editor, so each starts blank with
                        // that blank as its baseline, and nothing counts as changed until edited.
                        if (devList.Count == 1)
                        {
                            _Dispatcher.Invoke(() =>
                            {
                                SnmpV1ReadCredential.SetCredential(credential.snmpV1ReadCommunityDevicecredential);
                                SnmpV1ReadWriteCredential.SetCredential(credential.snmpV1ReadWriteCommunityDeviceCredential);
                                EWSCredential.SetCredential(credential.ewscredential);
                                FileSystemCredential.SetCredential(credential.fileSystemCredential);
                                BootLoaderCredential.SetCredential(credential.bootLoadercredential);
                                PJLCredential.SetCredential(credential.pjlcredential);
                                SnmpV3Credential.SetCredential(credential.snmpV3Devicecredential);
                            });
                        }
                        else
                        {
                            _Dispatcher.Invoke(() =>
                            {
                                SnmpV1ReadCredential.SetDefaultCredential();
                                SnmpV1ReadWriteCredential.SetDefaultCredential();
                                EWSCredential.SetDefaultCredential();
                                FileSystemCredential.SetDefaultCredential();
                                BootLoaderCredential.SetDefaultCredential();
                                PJLCredential.SetDefaultCredential();
                                SnmpV3Credential.SetDefaultCredential();
                            });
                        }



                        return true;
                    }
                    else
                    {
                        errorMsg = "Credential values are invalid.";
                    }
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    while (e.InnerException != null)
                    {
                        e = e.InnerException;
                    }

                    SELBELIAException exception = e as SELBELIAException;
                    if (exception != null)
                    {
                        errorMsg = exception.ToString();
                    }
                }


                return false;
            });
        }

        public Task<bool> SetDeviceCredentialSetting(List<string> devList)
        {
            SELBELIAManager selbeliaManager = SELBELIAManager.Instance;

            return Task<bool>.Factory.StartNew(() =>
            {
                try
                {
                    if (devList == null || devList.Count < 1)
                    {
                        errorMsg = "No device is selected.";
                        return false;
                    }

                    IXVEVO.Selbelia.Web.CredentialMgmt.Credential credential = new IXVEVO.Selbelia.Web.CredentialMgmt.Credential();

                    if (string.IsNullOrEmpty(CredentialID))
                    {
                        errorMsg = "Credential Id is invalid.";
                        return false;

                    }

                    credential.id = this.CredentialID;
                    credential.snmpV1ReadCommunityDevicecredential = this.SnmpV1ReadCredential.GetChangedSetting();
                    credential.snmpV1ReadWriteCommunityDeviceCredential = this.SnmpV1ReadWriteCredential.GetChangedSetting();
                    credential.ewscredential = this.EWSCredential.GetChangedSetting();
                    credential.fileSystemCredential = this.FileSystemCredential.GetChangedSetting();
                    credential.bootLoadercredential = this.BootLoaderCredential.GetChangedSetting();
                    credential.pjlcredential = this.PJLCredential.GetChangedSetting();
                    credential.snmpV3Devicecredential = this.SnmpV3Credential.GetChangedSetting();

                    // A single device uses the per-device call; more than one wraps the list and
                    // the credential in a DeviceCredential so one request covers all of them.
                    if (devList.Count == 1)
                    {
                        Task resultTask = selbeliaManager.SetDeviceCredentials(devList[0], credential);
                        resultTask.Wait();
                    }
                    else
                    {
                        DeviceCredential deviceCredential = new DeviceCredential();
                        deviceCredential.DeviceIds = devList;
                        deviceCredential.credential = credential;

                        Task resultTask = selbeliaManager.SetDeviceCredentials(deviceCredential);
                        resultTask.Wait();
                    }

                    return true;
                }
                catch (Exception e)
                {

                    errorMsg = e.Message;
                    while (e.InnerException != null)
                    {
                        e = e.InnerException;
                    }

                    SELBELIAException exception = e as SELBELIAException;
                    if (exception != null)
                    {
                        errorMsg = exception.ToString();
                    }
                }

                return false;
            });
        }

        /// <summary>
        /// Reads and clears, so a second call with no new failure returns an empty string.
        /// </summary>
        public string GetLastError()
        {
            string ret = errorMsg;
            errorMsg = "";
            return ret;
        }

    }


    /// <summary>
    /// Base for each sub-editor: OldCredential is the loaded baseline and CurrentCredential holds
    /// the values being edited. T needs a public parameterless constructor so that a blank
    /// CurrentCredential exists from the start.
    /// </summary>
    public abstract class CredentialSubItemVM<T> : ViewModelBase where T : class, new()
    {
        protected T OldCredential;
        protected T _CurrentCredential;
        /// <summary>
        /// May be null, in which case RefreshCurrentState skips the save button check.
        /// </summary>
        private CredentialsVM parent;

        public abstract void SetDefaultCredential();
        public abstract void DeepCopy(object org);
        public abstract void ApplyCurrentSetting(object org);

        public T CurrentCredential
        {
            get
            {
                return _CurrentCredential;
            }
            set
            {
                _CurrentCredential = value;
            }
        }

        protected bool isValide = true;

        public CredentialSubItemVM(CredentialsVM parentVM)
        {
            parent = parentVM;
            CurrentCredential = new T();
        }

        /// <summary>
        /// DeepCopy must come first, because ApplyCurrentSetting refreshes state and subclasses
        /// compare against OldCredential during that refresh.
        /// </summary>
        public void SetCredential(T org)
        {
            DeepCopy(org);
            ApplyCurrentSetting(org);
        }

        public virtual bool SettingEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// The defaults here and in EmptyOK report no change and no empty-value problem, so a
        /// subclass overrides only what it checks.
        /// </summary>
        public virtual bool IsChanged()
        {
            bool ret = false;

            return ret;
        }

        public bool IsValid
        {
            get
            {
               
                // A disabled setting is always valid: isValide false with SettingEnabled false
                // still gives true.
                if (SettingEnabled == false || isValide == true)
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
                isValide = value;
                OnPropertyChanged("IsValid");
            }
        }

        public virtual bool EmptyOK()
        {
            return true;
        }

        public virtual void RefreshCurrentState()
        {
            if (parent != null)
                parent.CheckSaveButton();
        }

        /// <summary>
        /// Returns the edited object itself, not a copy.
        /// </summary>
        public virtual T GetChangedSetting()
        {
            return CurrentCredential;
        }
    }
}

/*
 * Backs the add-device dialog. It holds two discovery pages, automatic at index 0 and manual at
 * index 1, and turns their input into one discovery job. Each edit on a page calls
 * SaveButtonChange, which raises a change for IsSaveButtonEnalbed so the save state is recomputed
 * from the page that DiscoveryMode selects. ExecuteDiscovery reads the same page state on a worker
 * thread and sends the job through SELBELIAManager. It returns a bool and keeps any failure text
 * for GetLastError. The busy flag lives on the dialog, and the pages read and write it through
 * their ParentVM.
 */
using IXVEVO.SCCM.Asset.ViewModel;
using IXVEVO.SCCM.SELBELIAInterface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Windows.Controls;

namespace IXVEVO.SCCM.DeviceGroup.ViewModel
{
    /// <summary>
    /// Dialog-level model. It owns the page list, the selected mode and the busy flag, and it
    /// builds and submits the discovery job.
    /// </summary>
    public class AddDeviceDialogVM : ViewModelBase
    {
        /// <summary>
        /// Compared against (int)DiscoverMode values. In the save check, any value other than
        /// AUTOMATIC is treated as manual, but ExecuteDiscovery only fills a job for AUTOMATIC and
        /// MANUA.
        /// </summary>
        private int _discoveryMode;
        private GroupListVM gpViewModel;
        private int _SelectedGroupIndex = 0;
        private bool _IsAyncOperationRunning = false;
        /// <summary>
        /// Captured once in the constructor. IsAyncOperationRunning uses it to write its field on
        /// that thread, even when the caller is a worker.
        /// </summary>
        private readonly Dispatcher _Dispatcher;

        public AddDeviceDialogVM()
        {
            // CurrentDispatcher belongs to the thread running this constructor, so the dialog must
            // be built on the UI thread for the busy flag to be written there.
            _Dispatcher = Dispatcher.CurrentDispatcher;
            VMList = new ObservableCollection<DiscoveryViewVM>();
            // The order of these two adds matters. IsSaveButtonEnalbed and ExecuteDiscovery cast
            // VMList[0] to the automatic page and VMList[1] to the manual page.
            VMList.Add(new AutomaticDiscoveryVM("Automatic", this));
            VMList.Add(new ManualDiscoveryVM("Manual", this));
        }

        public int DiscoveryMode
        {
            get { return _discoveryMode; }
            // A mode switch re-evaluates the save state, because the check then reads a different
            // page.
            set { _discoveryMode = value;
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsSaveButtonEnalbed));
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsSaveButtonEnalbed));
            }
        }

        public GroupListVM GroupViewModel
        {
            get { return gpViewModel; }
            set { this.gpViewModel = value; }
        }

        public int SelectedGroupIndex
        {
            get { return _SelectedGroupIndex; }
            set { _SelectedGroupIndex = value; OnPropertyChanged("SelectedGroupIndex"); }
        }

        public ObservableCollection<DiscoveryViewVM> VMList { get; private set; }

        /// <summary>
        /// Recomputed on every read from the current page, so it only refreshes when
        /// SaveButtonChange or the DiscoveryMode setter raises its change.
        /// </summary>
        public bool IsSaveButtonEnalbed
        {
            get
            {
                // Guards the fixed-index casts below, which would fail or give null if the list
                // had any other size.
                if (VMList.Count != 2)
                {
                    return false;
                }

                if (DiscoveryMode == (int)DiscoverMode.AUTOMATIC)
                {
                    AutomaticDiscoveryVM autoDiscovery = VMList[0] as AutomaticDiscoveryVM;
                    if (autoDiscovery.Mode == 0)
                    {
                        // Hop mode accepts 1 to 100 hops and rejects an empty hop field. For
                        // example, 0 or 101 gives false, while the default of 4 gives true.
                        if (autoDiscovery.GetEmptyHopState() || (autoDiscovery.NumberOfHops < 1 || autoDiscovery.NumberOfHops > 100))
                        {
                            return false;
                        }
                        return true;
                    }
                    else if (autoDiscovery.Mode == 1)
                    {
                        // Range mode needs both addresses present, no pending validation errors
                        // from the IP controls, and no invalid-range marker showing.
                        if (autoDiscovery.ValidationErrors.Count != 0
                            || String.IsNullOrEmpty(autoDiscovery.StartIp) || String.IsNullOrEmpty(autoDiscovery.EndIp)
                            || autoDiscovery.IpRangeInvalidateVisible)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // Any DiscoveryMode that is not AUTOMATIC reaches this branch. The manual page
                    // passes as soon as it has one or more entries.
                    ManualDiscoveryVM manualDiscovery = VMList[1] as ManualDiscoveryVM;
                    if (manualDiscovery.IpHostList.Count == 0)
                    {
                        return false;
                    }
                }

                // Also reached in automatic mode when Mode is neither 0 nor 1, which is therefore
                // accepted.
                return true;
            }
        }

        public bool IsAyncOperationRunning
        {
            get
            {
                return _IsAyncOperationRunning;
            }

            set
            {
                // Dispatcher.Invoke is synchronous, so the field is set on the dispatcher thread
                // before the change notification is raised on the calling thread.
                _Dispatcher.Invoke(() => _IsAyncOperationRunning = value);
                OnPropertyChanged("IsAyncOperationRunning");
            }
        }
        private string errorMsg = "";
        /// <summary>
        /// Read-and-clear: a second call returns an empty string until ExecuteDiscovery records
        /// another failure.
        /// </summary>
        public string GetLastError()
        {
            string tmp = errorMsg;
            errorMsg = "";
            return tmp;
        }
        /// <summary>
        /// Called by the pages after each input change so the binding re-reads IsSaveButtonEnalbed.
        /// </summary>
        public void SaveButtonChange()
        {
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsSaveButtonEnalbed));
        }
        /// <summary>
        /// Start Discovery Job in worker thread.
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public Task<bool> ExecuteDiscovery(string groupId)
        {
           // The body runs on a thread-pool thread and reads DiscoveryMode and the page properties
           // from there. Callers await the task and call GetLastError when it yields false.
           return Task<bool>.Factory.StartNew(()  =>
            {
                try
                {
                    IXVEVO.Selbelia.Web.DiscoveryMgmt.DiscoveryJob discoveryJob = new IXVEVO.Selbelia.Web.DiscoveryMgmt.DiscoveryJob();

                    //Add group with root group.
                    discoveryJob.groupId = groupId;
                    // For any other DiscoveryMode value, the job is sent with only groupId set.
                    if (DiscoveryMode == (int)DiscoverMode.AUTOMATIC)
                    {
                        AutomaticDiscoveryVM autoDiscovery = VMList[0] as AutomaticDiscoveryVM;
                        if (autoDiscovery.Mode == 0)
                        {
                            discoveryJob.discoveryType = "Automatic";
                            // With the default of 4 hops, the job is named "Discovery Automatic By
                            // Hops - 4".
                            discoveryJob.discoveryJobName = "Discovery Automatic By Hops - " + autoDiscovery.NumberOfHops;
                            discoveryJob.hops = autoDiscovery.NumberOfHops;
                        }
                        else if (autoDiscovery.Mode == 1)
                        {
                            discoveryJob.discoveryType = "Range";
                            discoveryJob.discoveryJobName = "Discovery Automatic By Range - " + autoDiscovery.StartIp + "~" + autoDiscovery.EndIp;
                            discoveryJob.startIPRange = autoDiscovery.StartIp;
                            discoveryJob.endIPRange = autoDiscovery.EndIp;
                        }
                    }
                    else if (DiscoveryMode == (int)DiscoverMode.MANUA)
                    {
                        ManualDiscoveryVM manualDiscovery = VMList[1] as ManualDiscoveryVM;
                        discoveryJob.discoveryType = "Immediate";
                        discoveryJob.ipAddresses = new List<string>();
                        // Only each entry's IPAddress goes into the job. The other entry data is
                        // not sent.
                        foreach (IpHostname item in manualDiscovery.IpHostList)
                        {
                            discoveryJob.ipAddresses.Add(item.IPAddress);
                        }
                        discoveryJob.discoveryJobName = "Discovery Manual";
                    }

                    Task<IXVEVO.Selbelia.Web.DiscoveryMgmt.DiscoveryJob> newJob = SELBELIAManager.Instance.DiscoverDevices(discoveryJob);
                    // Blocks this worker until the service call finishes. A faulted task throws an
                    // AggregateException here, which the catch below unwraps through its
                    // InnerException chain.
                    newJob.Wait();
                    // A returned job without an id counts as a failure, even though no exception
                    // was thrown.
                    if (newJob.Result.discoveryJobId == null)
                    {
                        errorMsg = "A discovery has been failed. Job is invalid.";
                        return false;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // Starts with the outer message. It is replaced only when the innermost
                    // exception is an SELBELIAException, whose ToString carries more detail.
                    errorMsg = ex.Message;
                    // Stops at the innermost exception, which is the one checked for the SELBELIA
                    // type.
                    while (ex.InnerException != null)
                    { ex = ex.InnerException; }

                    SELBELIAException selbeliaEx = ex as SELBELIAException;
                    if (selbeliaEx != null)
                    {
                        errorMsg = selbeliaEx.ToString();
                    }
                }
                // Only reached from the catch block, because both paths in the try return.
                return false;
            });
            
        }

    }
    /// <summary>
    /// Base for the two discovery pages. It carries the tab label and a link to the dialog, and it
    /// forwards the busy flag to the dialog so all pages share one value.
    /// </summary>
    public class DiscoveryViewVM : ViewModelBase
    {
        private string _ViewName;
        private AddDeviceDialogVM _ParentVM;

        public DiscoveryViewVM() { }
        public string ViewLabel
        {
            get { return _ViewName; }
            set { _ViewName = value; OnPropertyChanged("ViewLabel"); }
        }

        public AddDeviceDialogVM ParentVM
        {
            get { return _ParentVM; }
            set { this._ParentVM = value; }
        }

        /// <summary>
        /// Throws if read or written before ParentVM is set. Both page constructors set it.
        /// </summary>
        public bool IsAyncOperationRunning
        {
            get
            {
                return ParentVM.IsAyncOperationRunning;
            }

            set
            {
                ParentVM.IsAyncOperationRunning = value;
            }
        }
    }
    /// <summary>
    /// Automatic page, with two sub-modes chosen by Mode. At 0 it discovers by hop count, otherwise
    /// by IP range. Its setters call ParentVM.SaveButtonChange, so ParentVM must be set before any
    /// property is assigned.
    /// </summary>
    public class AutomaticDiscoveryVM : DiscoveryViewVM
    {
        /// <summary>
        /// Starts at 4, inside the 1 to 100 range the save check accepts.
        /// </summary>
        private int numberOfHops = 4;
        private string startIp = "";
        private string endIp = "";
        private bool autoSelected = true;
        /// <summary>
        /// Set through the write-only IsEmptyHop and read through GetEmptyHopState. The save check
        /// rejects hop mode while it is true, whatever NumberOfHops holds.
        /// </summary>
        private bool isEmptyNumberOfHops = false;
        private int _mode = 0;
        private bool manualSelected = false;
        private bool ipRangeInvalidateVisible = false;
        /// <summary>
        /// Filled and emptied by OnValidationError. Any count above zero blocks saving in range
        /// mode.
        /// </summary>
        private ObservableCollection<ValidationError> _ValidationErrors = new ObservableCollection<ValidationError>();

        public AutomaticDiscoveryVM(string vmName, AddDeviceDialogVM parent)
        {
            this.ViewLabel = vmName;
            // Assigned before the error-list subscription so that later change handlers can reach
            // the dialog.
            this.ParentVM = parent;
            //Listen list state in view model for  save state
            _ValidationErrors.CollectionChanged += On_ErrorList_Changed;
        }



        public int NumberOfHops
        {
            get { return numberOfHops; }
            // Stores the value, then asks the dialog to recheck the 1 to 100 bound.
            set { numberOfHops = value; OnPropertyChanged("NumberOfHops"); this.ParentVM.SaveButtonChange(); }
        }
        public bool GetEmptyHopState()
        {
            return isEmptyNumberOfHops;
        }
        /// <summary>
        /// Write-only. The view reports whether the hop field is empty, and the dialog reads that
        /// value through GetEmptyHopState.
        /// </summary>
        public bool IsEmptyHop
        {

            set { this.isEmptyNumberOfHops = value; this.ParentVM.SaveButtonChange(); }
        }
        public string StartIp
        {
            get { return startIp; }
            set { startIp = value; this.OnPropertyChanged("StartIp"); this.ParentVM.SaveButtonChange(); }
        }
        public string EndIp
        {
            get { return endIp; }
            set { endIp = value; this.OnPropertyChanged("EndIp"); this.ParentVM.SaveButtonChange(); }
        }

        public int Mode
        {
            get { return this._mode; }
            // Keeps the two radio flags in sync. Any value other than 0 counts as range mode.
            set { this._mode = value; this.ParentVM.SaveButtonChange(); if (_mode == 0) { this.AutoSelected = true; this.ManualSelected = false; } else { this.AutoSelected = false; this.ManualSelected = true; } }
        }

        public bool AutoSelected
        {
            get { return this.autoSelected; }
            set { this.autoSelected = value; OnPropertyChanged("AutoSelected"); }
        }
        public bool ManualSelected
        {
            get { return this.manualSelected; }
            set { this.manualSelected = value; OnPropertyChanged("ManualSelected"); }
        }
        //Accepted by IP Range Event

        private void On_ErrorList_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            ParentVM.SaveButtonChange();
        }

        /// <summary>
        /// Get-only, so the collection instance never changes and the constructor's
        /// CollectionChanged subscription stays valid.
        /// </summary>
        public ObservableCollection<ValidationError> ValidationErrors
        {
            get { return this._ValidationErrors; }
        }

        /// Occurred when the validation has been failed or is fixed in IP controller.
        /// Verify UI not to accept decision.
        public void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            // Mirrors WPF validation events into ValidationErrors. Each Add or Remove fires
            // CollectionChanged, which refreshes the save state. Removing an error that is not in
            // the list changes nothing.
            if (e.Action == ValidationErrorEventAction.Added)
            {
                this.ValidationErrors.Add(e.Error);
            }
            else if (e.Action == ValidationErrorEventAction.Removed)
            {
                this.ValidationErrors.Remove(e.Error);
            }
        }

        /// Occurred when the IP ontroller state is fixed by range invalidate or not.
        /// According to valid or invalid IP range, GUI color will be changed two [gray]Enable, [red] Disable
        public bool IpRangeInvalidateVisible
        {
            get
            {
                return ipRangeInvalidateVisible;
            }

            // Also re-evaluates saving, since a visible marker blocks range mode.
            set
            {
                ipRangeInvalidateVisible = value;
                OnPropertyChanged("IpRangeInvalidateVisible");
                ParentVM.SaveButtonChange();
            }
        }
        public void NotifyIpRangeValidaton(Boolean isValid)
        {
            // Writes only when the marker disagrees with the result. A valid range while the
            // marker is shown hides it, and an invalid range while it is hidden shows it. Matching
            // states skip the setter and its notifications.
            if (isValid == IpRangeInvalidateVisible)//If invalidate and visibility is diff. then control... 
            {
                this.IpRangeInvalidateVisible = !isValid;
            }
        }


        /// <summary>
        /// Same checks as range mode in the save check, except that it ignores the invalid-range
        /// marker.
        /// </summary>
        public bool IsValidIp()
        {
            return !String.IsNullOrEmpty(startIp) && !String.IsNullOrEmpty(endIp) && ValidationErrors.Count == 0;
        }
    }
}
